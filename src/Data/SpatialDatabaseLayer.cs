using System;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Runtime.InteropServices;

namespace MireVo.Data
{
    /// <summary>
    /// Represents an base class for database spatial layer.
    /// </summary>
    public abstract partial class SpatialDatabaseLayer
    {
        internal System.Data.Common.DbProviderFactory m_providerFactory;
        internal string m_connString;
        internal string m_tableName;
        internal string m_spatialDataField;
        internal string m_xField;
        internal string m_yField;
        internal string m_optWhere;
        internal string m_optColumns;
        internal CoordSystem m_cs;
        internal Rectangle m_extent;
        internal ShapeType m_shapeType;
        internal unsafe DataTableAdapter* m_pColumns;
        internal bool m_isInited;

        /// <summary>
        /// Specifies coordinate system.  If the system could not recognize your dwg's coordinate system, 
        /// call this function to explicitly define the coordinate system.
        /// </summary>
        public CoordSystem CoordinateSystem
        {
            set
            {
                m_cs = value;
            }
            get
            {
                return m_cs;
            }
        }

        /// <summary>
        /// Specifies geometry's search extent.
        /// </summary>
        public Rectangle Extent
        {
            set
            {
                m_extent = value;
            }
        }

        /// <summary>
        /// Specifies WHERE clause when loading features from this layer.
        /// </summary>
        public string FilterExpression
        {
            set
            {
                m_optWhere = value;
            }
            get
            {
                return m_optWhere;
            }
        }

        /// <summary>
        /// Specifies geometry's shape type.
        /// </summary>
        public ShapeType ShapeType
        {
            set
            {
                this.m_shapeType = value;
            }
            get
            {
                return this.m_shapeType;
            }
        }

        internal unsafe SpatialDatabaseLayer()
        {
            m_connString = null;
            m_cs = CoordSystem.WGS1984;
            m_shapeType = ShapeType.Point;
            m_extent = new Rectangle(-180.0, 90.0, 180.0, -90.0);
            m_pColumns = null;
        }

        internal abstract void Init();

        // Select statement
        internal string BuildSelectStmt(string spatialFieldCode, string spatialFilterCode, string attributeFilter)
        {
            StringBuilder sb = new StringBuilder();

            // SELECT
            sb.Append("SELECT ");
            if (!string.IsNullOrEmpty(spatialFieldCode))
            {
                sb.Append(spatialFieldCode);
            }
            if (!string.IsNullOrEmpty(this.m_optColumns))
            {
                if (!string.IsNullOrEmpty(spatialFieldCode))
                {
                    sb.Append(",");
                }
                sb.Append(this.m_optColumns);
            }

            // FROM
            sb.Append(" FROM ");
            sb.Append(this.GetTableName(this.m_tableName));

            // WHERE
            bool whereIncluded = false;
            if (!string.IsNullOrEmpty(this.m_optWhere) || !string.IsNullOrEmpty(spatialFilterCode))
            {
                sb.Append(" WHERE ");
                whereIncluded = true;
                if (spatialFilterCode != null)
                {
                    sb.Append(spatialFilterCode);
                }

                if (!string.IsNullOrEmpty(this.m_optWhere))
                {
                    if (spatialFilterCode != null)
                    {
                        sb.Append(" AND ");
                    }
                    sb.Append("(" + this.m_optWhere + ")");
                }

            }
            if (!string.IsNullOrEmpty(attributeFilter))
            {
                if (whereIncluded)
                {
                    sb.Append(" AND ");
                }
                else
                {
                    sb.Append(" WHERE ");
                }
                sb.Append("(" + attributeFilter + ")");
            }

#if DEBUG
            Console.WriteLine("db " + sb.ToString());
#endif

            return sb.ToString();
        }

        internal void SetHeaderColumns(DataTable dt, EShapeFieldType type)
        {
            this.SetHeaderColumns(dt, -1, -1, -1, type);
        }

        internal void SetHeaderColumns(DataTable dt)
        {
            this.SetHeaderColumns(dt, -1, -1, -1, EShapeFieldType.Binary);
        }

        internal int CheckSpatialDataField(DataTable dt, string spatialDataField)
        {
            int pos = dt.Columns.IndexOf(spatialDataField);
            if (pos < 0)
            {
                // error
                throw (new Exception("Spatial data field not found."));
            }

            return pos;
        }

        internal bool IsInited
        {
            get
            {
                return this.m_isInited;
            }
        }

        internal void SetInited()
        {
            this.m_isInited = true;
        }

