using System.Data.Common;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Creates the provider's ADO.NET objects; registered under the invariant name
    /// "Teradata.Client.Provider" and returned by TdConnection.DbProviderFactory.
    /// </summary>
    public sealed class TdFactory : DbProviderFactory
    {
        /// <summary>
        /// The single instance, the field DbProviderFactories looks up by name.
        /// </summary>
        public static readonly TdFactory Instance = new TdFactory();

        private TdFactory()
        {
        }

        public override DbCommand CreateCommand()
        {
            return new TdCommand();
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new TdCommandBuilder();
        }

        public override DbConnection CreateConnection()
        {
            return new TdConnection();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new TdConnectionStringBuilder();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new TdDataAdapter();
        }

        public override DbParameter CreateParameter()
        {
            return new TdParameter();
        }

        /// <summary>
        /// The provider has no data source enumerator.
        /// </summary>
        public override bool CanCreateDataSourceEnumerator
        {
            get { return false; }
        }
    }
}
