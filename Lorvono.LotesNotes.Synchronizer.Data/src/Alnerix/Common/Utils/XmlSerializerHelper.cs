using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Alnerix.Common.Utils
{
	/// <summary>
	/// Helper class for <see cref="XmlSerializer">XmlSerializer</see>
	/// </summary>
	public static class XmlSerializerHelper
	{
		/// <summary>
		/// Writes every element with an explicit end tag, so an empty value comes out as
		/// &lt;X&gt;&lt;/X&gt; rather than &lt;X /&gt;.
		/// </summary>
		public class XmlTextWriterFull : XmlTextWriter
		{
			public XmlTextWriterFull(TextWriter sink) : base(sink)
			{
			}
            
			/// <summary>
			/// Only the encoding is taken from settings; Indent and any other settings are ignored
			/// by this writer.
			/// </summary>
			public XmlTextWriterFull(Stream stream, XmlWriterSettings settings) : base(stream, settings.Encoding)
			{
			}

			public override void WriteEndElement() {base.WriteFullEndElement();}
		}

		/// <summary>
		/// Encode a byte array into UTF8String
		/// </summary>
		/// <param name="characters">Byte Array to be converted into UTF8 String</param>
		/// <returns>String</returns>
		private static String UTF8ByteArrayToString(Byte[] characters)
		{
			// Decoding without a BOM keeps any leading marker bytes out of the returned string.
			UTF8Encoding encoding = new UTF8Encoding(false);
			String constructedString = encoding.GetString(characters);
			return (constructedString);
		}

		/// <summary>
		/// Encode a String into UTF8 Byte Array
		/// </summary>
		/// <param name="pXmlString"></param>
		/// <returns>Byte Array</returns>
		private static Byte[] StringToUTF8ByteArray(String pXmlString)
		{
			UTF8Encoding encoding = new UTF8Encoding();
			Byte[] byteArray = encoding.GetBytes(pXmlString);
			return byteArray;
		}

		/// <summary>
		/// Serialize anything into an XML structure without namespace declarations
		/// </summary>
		/// <param name="pObject">Class with instantiated data</param>
		/// <returns>String</returns>
		public static string SerializeObject<TType>(TType pObject) where TType : class
		{
			// This overload writes indented output with no namespace declarations.
			return SerializeObject(pObject, true, true);
		}

		/// <summary>
		/// Serialize anything into a XML structure
		/// </summary>
		/// <param name="pObject">Class with instantiated data</param>
		/// <param name="indent">Serialize as formatted (human readable) format?</param>
		/// <returns>String</returns>
		public static string SerializeObject<TType>(TType pObject, bool indent) where TType : class
		{
			// Unlike the one-argument overload, this one keeps the default xsi/xsd namespace
			// declarations.
			return SerializeObject(pObject, indent, false);
		}

		/// <summary>
		/// Serialize anything into a XML structure
		/// </summary>
		/// <param name="pObject">Class with instantiated data</param>
		/// <param name="indent">Serialize as formatted (human readable) format?</param>
		/// <param name="emptyNamespace">Can use this to write xml output without namespace declarations.</param>
		/// <returns>String</returns>
		public static string SerializeObject<TType>(TType pObject, bool indent, bool emptyNamespace) where TType : class
		{
            try
            {
                XmlSerializerNamespaces xmlNamespace = new XmlSerializerNamespaces();
                // A single empty prefix mapping stops the serializer from adding xmlns:xsi and
                // xmlns:xsd to the root.
                xmlNamespace.Add("", "");

                //
				// XML in UTF8 Format ... 
				//
                MemoryStream memoryStream = new MemoryStream();
                // A new XmlSerializer is built for every call; types built with this constructor
                // are cached by the framework.
                XmlSerializer xs = new XmlSerializer(typeof(TType));
                XmlWriter xmlTextWriter = new XmlTextWriterFull(memoryStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = indent });

                if (emptyNamespace)
                    xs.Serialize(xmlTextWriter, pObject, xmlNamespace);
                else
                    xs.Serialize(xmlTextWriter, pObject);
                
                // Nothing flushes the writer before the buffer is read, so this relies on
                // Serialize having written all its output to the stream.
                return UTF8ByteArrayToString(memoryStream.ToArray());
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                Console.WriteLine(ex);
                // Callers get null on any failure, so they need to check the result.
                return null;
            }
		}

		/// <summary>
		/// Reconstruct an object from an XML string
		/// </summary>
		/// <param name="pXmlizedString"></param>
		/// <returns></returns>
		public static TType DeserializeObject<TType>(string pXmlizedString) where TType : class
		{
			XmlSerializer xs = new XmlSerializer(typeof(TType));
			// A null input throws here, and malformed XML throws from Deserialize; neither is
			// caught.
			MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
			// Returns null when the root deserializes to something other than TType.
			return xs.Deserialize(memoryStream) as TType;
		}
	}
}
