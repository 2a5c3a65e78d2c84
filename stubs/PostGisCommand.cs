// Part of the stand-ins for the SQL Server and Oracle ADO.NET providers (SqlServerStub.cs,
// OracleStub.cs): a command that turns a dialect's statement into PostGIS SQL and runs it on the
// local PostgreSQL through Npgsql, so every answer is computed by the database.
using System;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace MireVo.Stubs
{
    /// <summary>A command whose text is translated into PostGIS SQL when it runs.</summary>
    public sealed class PostGisCommand : DbCommand
    {
        private readonly NpgsqlCommand m_command = new NpgsqlCommand();
        private readonly Func<string, string> m_translate;

        public PostGisCommand(Func<string, string> translate)
        {
            m_translate = translate;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return m_command.CommandTimeout; }
            set { m_command.CommandTimeout = value; }
        }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return m_command.Connection; }
            set { m_command.Connection = (NpgsqlConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return m_command.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return m_command.Transaction; }
            set { m_command.Transaction = (NpgsqlTransaction)value; }
        }

        public override void Cancel()
        {
            m_command.Cancel();
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return m_command.CreateParameter();
        }

        /// <summary>The command as PostgreSQL runs it.</summary>
        private NpgsqlCommand Translated()
        {
            m_command.CommandText = m_translate(CommandText);
            return m_command;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Translated().ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            return Translated().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return Translated().ExecuteScalar();
        }
    }

    /// <summary>The data adapter of the stand-ins: DbDataAdapter's own Fill over a PostGisCommand.</summary>
    public sealed class PostGisDataAdapter : DbDataAdapter
    {
    }

    /// <summary>A provider factory whose connections are Npgsql's and whose commands translate.</summary>
    public abstract class PostGisFactory : DbProviderFactory
    {
        /// <summary>The statement in PostGIS SQL.</summary>
        protected abstract string Translate(string sql);

        public override DbConnection CreateConnection()
        {
            return new NpgsqlConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new PostGisCommand(Translate);
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new PostGisDataAdapter();
        }

        public override DbParameter CreateParameter()
        {
            return new NpgsqlParameter();
        }
    }
}
