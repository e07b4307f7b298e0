/*
 * Presents the fields of the inherited user-preference transfer object as read/write properties.
 * These are a key, two short level values, an owner id, a section/key/value triple of strings and
 * the registered/updated audit fields. GetDefault returns a new instance with every string empty
 * and every number 0.
 */
using System;


using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Util;

using LorvoNo.Connector.Agents.SuperOffice.DAL.Criteria;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>This object represents the properties and methods of a Userpreference.</summary>
    public class Userpreference : UserpreferenceTransferObject
	{	

		public int UserpreferenceId {
			get { return userpreferenceId;}
			set { userpreferenceId = value;}
		}

		/// <summary>
		/// Deflevel and Maxlevel are set independently, and these setters enforce no relation
		/// between them.
		/// </summary>
		public short Deflevel {
			get { return deflevel;}
			set { deflevel = value;}
		}

		public short Maxlevel {
			get { return maxlevel;}
			set { maxlevel = value;}
		}

		public int OwnerId {
			get { return ownerId;}
			set { ownerId = value;}
		}

		public string Prefsection {
			get { return prefsection;}
			set { prefsection = value;}
		}

		/// <summary>
		/// The section, key and value strings are stored unchanged, including null and empty
		/// values.
		/// </summary>
		public string Prefkey {
			get { return prefkey;}
			set { prefkey = value;}
		}

		public string Prefvalue {
			get { return prefvalue;}
			set { prefvalue = value;}
		}

		public int Registered {
			get { return registered;}
			set { registered = value;}
		}

		public int RegisteredAssociateId {
			get { return registeredAssociateId;}
			set { registeredAssociateId = value;}
		}

		public int Updated {
			get { return updated;}
			set { updated = value;}
		}

		public int UpdatedAssociateId {
			get { return updatedAssociateId;}
			set { updatedAssociateId = value;}
		}

		public short UpdatedCount {
			get { return updatedCount;}
			set { updatedCount = value;}
		}

        /// <summary>
        /// Each call builds a separate object, starting from owner id 0 and empty section, key and
        /// value strings.
        /// </summary>
        public static Userpreference GetDefault()         
        {
            Userpreference setDefaults = new Userpreference();
            setDefaults.userpreferenceId = 0;
            setDefaults.deflevel = (short)0;
            setDefaults.maxlevel = (short)0;
            setDefaults.ownerId = 0;
            setDefaults.prefsection = String.Empty;
            setDefaults.prefkey = String.Empty;
            setDefaults.prefvalue = String.Empty;
            setDefaults.registered = 0;
            setDefaults.registeredAssociateId = 0;
            setDefaults.updated = 0;
            setDefaults.updatedAssociateId = 0;
            setDefaults.updatedCount = (short)0;

            return setDefaults;
        }

    }
}
