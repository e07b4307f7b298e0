namespace CalbeNia.Journalling
{
    /// <summary>
    /// Name and type of one record column.
    /// </summary>
    public class JournalRecordColumnDescriptor
    {
        public string Name { get; private set; }
        public JournalRecordColumnType Type { get; private set; }

        public static JournalRecordColumnDescriptor Build(string name, JournalRecordColumnType type)
        {
            return new JournalRecordColumnDescriptor { Name = name, Type = type };
        }
    }

    /// <summary>
    /// Columns in record order.
    /// </summary>
    public class JournalRecordColumnDescriptorCollection : System.Collections.Generic.List<JournalRecordColumnDescriptor>
    {
    }

    /// <summary>
    /// The columns of the records of one source (or of the status part of every record).
    /// </summary>
    public class JournalRecordDescriptor
    {
        private JournalRecordColumnDescriptorCollection columns = new JournalRecordColumnDescriptorCollection();

        public JournalRecordColumnDescriptorCollection Columns
        {
            get { return columns; }
        }

        public static JournalRecordDescriptor Build(JournalRecordColumnDescriptor[] columns)
        {
            JournalRecordDescriptor descriptor = new JournalRecordDescriptor();
            descriptor.columns.AddRange(columns);
            return descriptor;
        }
    }
}
