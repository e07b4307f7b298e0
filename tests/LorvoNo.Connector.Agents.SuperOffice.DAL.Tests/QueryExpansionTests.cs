/*
 * Checks how OdbcFactoryInitializer expands catalog query text for the probe table. @SCHEMA@
 * becomes the settings' schema, and each !!2:a:b: marker gives a while column index 2 (extra) is
 * available and b once SetAvailableColumns leaves that column out.
 */
using System.IO;
using CalbeNia.DAL.DataDictionary;
using CalbeNia.DAL.Odbc;
using Xunit;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Tests
{
    public class QueryExpansionTests
    {
        private const string Catalog = @"
table probe
  probe_id Int, name NVarChar null, extra NVarChar null
query SelectAll
  SELECT probe_id, name, !!2:extra:NULL: FROM @SCHEMA@.probe
query Insert *
  INSERT INTO @SCHEMA@.probe (probe_id, name, !!2:extra: :) VALUES (?, ?, !!2:?: :)
query Update *1 probe_id
  UPDATE @SCHEMA@.probe SET name = ?, !!2:extra = ?: :
  WHERE probe_id = ?
";

        [Fact]
        public void AColumnMissingFromTheDatabaseDropsOutAndTheSchemaTakesThePrefix()
        {
            DataTable table = DataCatalog.Load(new StringReader(Catalog)).GetTable("probe");
            var initializer = new OdbcFactoryInitializer(table, new OdbcFactorySettings { Schema = "crm7" });

            Assert.Equal("SELECT probe_id, name, extra FROM crm7.probe", initializer.GetCommandText("SelectAll"));
            Assert.Equal(3, initializer.GetCommand("Insert").Parameters.Count);

            // Dropping extra also drops its parameter: Parameters shrinks from 3 to 2 and
            // ParametersEnabled marks the third one false.
            table.SetAvailableColumns(new[] { "probe_id", "name" });

            Assert.Equal("SELECT probe_id, name, NULL FROM crm7.probe", initializer.GetCommandText("SelectAll"));
            // A blank fallback takes the comma before the marker with it, while NULL in SelectAll
            // keeps its comma.
            Assert.Equal("INSERT INTO crm7.probe (probe_id, name ) VALUES (?, ? )", initializer.GetCommandText("Insert"));
            Assert.Equal("UPDATE crm7.probe SET name = ? WHERE probe_id = ?", initializer.GetCommandText("Update"));
            OdbcCommandEx insert = initializer.GetCommand("Insert");
            Assert.Equal(new[] { true, true, false }, insert.ParametersEnabled);
            Assert.Equal(2, insert.Parameters.Count);
            // The catalog defines no Delete query, so none is built.
            Assert.Null(initializer.GetCommand("Delete"));
        }
    }
}
