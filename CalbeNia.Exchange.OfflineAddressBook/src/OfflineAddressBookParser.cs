/*
 * Reads a decompressed OAB stream and yields one property bag per record. The stream starts with a
 * four-uint header, then two attribute tables. The first table describes the header record and the
 * second describes every other record. Each record has a presence bitmap over its table, followed
 * by values for the set bits only, decoded by type. All reading goes through one BinaryReader, so
 * records must be consumed strictly in order, and ReadEncodedInt supplies every count and length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CalbeNia.Exchange.OfflineAddressBook
{
    public class OfflineAddressBookParser
    {
        protected Stream _input;

        /// <summary>
        /// Wraps _input, so every read advances the shared stream position that Parse depends on.
        /// </summary>
        protected BinaryReader _reader;

        private Action<string, string> _debugMessage;

        public Action<string, string> DebugMessage { get { return _debugMessage; } set { _debugMessage = value; } }

        /// <summary>
        /// When false, LogProp stays silent while Log still reports the header and attribute
        /// counts.
        /// </summary>
        protected bool _logProperties = true;

        public OfflineAddressBookParser(Stream input)
        {
            _input = input;
            _reader = new BinaryReader(_input);
        }

        protected void Log(string message)
        {
            if (_debugMessage != null)
                _debugMessage(GetType().Name, message);
        }

        protected void LogProp(string message)
        {
            if (_logProperties && _debugMessage != null)
                Log(message);
        }

        /// <summary>
        /// This is an iterator, so nothing is read until enumeration starts, and each bag is built
        /// as its record is consumed. Enumerating a second time continues from the current stream
        /// position, not the start.
        /// </summary>
        public IEnumerable<OfflineAddressBookBag> Parse()
        {
            // Four little-endian uints. Only the total record count steers parsing; the version,
            // serial and metadata size are just logged.
            uint ulVersion = _reader.ReadUInt32();
            uint ulSerial = _reader.ReadUInt32();
            uint ulTotalRecs = _reader.ReadUInt32();
            uint ulMetadataSz = _reader.ReadUInt32();

            Log("OAB: Version = " + ulVersion.ToString("x") + " Serial: " + ulSerial.ToString("x") + " Total Records: " + ulTotalRecs.ToString("x") + " Metadata: " + ulMetadataSz.ToString("x"));

            // Index 0 holds the header record's attribute tags and index 1 those of every other
            // record. Entry order fixes both the bit position and the read order of each property.
            List<uint>[] propIndexes = new List<uint>[]{ new List<uint>(), new List<uint>() };

            // Extract properties...
            for (int h = 0; h < 2; h++)
            {
                uint ulNumAttributes = _reader.ReadUInt32();
                Log("OAB: Record: Number off Attributes = " + ulNumAttributes);
                for (uint i = 0; i < ulNumAttributes; i++)
                {
                    uint ulProperty = _reader.ReadUInt32();
                    // Flags are read to keep the stream aligned with the table, but they are only
                    // logged.
                    uint ulFlags = _reader.ReadUInt32();
                    LogProp("OAB: [" + h + "] Property: " + ulProperty.ToString("x") + " Flags: " + ulFlags.ToString("x"));
                    propIndexes[h].Add(ulProperty);
                }
            }

            // Parse records...
            for (uint rid = 0; rid < 1 + ulTotalRecs; rid++)
            {
                // The loop runs ulTotalRecs + 1 times because record 0 is the header record, so 5
                // records means 6 passes. The record size is only logged, so the stream stays in
                // step only if every present value is read in full.
                uint ulRecordSz = _reader.ReadUInt32();
                LogProp("OAB: Reading properties for header [" + rid + "] Size = " + ulRecordSz);

                // rid is 0 for header, other records 1
                List<uint> props = propIndexes[rid > 0 ? 1 : 0];

                // Fix alignment
                int paddedPropertyCount = ((props.Count + 7) & ~7);

                // The bitmap has one bit per attribute, rounded up to whole bytes. For example,
                // (10 + 7) & ~7 gives 16 bits, read as 2 bytes.
                BitArray present = new BitArray(paddedPropertyCount);
                for (int i = 0; i < paddedPropertyCount; i += 8)
                {
                    byte refBitmap = _reader.ReadByte();

                    for (int bit = 0; bit < 8; bit++)
                    {
                        // Bits are taken most significant first, so a byte of 0xA0 marks
                        // attributes 0 and 2 of its group of eight as present.
                        present[i + bit] = ((refBitmap >> 7) & 1) != 0;
                        refBitmap <<= 1;
                    }
                }

                // A fresh bag is made for every record, including the header record, which is
                // yielded like the others.
                OfflineAddressBookBag bag = new OfflineAddressBookBag()
                {
                    TotalRecords = (int)ulTotalRecs
                };

                // Absent properties take no bytes, so values follow one another in table order for
                // the set bits only.
                for (int rno = 0; rno < paddedPropertyCount; rno++)
                {
                    if (present[rno])
                    {
                        uint propertyTag = props[rno];
                        LogProp("OAB: Reading property: " + propertyTag.ToString("x"));

                        // The low 16 bits give the type and the high 16 the id. For example,
                        // 0x3001001F yields type 0x1f and id 0x3001, and the id is the bag key.
                        uint dataType = propertyTag & 0xffff;
                        uint propertyId = propertyTag >> 16;

                        switch (dataType)
                        {
                            // DWord
                            case 0x3:
                                {
                                    // Stored as uint, so callers must ask TryGetValue<uint> for
                                    // it.
                                    uint value = ReadEncodedInt(_reader);
                                    bag[propertyId] = value;
                                    LogProp("Value: " + value);
                                }
                                break;

                            // bool
                            case 0xb:
                                {
                                    // One byte, where any non-zero value means true.
                                    bool value = _reader.ReadByte() != 0;
                                    bag[propertyId] = value;
                                    LogProp("Value: " + value);
                                }
                                break;

                            // string (Ansi)
                            case 0x1e:
                                {
                                    var sb = new List<byte>();
                                    byte ch;
                                    // Bytes are collected up to a zero terminator, which is
                                    // consumed but not kept. An empty string is just the
                                    // terminator.
                                    while ((ch = _reader.ReadByte()) != 0)
                                        sb.Add(ch);
                                    // Decoded with code page 1252.
                                    string value = Encoding.GetEncoding(1252).GetString(sb.ToArray());
                                    LogProp("Value: " + value);
                                    bag[propertyId] = value;
                                }
                                break;

                            // string (Unicode)
                            case 0x1f:
                                {
                                    var sb = new List<byte>();
                                    byte ch;
                                    // Same zero-terminated scan as the ANSI case, but decoded as
                                    // UTF-8, so the first zero byte ends the value.
                                    while ((ch = _reader.ReadByte()) != 0)
                                        sb.Add(ch);
                                    string value = Encoding.UTF8.GetString(sb.ToArray());
                                    LogProp("Value: " + value);
                                    bag[propertyId] = value;
                                }
                                break;

                            // binary
                            case 0x102:
                                {
                                    // The length prefix uses the compact integer encoding,
                                    // followed by exactly that many bytes. ReadBytes returns fewer
                                    // bytes if the stream ends first.
                                    uint sz = ReadEncodedInt(_reader);
                                    var value = _reader.ReadBytes((int)sz);
                                    LogProp("Value: <binary> ..." + sz);
                                    bag[propertyId] = value;
                                }
                                break;

                            // multi value int
                            case 0x1003:
                                {
                                    // A count, then that many encoded integers, each cast to int.
                                    // The result is stored as int[], unlike the single-value uint.
                                    uint count = ReadEncodedInt(_reader);
                                    LogProp("Value: <" + count + ">");

                                    var rtn = new List<int>();
                                    for (; count > 0; count--)
                                    {
                                        uint value = ReadEncodedInt(_reader);
                                        LogProp("Value: " + value);
                                        rtn.Add((int)value);
                                    }
                                    bag[propertyId] = rtn.ToArray();
                                }
                                break;

                            // multi value string (ANSI)
                            case 0x101e:
                                {
                                    // Stored as string[], the shape GetContacts requests through
                                    // TryGetValue<string[]>.
                                    uint count = ReadEncodedInt(_reader);
                                    LogProp("Value: <" + count + ">");

                                    var rtn = new List<string>();
                                    for (; count > 0; count--)
                                    {
                                        var sb = new List<byte>();
                                        byte ch;
                                        while ((ch = _reader.ReadByte()) != 0)
                                            sb.Add(ch);
                                        string sv = Encoding.GetEncoding(1252).GetString(sb.ToArray());
                                        LogProp("Value: " + sv);
                                        rtn.Add(sv);
                                    }
                                    bag[propertyId] = rtn.ToArray();
                                }
                                break;

                            // multi value string (Unicode)
                            case 0x101f:
                                {
                                    uint count = ReadEncodedInt(_reader);
                                    LogProp("Value: <" + count + ">");

                                    var rtn = new List<string>();
                                    for (; count > 0; count--)
                                    {
                                        var sb = new List<byte>();
                                        byte ch;
                                        while ((ch = _reader.ReadByte()) != 0)
                                            sb.Add(ch);
                                        string sv = Encoding.UTF8.GetString(sb.ToArray());
                                        LogProp("Value: " + sv);
                                        rtn.Add(sv);
                                    }
                                    bag[propertyId] = rtn.ToArray();
                                }
                                break;

                            // multi value binary
                            case 0x1102:
                                {
                                    // Each element carries its own encoded length, and the stored
                                    // value is a byte[][].
                                    uint count = ReadEncodedInt(_reader);

                                    LogProp("Value: <" + count + ">");
                                    var rtn = new List<byte[]>();
                                    for (; count > 0; count--)
                                    {
                                        uint sz = ReadEncodedInt(_reader);
                                        var vv = _reader.ReadBytes((int)sz);
                                        rtn.Add(vv);
                                    }
                                    bag[propertyId] = rtn.ToArray();
                                }
                                break;

                            default:
                                // An unrecognised type leaves the stream at an unknown offset, so
                                // parsing stops here instead of continuing.
                                throw new ArgumentException("Unknown property type!");
                        }
                    }
                }

                // yield the parsed user data
                yield return bag;
            }
        }

        /// <summary>
        /// Compact unsigned integer. A first byte below 0x80 is the value itself, so 0x45 gives 69.
        /// Otherwise its low four bits say how many little-endian bytes follow, so 0x82 0x34 0x12
        /// gives 0x1234 and 0x80 alone gives 0.
        /// </summary>
        protected uint ReadEncodedInt(BinaryReader reader)
        {
            byte b1 = reader.ReadByte();
            uint ret = 0;
            if ((b1 & 0x80) != 0)
            {
                b1 &= 0x0f;
                int top = b1;
                for (; b1 > 0; b1--)
                    ret |= (((uint)reader.ReadByte()) << ((top - b1) * 8));
            }
            else
                ret = (uint)b1;
            return ret;
        }
    }
}