        internal virtual unsafe DataTable Select(SExtent* ext, string whereExpr, int* spatialFieldIndex)
        {
            *spatialFieldIndex = 0;
            string strSpatialQuery = null;

            if (ext != null)
            {
                strSpatialQuery = this.GetSpatialFilterCode(ext);
            }

            string strSelect;
            string strSpatial = this.GetSpatialFieldCode();

            strSelect = this.BuildSelectStmt(strSpatial, strSpatialQuery, whereExpr);

            DataTable res = this.ExecuteQuery(strSelect);
            if (res.Columns != null && res.Columns.Count > 0)
            {
                res.Columns[*spatialFieldIndex].ReadOnly = false;
            }

            return res;
        }

        internal virtual unsafe DbDataReader SelectReader(SExtent* ext, int* spatialFieldIndex)
        {
            *spatialFieldIndex = 0;
            string spatialQuery = null;

            if (ext != null)
            {
                spatialQuery = this.GetSpatialFilterCode(ext);
            }

            string strSelect;
            string strSpatial = this.GetSpatialFieldCode();

            strSelect = this.BuildSelectStmt(strSpatial, spatialQuery, null);

            return this.ExecuteReader(strSelect);
        }

        internal virtual void Delete(DataTable dt, int record)
        {
            dt.Rows[record].Delete();
            this.Update(dt);
        }

        internal virtual bool Update(DataTable dt)
        {
#if DEBUG
            Console.WriteLine("Update ColumnName {0}", dt.Columns.Count);
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                Console.WriteLine("Update ColumnName {0}", dt.Columns[i].ColumnName);
            }
#endif

            DbConnection db = null;
            DbDataAdapter da = null;

            bool res = false;
            try
            {
                db = this.m_providerFactory.CreateConnection();
                db.ConnectionString = this.m_connString;

                da = this.m_providerFactory.CreateDataAdapter();
                da.InsertCommand = this.CreateInsert(db, dt);
                da.DeleteCommand = this.CreateDelete(db, dt);
                da.UpdateCommand = this.CreateUpdate(db, dt);

                da.Update(dt);
                res = true;
            }
            finally
            {
                if (da != null)
                    da.Dispose();
                if (db != null && db.State == ConnectionState.Open)
                    db.Close();
            }

            return res;
        }

        internal virtual DbCommand CreateInsert(DbConnection db, DataTable dt)
        {
            DbCommand cmd = db.CreateCommand();
            cmd.Connection = db;

            // Set Paremeters
            DbParameterCollection parameters = cmd.Parameters;

            DbParameter param;

            param = cmd.CreateParameter();
            param.DbType = DbType.Binary;
            param.ParameterName = string.Format("{0}{1}", this.GetParamPrefix(), "p0");
            param.SourceColumn = "WKBDATA";
            parameters.Add(param);
            for (int j = 1; j < dt.Columns.Count; ++j)
            {
                if (this.IsOutputColumn(dt, j))
                    continue;

                param = cmd.CreateParameter();
                param.DbType = this.ToDbType(dt.Columns[j].DataType);
                param.ParameterName = this.GetParam("p", j);
                param.SourceColumn = dt.Columns[j].ColumnName;
                parameters.Add(param);
            }

            // Insert Command
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO ");
            sb.Append(this.m_tableName);
            sb.Append(" (");
            sb.Append(this.m_spatialDataField);
            for (int i = 1; i < dt.Columns.Count; ++i)
            {
                if (this.IsOutputColumn(dt, i))
                    continue;

                sb.Append(",");
                sb.Append(dt.Columns[i].ColumnName);
            }

            sb.Append(") VALUES (");
            sb.Append(this.GetInsertUpdateCode());
            for (int i = 1; i < dt.Columns.Count; ++i)
            {
                if (this.IsOutputColumn(dt, i))
                    continue;

                sb.Append(",");
                sb.Append(this.GetParamInExpr("p", i));
            }

            sb.Append(")");

            // Check returning
            this.GetInsertReturningCode(sb, dt, cmd);

            // get Auto inc code
            for (int i = 1; i < dt.Columns.Count; ++i)
            {
                if (!dt.Columns[i].AutoIncrement)
                    continue;

                this.GetInsertAutoIncrementCode(sb, this.m_tableName, dt.Columns[i]);
                break;
            }

            cmd.CommandText = sb.ToString();

#if DEBUG
            Console.WriteLine("u {0}", cmd.CommandText);
#endif
            return cmd;
        }

