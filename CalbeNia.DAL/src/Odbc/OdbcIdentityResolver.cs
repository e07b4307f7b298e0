using CalbeNia.DAL.Interface;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// Reads the key that the database gave the last inserted row of a connection (autonumber
    /// factories).
    /// </summary>
    public class OdbcIdentityResolver
    {
        private OdbcConnectionPool pool;

        /// <summary>
        /// The statement that returns the last identity.
        /// </summary>
        public string IdentityQuery = "SELECT @@IDENTITY";

        public OdbcIdentityResolver(OdbcConnectionPool pool)
        {
            this.pool = pool;
        }

        public object Resolve(IConnectionContext connection)
        {
            OdbcConnectionContext context = (OdbcConnectionContext)connection;

            using (var command = context.Connection.CreateCommand())
            {
                command.CommandText = IdentityQuery;
                object value = command.ExecuteScalar();
                return value is int ? value : (object)System.Convert.ToInt32(value);
            }
        }
    }
}
