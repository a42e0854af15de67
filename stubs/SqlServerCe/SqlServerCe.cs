// Stand-in for System.Data.SqlServerCe (Microsoft SQL Server Compact 4.0, a Windows-only native engine not served by NuGet).
// It holds only the members the GartetixX code calls. There is no engine behind it: opening a connection
// reports that SQL Server Compact is not available on this platform.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>A connection to a SQL Server Compact database file.</summary>
    public sealed class SqlCeConnection : DbConnection
    {
        private ConnectionState _state = ConnectionState.Closed;

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }
        public override string Database => string.Empty;
        public override string DataSource => string.Empty;
        public override string ServerVersion => string.Empty;
        public override ConnectionState State => _state;

        public override void Open()
        {
            throw new PlatformNotSupportedException("SQL Server Compact is not available on this platform.");
        }

        public override void Close()
        {
            _state = ConnectionState.Closed;
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("SQL Server Compact has one database per file.");
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            Open();
            return null;
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCeCommand(null, this);
        }
    }

    /// <summary>A SQL statement run on a SqlCeConnection.</summary>
    public sealed class SqlCeCommand : DbCommand
    {
        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            DbConnection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection => null;
        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        public override int ExecuteNonQuery()
        {
            DbConnection.Open();
            return 0;
        }

        public override object ExecuteScalar()
        {
            DbConnection.Open();
            return null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            DbConnection.Open();
            return null;
        }

        protected override DbParameter CreateDbParameter()
        {
            throw new NotSupportedException("SQL Server Compact is not available on this platform.");
        }
    }

    /// <summary>Fills a DataTable from a SqlCeCommand.</summary>
    public sealed class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter(SqlCeCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }
}
