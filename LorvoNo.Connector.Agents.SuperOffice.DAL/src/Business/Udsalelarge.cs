/*
 * Exposes the fields of UdsalelargeTransferObject as pass-through read/write properties, one int
 * id and nine strings numbered 41 to 49. GetDefault builds a new record with the id at 0 and every
 * string empty rather than null.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>
    /// Contains all the Business Knowledge methods; those methods
    /// that interact with the database are usually handed off to
    /// a <see cref="UdsalelargeProvider" /> class
    /// </summary>
    public class Udsalelarge : UdsalelargeTransferObject
    {
        /// <summary>Udsalelarge ID</summary>
        /// <remarks>PK for Udsalelarge record</remarks>
        public int UdsalelargeId { get { return udsalelargeId; } set { udsalelargeId = value; } }

        /// <summary>varchar41</summary>
        public string String41 { get { return string41; } set { string41 = value; } }

        /// <summary>varchar42</summary>
        public string String42 { get { return string42; } set { string42 = value; } }

        /// <summary>varchar43</summary>
        public string String43 { get { return string43; } set { string43 = value; } }

        /// <summary>varchar44</summary>
        public string String44 { get { return string44; } set { string44 = value; } }

        /// <summary>varchar45</summary>
        public string String45 { get { return string45; } set { string45 = value; } }

        /// <summary>varchar46</summary>
        public string String46 { get { return string46; } set { string46 = value; } }

        /// <summary>varchar47</summary>
        public string String47 { get { return string47; } set { string47 = value; } }

        /// <summary>varchar48</summary>
        public string String48 { get { return string48; } set { string48 = value; } }

        /// <summary>varchar49</summary>
        public string String49 { get { return string49; } set { string49 = value; } }

    ///<summary>
    /// Return a new instance of <see cref="Udsalelarge" />
    ///</summary>
    public static Udsalelarge GetDefault()
    {
        // Each call creates a new instance, so changes a caller makes to the result never reach
        // another call's record.
        var returnValue = new Udsalelarge();
        
        // The id is a plain int and already defaults to 0, so UdsalelargeId reads 0 on the result
        // either way.
        returnValue.udsalelargeId               = 0;
        // Worked case: String41.Length is 0 on a default record instead of throwing
        // NullReferenceException, and String41 == "" is true.
        returnValue.string41                            = string.Empty;
        returnValue.string42                            = string.Empty;
        returnValue.string43                            = string.Empty;
        returnValue.string44                            = string.Empty;
        returnValue.string45                            = string.Empty;
        returnValue.string46                            = string.Empty;
        returnValue.string47                            = string.Empty;
        returnValue.string48                            = string.Empty;
        // string49 ends the nine, one for each of String41 through String49. The fields are
        // written directly, so any setter code would not run for them.
        returnValue.string49                            = string.Empty;

        // Every property declared in this class is non-null on the returned record, though a
        // caller may still assign null to any string afterwards.
        return returnValue;
    }
}
}
