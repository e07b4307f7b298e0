/*
 * Holds the parts of a global object id: a 16-byte blob prefix, a year, month and day, a creation
 * time and a variable-length data tail. GlobalObjectIdReader and GlobalObjectIdWriter convert it
 * to and from bytes.
 */
using System;

namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	public class GlobalObjectId
	{
		/// <summary>
		/// Create assigns this same array instance rather than a copy, so writing into a created
		/// object's BlobId also changes this default.
		/// </summary>
		public static readonly byte[] DefaultBlobId = new byte[] 
		{
			0x04, 0x00, 0x00, 0x00, 0x82, 0x00, 0xE0, 0x00,  0x74, 0xC5, 0xB7, 0x10, 0x1A, 0x82, 0xE0, 0x08,
		};

		protected byte[] blobId;
		
		protected short year;
		
		protected short month;
		
		protected short day;
		
		protected DateTime creationDate;
		
		protected byte[] data;

		public byte[] BlobId
		{
			get { return this.blobId; }
			set { this.blobId = value; }
		}

		public short Year
		{
			get { return this.year; }
			set { this.year = value; }
		}

		public short Month
		{
			get { return this.month; }
			set { this.month = value; }
		}

		public short Day
		{
			get { return this.day; }
			set { this.day = value; }
		}

		public DateTime CreationDate
		{
			get { return this.creationDate; }
			set { this.creationDate = value; }
		}

		public byte[] Data
		{
			get { return this.data; }
			set { this.data = value; }
		}

		/// <summary>
		/// Year, Month and Day stay zero; Data is the 16 bytes of a new Guid, and CreationDate is
		/// the current UTC time.
		/// </summary>
		public static GlobalObjectId Create()
		{
			return new GlobalObjectId
			{
				BlobId = DefaultBlobId,
				CreationDate = DateTime.UtcNow,
				Data = Guid.NewGuid().ToByteArray()
			};
		}
	}
}
