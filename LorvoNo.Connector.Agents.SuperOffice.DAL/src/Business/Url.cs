/*
 * Exposes the fields of the inherited URL transfer object as read/write properties and supplies
 * GetDefault, which returns a new Url with every field zero or empty. The contact, person, project
 * and two reserved links are nullable ints. The key, type, rank and the registered/updated audit
 * fields are non-nullable numbers, so they always hold a value.
 */
using System;


using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Util;

using LorvoNo.Connector.Agents.SuperOffice.DAL.Criteria;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>This object represents the properties and methods of a Url.</summary>
    public class Url : UrlTransferObject
	{	

		public int UrlId {
			get { return urlId;}
			set { urlId = value;}
		}

		/// <summary>
		/// ContactId, PersonId, ProjectId and both reserved ids accept null, which stays distinct
		/// from 0. Nothing here requires any of them to be set.
		/// </summary>
		public int? ContactId {
			get { return contactId;}
			set { contactId = value;}
		}

		public int? PersonId {
			get { return personId;}
			set { personId = value;}
		}

		public int? ProjectId {
			get { return projectId;}
			set { projectId = value;}
		}

		public int? ReservedId1 {
			get { return reservedId1;}
			set { reservedId1 = value;}
		}

		public int? ReservedId2 {
			get { return reservedId2;}
			set { reservedId2 = value;}
		}

		/// <summary>
		/// Type and Rank are short, so a value outside -32768 to 32767 needs an explicit cast at
		/// the call site before it can be assigned.
		/// </summary>
		public short Type {
			get { return type;}
			set { type = value;}
		}

		public string Description {
			get { return description;}
			set { description = value;}
		}

		public string UrlAddress {
			get { return urlAddress;}
			set { urlAddress = value;}
		}

		public short Rank {
			get { return rank;}
			set { rank = value;}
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
		/// UrlAddress, UrlAddress1 and UrlAddress2 are independent strings; setting one does not
		/// change the others.
		/// </summary>
		public string UrlAddress1 {
			get { return urlAddress1;}
			set { urlAddress1 = value;}
		}

		public string UrlAddress2 {
			get { return urlAddress2;}
			set { urlAddress2 = value;}
		}

        public static Url GetDefault()         
        {
            Url setDefaults = new Url();
            setDefaults.urlId = 0;
            // The nullable link ids become 0, not null, so a defaulted Url reports HasValue true
            // for each of them.
            setDefaults.contactId = 0;
            setDefaults.personId = 0;
            setDefaults.projectId = 0;
            setDefaults.reservedId1 = 0;
            setDefaults.reservedId2 = 0;
            setDefaults.type = 0;
            // Description and the three address strings all start as String.Empty.
            setDefaults.description = String.Empty;
            setDefaults.urlAddress = String.Empty;
            setDefaults.rank = 0;
            setDefaults.registered = 0;
            setDefaults.registeredAssociateId = 0;
            setDefaults.updated = 0;
            setDefaults.updatedAssociateId = 0;
            setDefaults.updatedCount = 0;
            setDefaults.urlAddress1 = String.Empty;
            setDefaults.urlAddress2 = String.Empty;

            return setDefaults;
        }

    }
}
