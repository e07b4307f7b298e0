// Stand-in for the SuperOffice Dictionary SDK (COM class Dictionary of SODictionarySDK.dll): the
// members that DictionaryManager calls. Tables are created and dropped with DDL over ODBC in the
// schema given to SetDatabase; a created table gets the key column <name>_id, a physicaltable row
// and a sequence row when the database has those tables, so that its rows can be given keys.
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Text;

namespace SuperOffice.COM.DictionarySDK
{
    public enum EDataFieldType
    {
        enInt,
        enFloat,
        enDatetime,
        enVarchar
    }

    public class Dictionary
    {
        private string connectionString;
        private string schema;
        private List<Table> created = new List<Table>();
        private List<string> deleted = new List<string>();

        public void SetDatabase(string dsn, string userId, string password, string prefix)
        {
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            builder.Dsn = dsn;
            builder["UID"] = userId;
            builder["PWD"] = password;
            connectionString = builder.ConnectionString;
            schema = prefix;

            using (OdbcConnection connection = Open())
            {
            }
        }

        public Table CreateTable(string name)
        {
            Table table = new Table(name);
            created.Add(table);
            return table;
        }

        public void DeleteTable(string name)
        {
            deleted.Add(name);
        }

        public void CommitChanges()
        {
            using (OdbcConnection connection = Open())
            {
                foreach (string name in deleted)
                {
                    Execute(connection, "DROP TABLE " + Qualify(name));
                    if (HasCatalog(connection))
                    {
                        Execute(connection, "DELETE FROM " + Qualify("sequence") + " WHERE tablenumber IN (SELECT tablenumber FROM " + Qualify("physicaltable") + " WHERE name = ?)", name);
                        Execute(connection, "DELETE FROM " + Qualify("physicaltable") + " WHERE name = ?", name);
                    }
                }

                foreach (Table table in created)
                {
                    StringBuilder ddl = new StringBuilder("CREATE TABLE " + Qualify(table.Name) + " (" + table.Name + "_id integer PRIMARY KEY");
                    foreach (Field field in table.Fields)
                        ddl.Append(", " + field.Name + " " + field.SqlType);
                    Execute(connection, ddl.Append(")").ToString());

                    if (HasCatalog(connection))
                    {
                        Execute(connection, "INSERT INTO " + Qualify("physicaltable") + " (id, tablenumber, name) SELECT MAX(tablenumber) + 1, MAX(tablenumber) + 1, ? FROM " + Qualify("physicaltable"), table.Name);
                        Execute(connection, "INSERT INTO " + Qualify("sequence") + " (tablenumber, last_id) SELECT tablenumber, 0 FROM " + Qualify("physicaltable") + " WHERE name = ?", table.Name);
                    }
                }
            }
            created.Clear();
            deleted.Clear();
        }

        private OdbcConnection Open()
        {
            if (connectionString == null)
                throw new InvalidOperationException("SetDatabase was not called");
            OdbcConnection connection = new OdbcConnection(connectionString);
            connection.Open();
            return connection;
        }

        private string Qualify(string name)
        {
            return string.IsNullOrEmpty(schema) ? name : schema + "." + name;
        }

        private bool HasCatalog(OdbcConnection connection)
        {
            try
            {
                Execute(connection, "SELECT 1 FROM " + Qualify("physicaltable") + " WHERE 1 = 0");
                Execute(connection, "SELECT 1 FROM " + Qualify("sequence") + " WHERE 1 = 0");
                return true;
            }
            catch (OdbcException)
            {
                return false;
            }
        }

        private static void Execute(OdbcConnection connection, string sql, params object[] values)
        {
            using (OdbcCommand command = new OdbcCommand(sql, connection))
            {
                foreach (object value in values)
                    command.Parameters.AddWithValue("@p" + command.Parameters.Count, value);
                command.ExecuteNonQuery();
            }
        }
    }

    public class Table
    {
        private List<Field> fields = new List<Field>();

        internal Table(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        internal List<Field> Fields
        {
            get { return fields; }
        }

        public Field CreateField(string name, EDataFieldType type, int length)
        {
            Field field = new Field(name, type, length);
            fields.Add(field);
            return field;
        }

        public void SetReplicationFlags(bool a, bool b, bool c)
        {
        }
    }

    public class Field
    {
        private EDataFieldType type;
        private int length;

        internal Field(string name, EDataFieldType type, int length)
        {
            Name = name;
            this.type = type;
            this.length = length;
        }

        internal string Name { get; private set; }

        internal string SqlType
        {
            get
            {
                switch (type)
                {
                    case EDataFieldType.enFloat: return "double precision";
                    case EDataFieldType.enDatetime: return "timestamp";
                    case EDataFieldType.enVarchar: return "varchar(" + length + ")";
                    default: return "integer";
                }
            }
        }

        public void SetFlags(bool a, bool b, bool c)
        {
        }
    }
}
