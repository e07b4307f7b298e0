using System;
using System.Collections.Generic;

namespace CalbeNia.Journalling
{
    /// <summary>
    /// Values of the status columns (JournalManager.StatusRecordDescriptor) of a record.
    /// </summary>
    public class JournalRecordStatus
    {
        public object[] Values { get; private set; }

        public static JournalRecordStatus Build(params object[] values)
        {
            return new JournalRecordStatus { Values = values };
        }
    }

    /// <summary>
    /// One journal row: its source, the values in the order of the source's columns, an
    /// optional status and the id the provider gave it (0 before it is added).
    /// </summary>
    public class JournalRecord
    {
        public long RecordId { get; set; }
        public IJournalSource Source { get; set; }
        public JournalRecordStatus Status { get; set; }
        public object[] Values { get; set; }

        public static JournalRecord Build(IJournalSource source, object[] values)
        {
            return Build(source, null, values);
        }

        public static JournalRecord Build(IJournalSource source, JournalRecordStatus status, object[] values)
        {
            return new JournalRecord { Source = source, Status = status, Values = values };
        }
    }

    /// <summary>
    /// Collects the values of a record in column order; a subclass extends what its base built.
    /// </summary>
    public class JournalRecordBuilder
    {
        private IJournalSource source;
        private long recordId;
        private List<object> values = new List<object>();

        public static JournalRecordBuilder Build(IJournalSource source, long recordId, object[] values)
        {
            JournalRecordBuilder builder = new JournalRecordBuilder { source = source, recordId = recordId };
            builder.values.AddRange(values);
            return builder;
        }

        public JournalRecordBuilder Extend(params object[] values)
        {
            this.values.AddRange(values);
            return this;
        }

        public JournalRecord ToRecord()
        {
            JournalRecord record = JournalRecord.Build(source, values.ToArray());
            record.RecordId = recordId;
            return record;
        }
    }

    /// <summary>
    /// Reads the values of a record through a cursor: NextX reads at the cursor and moves it on;
    /// XAt(i) reads i places after the cursor without moving it, and Seek(n) moves it by n.
    /// </summary>
    public class JournalRecordTupleReader
    {
        private object[] values;
        private int position;

        public JournalRecordTupleReader(object[] values)
        {
            this.values = values;
        }

        public int Position
        {
            get { return position; }
        }

        public void Seek(int offset)
        {
            position += offset;
        }

        public void SeekAbsolute(int index)
        {
            position = index;
        }

        public object ValueAt(int offset)
        {
            object value = values[position + offset];
            return value is DBNull ? null : value;
        }

        public long IntegerAt(int offset)
        {
            object value = ValueAt(offset);
            return value == null ? 0 : Convert.ToInt64(value);
        }

        public string StringAt(int offset)
        {
            object value = ValueAt(offset);
            return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public byte[] BinaryAt(int offset)
        {
            return (byte[])ValueAt(offset);
        }

        public long NextInteger()
        {
            long value = IntegerAt(0);
            position++;
            return value;
        }

        public string NextString()
        {
            string value = StringAt(0);
            position++;
            return value;
        }

        public byte[] NextBinary()
        {
            byte[] value = BinaryAt(0);
            position++;
            return value;
        }
    }

    /// <summary>
    /// A record read back from the journal, with a cursor over its values.
    /// </summary>
    public class JournalRecordReader
    {
        private JournalRecord record;
        private JournalRecordTupleReader tuple;

        public JournalRecordReader(JournalRecord record)
        {
            this.record = record;
            this.tuple = new JournalRecordTupleReader(record.Values);
        }

        public JournalRecordTupleReader Record
        {
            get { return tuple; }
        }

        public JournalRecord SourceRecord
        {
            get { return record; }
        }

        public IJournalSource Source
        {
            get { return record.Source; }
        }
    }
}
