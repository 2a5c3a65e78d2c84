/*
 * Handles a table whose points are stored as two plain X and Y columns instead of a geometry
 * column. The constructor validates every argument and sets provider flags. Those flags choose the
 * placeholder syntax (":", "@" or "?") and the SQL that reads back a new row's identity. Init
 * reads only the table schema to locate the X and Y columns. Select builds its query from an
 * optional extent filter and a where expression. CreateInsert, CreateUpdate and CreateDelete build
 * parameterised commands whose parameters are bound to DataTable columns through SourceColumn.
 * Their placeholders and parameters are emitted in matching order.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Common;

namespace MireVo.Data
{
	public class PointDataLayer : SpatialDatabaseLayer
	{
		/// <summary>
		/// These flags are set once in the constructor and read afterwards by GetParam, the command
		/// builders and GetInsertAutoIncrementCode.
		/// </summary>
		internal bool m_isOracle;
		internal bool m_isOleDb;
		internal bool m_isSqlServer;
		internal bool m_isMySql;
		internal bool m_isPostgreSql;

        ///<summary>
        ///<para lang="en">Constructor</para>
        ///<para lang="ko">생성자.</para>
        ///</summary>
        ///<param name="providerName"><para lang="en">Provider name.</para><para lang="ko">공급자 이름.</para></param>
        ///<param name="connectionString"><para lang="en">Connection string.</para><para lang="ko">연결 문자열.</para></param>
        ///<param name="tableName"><para lang="en">Table name.</para><para lang="ko">테이블 이름.</para></param>
        ///<param name="xField"><para lang="en">X position ordinate of each point.</para><para lang="ko">각 점에 대한 X 좌표 필드.</para></param>
        ///<param name="yField"><para lang="en">Y position ordinate of each point.</para><para lang="ko">각 점에 대한 Y 좌표 필드.</para></param>
        public PointDataLayer(string providerName, string connectionString, string tableName, string xField, string yField)
		{
            if (providerName == null)
                throw new Exception("Invalid argument - providerName");

            m_providerFactory = DbProviderFactories.GetFactory(providerName);

            if (string.IsNullOrEmpty(connectionString))
                throw new Exception("Invalid argument - connectionString");
            m_connString = connectionString;

            // Unlike the geometry layers, this class checks the table name itself and stores it
            // directly.
            if (string.IsNullOrEmpty(tableName))
                throw new Exception("Invalid argument - tableName");
            m_tableName = tableName;

            if (string.IsNullOrEmpty(xField))
                throw new Exception("Invalid argument - xField");
            m_xField = xField;
            
            if (string.IsNullOrEmpty(yField))
                throw new Exception("Invalid argument - yField");
            m_yField = yField;
            
            // The shape type is fixed at Point, so the data is never sampled to find it.
            m_shapeType = ShapeType.Point;

            // 포인트 레이어는 기본 조회가 필요하다...
            m_optColumns = "*";

            // Detection is a case-insensitive substring test on the provider name; for example
            // "Npgsql" sets m_isPostgreSql. OleDb binds by position with "?", Oracle uses the ':'
            // prefix, and all others use '@'.
            m_isOleDb = m_providerFactory as System.Data.OleDb.OleDbFactory != null;
            // The Oracle flag only switches GetParam to the ':' prefix. Oracle has no branch in
            // GetInsertAutoIncrementCode.
            m_isOracle = providerName.ToLower().IndexOf("oracle") >= 0;
            m_isSqlServer = m_providerFactory as System.Data.SqlClient.SqlClientFactory != null;
            m_isMySql = providerName.ToLower().IndexOf("mysql") >= 0;
            m_isPostgreSql = providerName.ToLower().IndexOf("npgsql") >= 0;
        }

        internal override void Init()
        {
            if (!m_isInited)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT * FROM ");
                sb.Append(m_tableName);

                // Only the schema is read, with no rows, so the X and Y column indexes are known
                // before any data is fetched.
                DataTable tb = ExecuteSchemaQuery(sb.ToString());

                int i = tb.Columns.IndexOf(m_xField);
                if (i < 0)
                    throw new Exception("X field not found.");
                // Schema columns can come back read-only, and X and Y must be writable so that
                // points can be moved.
                tb.Columns[i].ReadOnly = false; // 수정가능

                int j = tb.Columns.IndexOf(m_yField);
                if (j < 0)
                    throw new Exception("Y field not found.");
                tb.Columns[j].ReadOnly = false; // 수정가능
                
                SetHeaderColumns(tb, i, j, -1, EShapeFieldType.XY);

                m_isInited = true;
            }
        }

        internal override unsafe DataTable Select(SExtent* ext, string whereExpr, int* spatialFieldIndex)
        {
            *spatialFieldIndex = -1;
            string strFilter = null;

            // A null extent means no spatial filter. The where expression is passed on unchanged
            // in both cases.
            if (ext != null)
                strFilter = this.GetSpatialFilterCode(ext);

            string query = this.BuildSelectStmt(string.Empty, strFilter, whereExpr);

            return ExecuteQuery(query);
        }

        internal override string GetSpatialFieldCode()
        {
            return null;
        }

        internal override DbCommand CreateInsert(DbConnection db, DataTable dt)
        {
            int i;
            DbCommand dbCmd = db.CreateCommand();
            dbCmd.Connection = db;

            // create parameter
            DbParameterCollection dbParms = dbCmd.Parameters;
            for (i = 0; i < dt.Columns.Count; i++)
            {
                // Output columns are skipped in all three loops, so the parameters, the column
                // list and the VALUES list stay aligned.
                if (IsOutputColumn(dt, i))
                    continue;

                DbParameter prm = dbCmd.CreateParameter();
                prm.DbType = ToDbType(dt.Columns[i].DataType);
                // Names carry the column index rather than a running count. For example, if column
                // 1 is skipped, columns 0 and 2 become @p0 and @p2 (:p0 and :p2 for Oracle).
                prm.ParameterName = GetParam("p", i);
                prm.SourceColumn = dt.Columns[i].ColumnName;
                dbParms.Add(prm);
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO ");
            sb.Append(m_tableName);
            sb.Append(" (");

            // start records where the list begins, so a comma is written only before the second
            // and later names.
            int start = sb.Length;
            for (i = 0; i < dt.Columns.Count; i++)
            {
                if (IsOutputColumn(dt, i))
                    continue;

                if (sb.Length > start)
                    sb.Append(",");
                sb.Append(dt.Columns[i].ColumnName);
            }

            sb.Append(") VALUES (");
            start = sb.Length;
            for (i = 0; i < dt.Columns.Count; i++)
            {
                if (IsOutputColumn(dt, i))
                    continue;

                string p = (m_isOleDb) ? "?" : GetParam("p", i);

                if (sb.Length > start)
                    sb.Append(",");
                sb.Append(p);
            }
            sb.Append(")");

            // GetInsertReturningCode is empty in this class, so this call adds nothing.
            GetInsertReturningCode(sb, dt, dbCmd);

            // get insert identity
            for (i = 0; i < dt.Columns.Count; i++)
            {
                // Only the first auto-increment column gets identity SQL, because of the break.
                // For providers other than SQL Server, MySQL or PostgreSQL nothing is appended.
                if (dt.Columns[i].AutoIncrement)
                {
                    this.GetInsertAutoIncrementCode(sb, this.m_tableName, dt.Columns[i]);
                    break;
                }
            }

            dbCmd.CommandText = sb.ToString();

            return dbCmd;
        }

        internal override DbCommand CreateDelete(DbConnection db, DataTable dt)
        {
            // With no primary key, no delete command is built and the caller receives null.
            if(dt.PrimaryKey == null)
                return null;

            DataColumn[] pk = dt.PrimaryKey;
            if (pk.Length == 0)
                return null;

            StringBuilder sb = new StringBuilder();
            sb.Append("DELETE FROM ");
            sb.Append(m_tableName);
            sb.Append(" WHERE ");

            int i;
            for (i = 0; i < pk.Length; i++)
            {
                sb.Append(pk[i].ColumnName);
                sb.Append(" = ");

                // Key parameters are numbered by key position, so a key column at table index 3
                // still becomes p0 when it is the first key.
                string p = (m_isOleDb) ? "?" : GetParam("p", i);

                sb.Append(p);
                if (i < pk.Length - 1)
                    sb.Append(" AND ");
            }

            DbCommand dbCmd = db.CreateCommand();
            dbCmd.CommandText = sb.ToString();
            dbCmd.Connection = db;

            // create parameter
            DbParameterCollection dbParms = dbCmd.Parameters;
            // Parameters are added in the same order as the placeholders in the WHERE clause,
            // which matters when the placeholders are positional "?".
            for (i = 0; i < pk.Length; i++)
            {
                DbParameter prm = dbCmd.CreateParameter();
                prm.DbType = ToDbType(pk[i].DataType);
                prm.ParameterName = GetParam("p", i);
                prm.SourceColumn = pk[i].ColumnName;
                dbParms.Add(prm);
            }

            return dbCmd;
        }
        
        internal override DbCommand CreateUpdate(DbConnection db, DataTable dt)
        {
            if (dt.PrimaryKey == null)
                return null;

            DataColumn[] pk = dt.PrimaryKey;

            if (pk.Length == 0)
                return null;

            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE ");
            sb.Append(m_tableName);
            sb.Append(" SET ");

            int i;
            int start = sb.Length;
            for (i = 0; i < dt.Columns.Count; i++)
            {
                if (IsOutputColumn(dt, i))
                    continue;

                if (sb.Length > start)
                    sb.Append(",");
                sb.Append(dt.Columns[i].ColumnName);
                sb.Append(" = ");
                // SET parameters use "p" plus the column index and WHERE parameters use "key" plus
                // the key index. For example, a key column id at index 0 yields "id = @p0" in SET
                // and "id = @key0" in WHERE, two distinct parameters bound to the same column.
                string p = (m_isOleDb) ? "?" : GetParam("p", i);
                sb.Append(p);
            }

            sb.Append(" WHERE ");

            for (i = 0; i < pk.Length; i++)
            {
                sb.Append(pk[i].ColumnName);
                sb.Append(" = ");

                string p = (m_isOleDb) ? "?" : GetParam("key", i);
                sb.Append(p);

                if (i < pk.Length - 1)
                    sb.Append(" AND ");
            }

            DbCommand dbCmd = db.CreateCommand();
            dbCmd.CommandText = sb.ToString();
            dbCmd.Connection = db;

            // create parameter
            for (i = 0; i < dt.Columns.Count; i++)
            {
                // SET parameters are added before the WHERE parameters, matching their order in
                // the command text.
                if (IsOutputColumn(dt, i))
                    continue;

                DbParameter prm = dbCmd.CreateParameter();
                prm.DbType = ToDbType(dt.Columns[i].DataType);
                prm.ParameterName = GetParam("p", i);
                prm.SourceColumn = dt.Columns[i].ColumnName;
                dbCmd.Parameters.Add(prm);
            }
            // where
            for (i = 0; i < pk.Length; i++)
            {
                DbParameter prm = dbCmd.CreateParameter();
                prm.DbType = ToDbType(pk[i].DataType);
                prm.ParameterName = GetParam("key", i);
                prm.SourceColumn = pk[i].ColumnName;
                dbCmd.Parameters.Add(prm);
            }

            return dbCmd;
        }

        /// <summary>
        /// Returns an empty placeholder, because point coordinates are ordinary columns already
        /// covered by the column loops.
        /// </summary>
        internal override string GetInsertUpdateCode()
        {
            return string.Empty;
        }

        #region Implemented SpatialDatabaseLayer Methods
        internal override void GetInsertAutoIncrementCode(StringBuilder sb, string tableName, DataColumn autoIncCol)
        {
            // After a line break, the identity column is selected for the row whose value equals
            // SCOPE_IDENTITY(), which returns the key of the row just inserted.
            if (m_isSqlServer) // Sql
            {
                sb.Append("\r\n");
                sb.Append("SELECT ");
                sb.Append(autoIncCol.ColumnName);
                sb.Append(" FROM ");
                sb.Append(tableName);
                sb.Append(" WHERE ");
                sb.Append(autoIncCol.ColumnName);
                sb.Append(" = SCOPE_IDENTITY()");

            }
            else if (m_isMySql) // MySql
            {
                sb.Append(";");
                sb.Append("SELECT LAST_INSERT_ID() AS ");
                sb.Append(autoIncCol.ColumnName);
                sb.Append(";");
            }
            else if (m_isPostgreSql) // PostgreSQL
            {
                // lastval() returns the most recent sequence value in the session, read back under
                // the auto-increment column's name.
                sb.AppendFormat("; SELECT lastval() AS {0};", autoIncCol.ColumnName);
            }
        }

        internal override void GetInsertReturningCode(StringBuilder sb, DataTable dt, DbCommand cmd)
        {
        }
        #endregion

        /// <summary>
        /// Builds its own connection, command and adapter from the factory. FillSchema opens a
        /// closed connection for the call and closes it again.
        /// </summary>
        internal DataTable ExecuteSchemaQuery(string query)
        {
            // read-only
            DbDataAdapter adpt;
            DbCommand dbCmd;
            DbConnection dbConn;
            DataTable dataTable = new DataTable();

            dbConn = m_providerFactory.CreateConnection();
            dbConn.ConnectionString = m_connString;

            dbCmd = m_providerFactory.CreateCommand();
            dbCmd.CommandText = query;
            dbCmd.Connection = dbConn;

            adpt = m_providerFactory.CreateDataAdapter();
            adpt.SelectCommand = dbCmd;
            
            try
            {
                // SchemaType.Source keeps the source column names, without applying any table
                // mappings.
                adpt.FillSchema(dataTable, SchemaType.Source);
            }
            finally
            {
                adpt.Dispose();
            }
            return dataTable;
        }

        internal override string GetParam(string name, int i)
        {
            if (m_isOracle)
                return string.Format(":{0}{1}", name, i);
            return string.Format("@{0}{1}", name, i);
        }
    }
}