        internal virtual DbCommand CreateDelete(DbConnection db, DataTable dt)
        {
#if DEBUG
            Console.WriteLine("CreateDelete {0}", dt.Columns.Count);
#endif

            if (dt.PrimaryKey == null)
            {
                return null;
            }

            DataColumn[] primaryKey = dt.PrimaryKey;
            if (primaryKey.Length == 0)
            {
#if DEBUG
                Console.WriteLine("CreateDelete No PrimaryKey ");
#endif
                return null;
            }

            // Set Command
            StringBuilder sb = new StringBuilder();
            sb.Append("DELETE FROM ");
            sb.Append(this.m_tableName);
            sb.Append(" WHERE ");
            for (int i = 0; i < primaryKey.Length; ++i)
            {
                sb.Append(primaryKey[i].ColumnName);
                sb.Append(" = ");
                sb.Append(this.GetParamInExpr("key", i));
                if (i < primaryKey.Length - 1)
                {
                    sb.Append(" AND ");
                }
            }
#if DEBUG
            Console.WriteLine("CreateDelete {0}", sb.ToString());
#endif

            var cmd = db.CreateCommand();
            cmd.CommandText = sb.ToString();
            cmd.Connection = db;

            DbParameterCollection parameters = cmd.Parameters;
            DbParameter param;
            for (int i = 0; i < primaryKey.Length; ++i)
            {
                param = cmd.CreateParameter();
                param.DbType = this.ToDbType(primaryKey[i].DataType);
                param.ParameterName = this.GetParam("key", i);
                param.SourceColumn = primaryKey[i].ColumnName;
                parameters.Add(param);
            }

#if DEBUG
            Console.WriteLine("w {0}", cmd.CommandText);
#endif
            return cmd;
        }

        internal virtual DbCommand CreateUpdate(DbConnection db, DataTable dt)
        {
            if (dt.PrimaryKey == null)
            {
                return null;
            }

            DataColumn[] primaryKey = dt.PrimaryKey;
            if (primaryKey.Length == 0)
            {
                return null;
            }

            // Set Command
            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE ");
            sb.Append(this.m_tableName);
            sb.Append(" SET ");
            sb.Append(this.m_spatialDataField);
            sb.Append(" = ");
            sb.Append(this.GetInsertUpdateCode());
            for (int i = 1; i < dt.Columns.Count; ++i)
            {
                if (this.IsOutputColumn(dt, i))
                {
                    continue;
                }

                sb.Append(", ");
                sb.Append(dt.Columns[i].ColumnName);
                sb.Append(" = ");
                sb.Append(this.GetParamInExpr("p", i));
            }
            sb.Append(" WHERE ");
            for (int i = 0; i < primaryKey.Length; ++i)
            {
                sb.Append(primaryKey[i].ColumnName);
                sb.Append(" = ");
                sb.Append(this.GetParamInExpr("key", i));
                if (i < primaryKey.Length - 1)
                {
                    sb.Append(" AND ");
                }
            }
#if DEBUG
            Console.WriteLine("CreateUpdate {0}", sb.ToString());
#endif

            var cmd = db.CreateCommand();
            cmd.CommandText = sb.ToString();
            cmd.Connection = db;

            DbParameterCollection parameters = cmd.Parameters;
            DbParameter param;
            param = cmd.CreateParameter();
            param.DbType = DbType.Binary;
            param.ParameterName = string.Format("{0}{1}", this.GetParamPrefix(), "p0");
            param.SourceColumn = "WKBDATA";
            parameters.Add(param);
            for (int i = 1; i < dt.Columns.Count; ++i)
            {
                if (this.IsOutputColumn(dt, i))
                {
                    continue;
                }

                param = cmd.CreateParameter();
                param.DbType = this.ToDbType(dt.Columns[i].DataType);
                param.ParameterName = this.GetParam("p", i);
                param.SourceColumn = dt.Columns[i].ColumnName;
                parameters.Add(param);
            }
            for (int i = 0; i < primaryKey.Length; ++i)
            {
                param = cmd.CreateParameter();
                param.DbType = this.ToDbType(primaryKey[i].DataType);
                param.ParameterName = this.GetParam("key", i);
                param.SourceColumn = primaryKey[i].ColumnName;
                parameters.Add(param);
            }

#if DEBUG
            Console.WriteLine("u {0}", cmd.CommandText);
#endif
            return cmd;
        }

        internal virtual string GetInsertUpdateCode()
        {
            return string.Empty;
        }

        internal virtual void GetInsertAutoIncrementCode(StringBuilder sb, string tableName, DataColumn autoIncCol)
        {
        }

        internal virtual void GetInsertReturningCode(StringBuilder sb, DataTable dt, DbCommand cmd)
        {
        }

