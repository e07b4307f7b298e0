using System;

namespace LorvoNo.Synchronizer.Object.Server.Interfaces.SuperOffice
{
    /// <summary>
    /// Creates and drops the synchronizer's tables through the SuperOffice Dictionary SDK; Login comes first.
    /// </summary>
    public interface ISuperOfficeDictionaryService
    {
        String TablePrefix { get; set; }

        void Login(String dsn, String uid, String pwd, String prefix);

        String[] GetTables();

        void DropTable(String tableName);

        void CreateTable(String tableName, bool isSeven);
    }
}
