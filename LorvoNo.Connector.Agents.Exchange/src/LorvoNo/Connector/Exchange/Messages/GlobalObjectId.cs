/*
 * Holds the parts of a global object id as plain settable fields: a 16-byte prefix, year, month,
 * day, a creation time and trailing data bytes. GlobalObjectIdReader fills one from bytes, and
 * GlobalObjectIdWriter turns one back into bytes.
 */
using System;

namespace LorvoNo.Connector.Exchange.Messages
{
	public class GlobalObjectId
	{
		public static readonly byte[] DefaultBlobId = new byte[] { 0x04, 0, 0, 0, 0x82, 0, 0xe0, 0, 0x74, 0xc5, 0xb7, 0x10, 0x1a, 0x82, 0xe0, 0x08 };
		protected byte[] blobId;

		public byte[] BlobId
		{
			get { return blobId; }
			set { blobId = value; }
		}

		protected Int16 year;

		public Int16 Year
		{
			get { return year; }
			set { year = value; }
		}

		protected Int16 month;

		public Int16 Month
		{
			get { return month; }
			set { month = value; }
		}

		protected Int16 day;

		public Int16 Day
		{
			get { return day; }
			set { day = value; }
		}

		protected DateTime creationDate;

		public DateTime CreationDate
		{
			get { return creationDate; }
			set { creationDate = value; }
		}

		protected byte[] data;

		public byte[] Data
		{
			get { return data; }
			set { data = value; }
		}

		/// <summary>
		/// Year, Month and Day stay zero, Data gets the 16 bytes of a fresh random GUID, and the
		/// creation time is taken in UTC.
		/// </summary>
		public static GlobalObjectId Create()
		{
			return new GlobalObjectId()
			{
				BlobId		= GlobalObjectId.DefaultBlobId,
				CreationDate= DateTime.UtcNow,
				Data		= System.Guid.NewGuid().ToByteArray()
			};
		}
	}
}