        internal virtual string GetParamPrefix()
        {
            return "@";
        }

        internal virtual string GetParam(string name, int i)
        {
            return string.Format("{0}{1}{2}", this.GetParamPrefix(), name, i);
        }

        internal virtual string GetParamInExpr(string name, int i)
        {
            return this.GetParam(name, i);
        }

        internal virtual string GetSpatialFieldCode()
        {
            return null;
        }

        internal virtual unsafe string GetSpatialFilterCode(SExtent* ext)
        {
            return null;
        }

        // Execute query
        internal virtual DataTable ExecuteQuery(string query)
        {
            return this.ProviderExecuteQuery(this.m_providerFactory, this.m_connString, query);
        }

        internal virtual DbDataReader ExecuteReader(string query)
        {
            return this.ProviderExecuteReader(this.m_providerFactory, this.m_connString, query);
        }

        // Convert
        internal string ConvertToString(double value)
        {
            return Convert.ToString(value, NumberFormatInfo.InvariantInfo);
        }

        internal bool IsOutputColumn(DataTable dt, int i)
        {
            if (dt.Columns[i].AutoIncrement)
                return true;

            if (dt.PrimaryKey == null)
                return false;

            DataColumn[] primaryKey = dt.PrimaryKey;

            if (primaryKey.Length == 0)
                return false;

            for (int j = 0; j < primaryKey.Length; ++j)
            {
                if (primaryKey[j].Ordinal != i)
                    continue;

                return true;
            }

            return false;
        }

        internal void InitTableField(string tableName, string spatialDataField)
        {
            if (!string.IsNullOrEmpty(tableName))
            {
                this.m_tableName = tableName;

                // spatialDataField
                if (!string.IsNullOrEmpty(spatialDataField))
                {
                    this.m_spatialDataField = spatialDataField;
                }
                else
                {
                    throw new System.Exception("Invalid argument - spatialDataField");
                }
            }
            else
            {
                throw new System.Exception("Invalid argument - tableName");
            }
        }

        internal virtual string GetTableName(string originalTableName)
        {
            return this.m_tableName;
        }
        internal DataTable ProviderExecuteQuery(DbProviderFactory factory, string connString, string query)
        {
            DataTable dt = new DataTable();

            var cmd = factory.CreateCommand();
            cmd.CommandText = query;
            this.AddFilterParameter(cmd);

            var db = factory.CreateConnection();
            db.ConnectionString = connString;

            cmd.Connection = db;

            DbDataAdapter da = factory.CreateDataAdapter();
            da.SelectCommand = cmd;
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            try
            {
                da.Fill(dt);
            }
            finally
            {
                if (da != null)
                    da.Dispose();
            }

            return dt;
        }

        internal DbDataReader ProviderExecuteReader(DbProviderFactory factory, string connString, string query)
        {
            var db = factory.CreateConnection();
            db.ConnectionString = connString;

            db.Open();

            DbCommand cmd;
            DbDataReader reader = null;
            try
            {
                cmd = factory.CreateCommand();
                cmd.CommandText = query;
                cmd.Connection = db;
                this.AddFilterParameter(cmd);

                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception exc)
            {
                db.Close();

                throw exc;
            }

            return reader;
        }

        internal DbType ToDbType(Type type)
        {
            switch (type.FullName)
            {
                case "System.String": return DbType.String;
                case "System.UInt64": return DbType.UInt64;
                case "System.Int64": return DbType.Int64;
                case "System.Int32": return DbType.Int32;
                case "System.UInt32": return DbType.UInt32;
                case "System.DateTime": return DbType.DateTime;
                case "System.DateTimeOffset": return DbType.DateTimeOffset;
                case "System.TimeSpan": return DbType.Time;
                case "System.UInt16": return DbType.UInt16;
                case "System.Int16": return DbType.Int16;
                case "System.SByte": return DbType.SByte;
                case "System.Byte": return DbType.Byte;
                case "System.Object": return DbType.Object;
                case "System.Guid": return DbType.Guid;
                case "System.Double": return DbType.Double;
                case "System.Single": return DbType.Single;
                case "System.Byte[]": return DbType.Binary;
                case "System.Char[]": return DbType.String;
                case "System.Decimal": return DbType.Decimal;
                case "System.Boolean": return DbType.Boolean;
            }

            throw new ArgumentException("Unknown conversion for type '" + type.FullName + "'");
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // release managed resource.
            }
            // release unmanaged resource, on both paths.
            this.FreeColumns();
        }
    }
}
