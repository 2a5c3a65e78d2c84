// Stands in for SQL Server's ADO.NET provider (invariant name "System.Data.SqlClient", which
// SqlServerLayer asks for). It turns the statements SqlServerLayer sends (STGeometryType, STSrid,
// STAsBinary, SERVERPROPERTY, TOP) into PostGIS SQL and runs them on the local PostgreSQL.
// Its connection string is Npgsql's (Server, Database, User ID, Password).
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Text.RegularExpressions;

namespace MireVo.Stubs
{
    /// <summary>The SQL Server stand-in's factory, registered under "System.Data.SqlClient".</summary>
    public sealed class SqlServerFactory : PostGisFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        /// <summary>
        /// Puts this factory under "System.Data.SqlClient" in the process's provider table. A .config
        /// file cannot: the framework lists its own SqlClient first and drops a config entry of the
        /// same invariant name.
        /// </summary>
        public static void Register()
        {
            DbProviderFactories.GetFactoryClasses();
            DataTable table = (DataTable)typeof(DbProviderFactories).GetField("_providerTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            DataRow row = table.Rows.Find("System.Data.SqlClient");
            object[] values = row.ItemArray;
            values[table.Columns["AssemblyQualifiedName"].Ordinal] = typeof(SqlServerFactory).AssemblyQualifiedName;
            table.Rows.Remove(row);
            table.Rows.Add(values);
        }

        protected override string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"([\w.]+)\.STGeometryType\(\)", "GeometryType($1)");
            sql = Regex.Replace(sql, @"([\w.]+)\.STSrid\b", "ST_SRID($1)");
            sql = Regex.Replace(sql, @"([\w.]+)\.STAsBinary\(\)", "ST_AsBinary($1)");
            sql = Regex.Replace(sql, @"SERVERPROPERTY\('productversion'\)", "current_setting('server_version')", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"^SELECT TOP (\d+) (.*)$", "SELECT $2 LIMIT $1", RegexOptions.Singleline);
        }
    }
}
