/*
 * Looks up one freetextwords row by its word text, using a pooled ODBC command named SelectWord.
 * InitializeCommands must run before any lookup, or selectWordCommand is still null. Both public
 * SelectWord overloads go through the private one and differ only in where the connection comes
 * from.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
    using CalbeNia.DAL;
    using CalbeNia.DAL.Interface;
    using CalbeNia.DAL.Odbc;

    public class OdbcFreetextwordsFactory : OdbcFactory<Freetextwords>, IFreetextwordsFactory, IFactory<Freetextwords>, IFactory
    {
        private IFactoryProvider provider;

        /// <summary>
        /// Assigned only in InitializeCommands, after the base commands are registered.
        /// </summary>
        protected OdbcCommandContext selectWordCommand;

        #region Constructors

        public OdbcFreetextwordsFactory(IFactoryProvider provider) :
            base()
        {
            this.table = "freetextwords";
            this.autonumber = false;
            this.manualPrimaryKey = true;

            this.provider = provider;
        }
        
        #endregion

        #region Methods

        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            selectWordCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectWord"));
        }

        /// <summary>
        /// The word is bound to the command's first parameter, so the SelectWord text must declare
        /// at least one; ReadOneModel maps the reader to a single Freetextwords.
        /// </summary>
        private Freetextwords SelectWord(string word, IConnectionContext connection, bool releaseConnection)
        {
            using (OdbcCommandLease lease = selectWordCommand.Acquire(connection, releaseConnection))
            {
                lease.Command.Parameters[0].Value = word;
                TypeConvertParameters(lease.Command);

                return ReadOneModel<Freetextwords>(lease.Command.ExecuteReader());
            }
        }

        public Freetextwords SelectWord(string word, IConnectionContext connection)
        {
            return SelectWord(word, connection, false);
        }

        /// <summary>
        /// Takes a shared connection from the pool and passes true, where the overload above passes
        /// false for the caller's own connection.
        /// </summary>
        public Freetextwords SelectWord(string word)
        {
            return SelectWord(word, pool.AcquireShared(), true);
        }

        #endregion
    }
}
