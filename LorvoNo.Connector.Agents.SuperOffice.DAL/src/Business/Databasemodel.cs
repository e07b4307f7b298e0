/*
 * Wraps the inherited fields of DatabasemodelTransferObject in pass-through properties and offers
 * GetDefault for a blank instance holding zero, empty-string and null values.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	public class Databasemodel: LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.DatabasemodelTransferObject
	{
		#region Properties
		
			public int DatabasemodelId
			{
				get {return databasemodelId;}
				set {databasemodelId = value;}
			}
			
			public string ModelVersion
			{
				get {return modelVersion;}
				set {modelVersion = value;}
			}
			
			public short? IsDatabaseUnicode
			{
				get {return isDatabaseUnicode;}
				set {isDatabaseUnicode = value;}
			}
			
			/// <summary>
			/// The getter hands back the stored array itself, not a copy, so changes to its
			/// elements change this object.
			/// </summary>
			public byte[] ModelData
			{
				get {return modelData;}
				set {modelData = value;}
			}
			
		#endregion // Properties
		#region Constructors
		
		/// <summary>
		/// ModelData is the one member left null by default, so read its Length only after a null
		/// check.
		/// </summary>
		public static Databasemodel GetDefault() 
		{
			return new Databasemodel()
			{
			databasemodelId = 0,
			modelVersion = String.Empty,
			isDatabaseUnicode = (short)0,
			modelData = null,
			};
		}

		
		#endregion // Constructors
	} // Databasemodel
} // LorvoNo.Connector.Agents.SuperOffice.DAL.Business
