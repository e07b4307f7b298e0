/*
 * Maps the inherited user-group transfer fields to read/write properties and offers GetDefault.
 * GetDefault yields a new Usergroup whose text fields are empty and whose numeric fields are 0.
 */
using System;


using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Util;

using LorvoNo.Connector.Agents.SuperOffice.DAL.Criteria;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>This object represents the properties and methods of a Usergroup.</summary>
    public class Usergroup : UsergroupTransferObject
	{	

		public int UserGroupId {
			get { return userGroupId;}
			set { userGroupId = value;}
		}

		public string Name {
			get { return name;}
			set { name = value;}
		}

		/// <summary>
		/// Rank, Deleted and Type are short?, so each may hold null; a setter stores null exactly
		/// as given.
		/// </summary>
		public short? Rank {
			get { return rank;}
			set { rank = value;}
		}

		public string Tooltip {
			get { return tooltip;}
			set { tooltip = value;}
		}

		public short? Deleted {
			get { return deleted;}
			set { deleted = value;}
		}

		public short? Type {
			get { return type;}
			set { type = value;}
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

        public static Usergroup GetDefault()         
        {
            Usergroup setDefaults = new Usergroup();
            setDefaults.userGroupId = 0;
            setDefaults.name = String.Empty;
            // The (short) cast makes the literal's type match the field. The uncast 0 given to
            // updatedCount below also compiles, because an int constant within short's range
            // converts implicitly.
            setDefaults.rank = (short)0;
            setDefaults.tooltip = String.Empty;
            setDefaults.deleted = (short)0;
            setDefaults.type = (short)0;
            setDefaults.registered = 0;
            setDefaults.registeredAssociateId = 0;
            setDefaults.updated = 0;
            setDefaults.updatedAssociateId = 0;
            setDefaults.updatedCount = 0;

            return setDefaults;
        }

    }
}
