using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Business Tuple Class for <see cref="Traveltransactionlog"/>.
	/// The class encapsulates a set of public properties representing table columns.
	/// </summary>
	public class TraveltransactionlogMaxTuple : TraveltransactionlogMaxTupleTransferObject
	{
        /// <summary>
        /// Gets or sets the TRAVELTRANSACTIONLOG_ID of the underlying row.
        /// </summary>
        public int TraveltransactionlogId { get { return traveltransactionlogId; } set { traveltransactionlogId = value;    } }

        /// <summary>
        /// This method creates a <see cref="TraveltransactionlogMaxTuple"/> instance and sets all properties to their default values.
        /// </summary>
        public static TraveltransactionlogMaxTuple GetDefault()
        {
            // A default instance has a highest log id of zero.
            var tuple = new TraveltransactionlogMaxTuple();
            tuple.traveltransactionlogId = 0;
            
			// Each call returns a new instance, so changes made by one caller do not reach
			// another.
			return tuple;
        }
	}
}
