/*
 * Publishes the inherited fields of EmailTransferObject as read-write properties with no
 * validation and supplies GetDefault, which returns a new Email whose fields all hold 0 or
 * String.Empty. Because the nullable links ContactId, PersonId and ProjectId all default to 0
 * rather than null, a default Email reports a value on each.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	public class Email: LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.EmailTransferObject
	{
		#region Properties
		
			public int EmailId
			{
				get {return emailId;}
				set {emailId = value;}
			}
			
			/// <summary>
			/// An int?, while Person.ContactId is a plain int, so assigning this to a Person needs
			/// .Value or GetValueOrDefault, and .Value throws InvalidOperationException when it is
			/// null.
			/// </summary>
			public int? ContactId
			{
				get {return contactId;}
				set {contactId = value;}
			}
			
			public int? PersonId
			{
				get {return personId;}
				set {personId = value;}
			}
			
			public int? ProjectId
			{
				get {return projectId;}
				set {projectId = value;}
			}
			
			public int? ReservedId1
			{
				get {return reservedId1;}
				set {reservedId1 = value;}
			}
			
			public int? ReservedId2
			{
				get {return reservedId2;}
				set {reservedId2 = value;}
			}
			
			public string Protocol
			{
				get {return protocol;}
				set {protocol = value;}
			}
			
			/// <summary>
			/// Type and Rank are non-nullable shorts, so they always hold a number, 0 on a default
			/// Email.
			/// </summary>
			public short Type
			{
				get {return type;}
				set {type = value;}
			}
			
			public string Description
			{
				get {return description;}
				set {description = value;}
			}
			
			/// <summary>
			/// No format check: any string, including null or an empty one, is stored as given.
			/// </summary>
			public string EmailAddress
			{
				get {return emailAddress;}
				set {emailAddress = value;}
			}
			
			public short Rank
			{
				get {return rank;}
				set {rank = value;}
			}
			
			public int Registered
			{
				get {return registered;}
				set {registered = value;}
			}
			
			public int RegisteredAssociateId
			{
				get {return registeredAssociateId;}
				set {registeredAssociateId = value;}
			}
			
			public int Updated
			{
				get {return updated;}
				set {updated = value;}
			}
			
			public int UpdatedAssociateId
			{
				get {return updatedAssociateId;}
				set {updatedAssociateId = value;}
			}
			
			public short UpdatedCount
			{
				get {return updatedCount;}
				set {updatedCount = value;}
			}
			
			/// <summary>
			/// Nullable, but 0 on a default Email, so the count reads as present with value 0 until
			/// something sets it.
			/// </summary>
			public short? BounceCount
			{
				get {return bounceCount;}
				set {bounceCount = value;}
			}
			
			public int? LastBounce
			{
				get {return lastBounce;}
				set {lastBounce = value;}
			}
			
			public int? LastSent
			{
				get {return lastSent;}
				set {lastSent = value;}
			}
			
			public int? DbiAgentId
			{
				get {return dbiAgentId;}
				set {dbiAgentId = value;}
			}
			
		#endregion // Properties
		#region Constructors
		
		public static Email GetDefault() 
		{
			return new Email()
			{
			emailId = 0,
			contactId = 0,
			personId = 0,
			projectId = 0,
			reservedId1 = 0,
			reservedId2 = 0,
			protocol = String.Empty,
			type = (short)0,
			description = String.Empty,
			emailAddress = String.Empty,
			rank = (short)0,
			registered = 0,
			registeredAssociateId = 0,
			updated = 0,
			updatedAssociateId = 0,
			updatedCount = (short)0,
			bounceCount = (short)0,
			lastBounce = 0,
			lastSent = 0,
			dbiAgentId = 0,
			};
		}

		
		#endregion // Constructors
	} // Email
} // LorvoNo.Connector.Agents.SuperOffice.DAL.Business
