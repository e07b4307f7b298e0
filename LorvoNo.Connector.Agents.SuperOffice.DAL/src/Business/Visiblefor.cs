/*
 * Exposes the inherited visibility-record fields as read/write properties and provides GetDefault,
 * which returns a new Visiblefor with all numbers 0 and its one string empty. A record pairs a
 * table id and a record id with three int fields, ForAll, ForGroupId and ForAssocId. It also
 * carries nullable appointment, sale, sale-history and selection ids.
 */
using System;


using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Util;

using LorvoNo.Connector.Agents.SuperOffice.DAL.Criteria;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>This object represents the properties and methods of a Visiblefor.</summary>
    public class Visiblefor : VisibleforTransferObject
	{	

		public int VisibleForId {
			get { return visibleForId;}
			set { visibleForId = value;}
		}

		/// <summary>
		/// TableId is a short and RecordId an int. Both are non-nullable, so each always carries a
		/// number.
		/// </summary>
		public short TableId {
			get { return tableId;}
			set { tableId = value;}
		}

		public int RecordId {
			get { return recordId;}
			set { recordId = value;}
		}

		/// <summary>
		/// ForAll is an int rather than a bool, and its setter accepts any int value.
		/// </summary>
		public int ForAll {
			get { return forAll;}
			set { forAll = value;}
		}

		public int ForGroupId {
			get { return forGroupId;}
			set { forGroupId = value;}
		}

		public int ForAssocId {
			get { return forAssocId;}
			set { forAssocId = value;}
		}

		/// <summary>
		/// EncryptedCheck is stored exactly as given; no encryption or verification happens in this
		/// class.
		/// </summary>
		public string EncryptedCheck {
			get { return encryptedCheck;}
			set { encryptedCheck = value;}
		}

		public int? AppointmentId {
			get { return appointmentId;}
			set { appointmentId = value;}
		}

		public int? SaleId {
			get { return saleId;}
			set { saleId = value;}
		}

		public int? SaleHistId {
			get { return saleHistId;}
			set { saleHistId = value;}
		}

		public int? SelectionId {
			get { return selectionId;}
			set { selectionId = value;}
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

        public static Visiblefor GetDefault()         
        {
            Visiblefor setDefaults = new Visiblefor();
            setDefaults.visibleForId = 0;
            setDefaults.tableId = 0;
            setDefaults.recordId = 0;
            setDefaults.forAll = 0;
            setDefaults.forGroupId = 0;
            setDefaults.forAssocId = 0;
            setDefaults.encryptedCheck = String.Empty;
            // The four nullable ids default to 0, not null, so each reports HasValue true on a
            // defaulted instance.
            setDefaults.appointmentId = 0;
            setDefaults.saleId = 0;
            setDefaults.saleHistId = 0;
            setDefaults.selectionId = 0;
            setDefaults.registered = 0;
            setDefaults.registeredAssociateId = 0;
            setDefaults.updated = 0;
            setDefaults.updatedAssociateId = 0;
            setDefaults.updatedCount = 0;

            return setDefaults;
        }

    }
}
