using System;
using System.Text;
using System.Data;
using System.Data.Common;

namespace MireVo.Data
{
    /// <summary>
    /// The layer class used for Oracle database layer.
    /// Instance of this class must be disposed explicitly by the creator of the instance.
    /// </summary>
    public class OracleLayer : SpatialDatabaseLayer
    {
        /// <summary>
        /// Constructor for Oracle Spatial provider class.
        /// [Examples]
        /// OracleLayer layer = new OracleLayer("Oracle.DataAccess.Client",
        ///                                     "User Id=SA;Password=sa;Connect Timeout=60;Persist Security Info=True;Data Source=ORA1020",
        ///                                     "US_INTERSTATE",
        ///                                     "GEOM");
        /// </summary>
        /// <param name="providerName">The provider name.</param>
        /// <param name="connectionString">
        /// A string or variable of a string data type that 
        /// contains connection information for a particular 
        /// provider. The syntax varies from provider to provider; 
        /// consult the documentation for your provider for 
        /// information about the correct format. Characters are 
        /// 7-bit US ASCII.
        /// </param>
        /// <param name="tableName"></param>
        /// <param name="spatialDataField"></param>
        public OracleLayer(string providerName, string connectionString, string tableName, string spatialDataField)
        {
            if (providerName != null)
            {
                this.m_providerFactory = DbProviderFactories.GetFactory(providerName);

                // connString
                if (!string.IsNullOrEmpty(connectionString))
                {
                    this.m_connString = connectionString;
                    this.InitTableField(tableName, spatialDataField);
                }
                else
                {
                    throw new System.Exception("Invalid argument - connectionString");
                }
            }
            else
            {
                throw new System.Exception("Invalid argument - providerName");
            }
        }

        /// <summary>
        /// Comma separated list of fields in table or view.  Also specify this property to specify user key fields.
        /// [Examples]
        /// layer.FieldList = "GID,FID";
        /// </summary>
        public string FieldList
        {
            set
            {
                if (!this.IsInited)
                {
                    this.m_optColumns = value;
                }
            }
            get
            {
                return this.m_optColumns;
            }
        }

        ////
        //// Override methods
        ////
        internal override void Init()
        {
            if (this.m_isInited)
            {
                return; // already initialized
            }

            // geometry, srid query stmt
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT t.");
            sb.Append(this.m_spatialDataField);
            sb.Append(".SDO_GTYPE,t.");
            sb.Append(this.m_spatialDataField);
            sb.Append(".SDO_SRID");
            if (!string.IsNullOrEmpty(this.m_optColumns))
            {
                sb.Append(",");
                sb.Append(this.m_optColumns);
            }
            sb.Append(" FROM ");
            sb.Append(this.GetTableName(this.m_tableName));
            sb.Append(" WHERE ROWNUM <= 1");

            // get geometry type, srid in a geometry column
            string shapeType;
            DataTable dt = this.ExecuteQuery(sb.ToString());
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];

                // First Check Srid
                if (!row.IsNull(1))
                {
                    int iSrid = Convert.ToInt32(dt.Rows[0][1]);
                    if (iSrid > 0)
                    {
                        m_cs = new CoordSystem((CoordSystemCode)iSrid);
                    }
                }

                if (!row.IsNull(0)) // if geometry is not null
                {
#if DEBUG
                    Console.WriteLine("Oracle.cs Init() row[0] : {0}", row[0]);
#endif
                    // check shape type
                    shapeType = Convert.ToString(dt.Rows[0][0]);
                    if (shapeType.EndsWith("1"))
                    {
                        m_shapeType = ShapeType.Point;
                    }
                    else if (shapeType.EndsWith("5"))
                    {
                        m_shapeType = ShapeType.MultiPoint;
                    }
                    else if (shapeType.EndsWith("2"))
                    {
                        m_shapeType = ShapeType.Line;
                    }
                    else if (shapeType.EndsWith("6"))
                    {
                        m_shapeType = ShapeType.Line;
                    }
                    else if (shapeType.EndsWith("3"))
                    {
                        m_shapeType = ShapeType.Polygon;
                    }
                    else if (shapeType.EndsWith("7"))
                    {
                        m_shapeType = ShapeType.Polygon;
                    }
                    else if (shapeType.EndsWith("4"))
                    {
                        m_shapeType = ShapeType.Polygon;
                    }
                    else if (shapeType.EndsWith("8"))
                    {
                        m_shapeType = ShapeType.Polygon;
                    }
                    else if (shapeType.EndsWith("9"))
                    {
                        m_shapeType = ShapeType.Polygon;
                    }
                }
            }
            
            // delete all spatial columns
            dt.Columns.RemoveAt(0);
            dt.Columns.RemoveAt(0);

            this.SetHeaderColumns(dt, EShapeFieldType.Binary);
            this.m_isInited = true;
        }

        internal override string GetTableName(string originalTableName)
        {
            return originalTableName + " t";
        }

        internal override string GetSpatialFieldCode()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("t.");
            sb.Append(m_spatialDataField);
            sb.Append(".Get_WKB() AS WKBDATA");

            return sb.ToString();
        }

        internal override void GetInsertReturningCode(StringBuilder sb, DataTable dt, DbCommand cmd)
        {
            if (dt.PrimaryKey != null)
            {
                DataColumn[] primaryKey = dt.PrimaryKey;
                if (primaryKey.Length != 0)
                {
                    sb.Append(" RETURNING ");

                    string strList = string.Empty;
                    string strParamList = string.Empty;
                    for (int i = 1; i < dt.Columns.Count; ++i)
                    {
                        DataColumn colDt = dt.Columns[i];
                        if (colDt.AutoIncrement)
                        {
                            // skip
                            continue;
                        }

                        for (int j = 0; j < primaryKey.Length; ++j)
                        {
                            if (string.Compare(colDt.ColumnName, primaryKey[j].ColumnName, true) != 0)
                            {
                                continue;
                            }

                            // insert
                            if (strList.Length > 0)
                            {
                                strList += ",";
                                strParamList += ",";
                            }
                            strList += colDt.ColumnName;
                            strParamList += string.Format("{0}key{1}", this.GetParamPrefix(), i);
                            
                            // Oracle을 사용하기 위해 아래 과정 처리함
                            var paramkey = cmd.CreateParameter();
                            paramkey.DbType = this.ToDbType(colDt.DataType);
                            paramkey.ParameterName = string.Format("{0}:key{1}", this.GetParamPrefix(), i);
                            paramkey.SourceColumn = colDt.ColumnName;
                            paramkey.Direction = ParameterDirection.Output;
                            cmd.Parameters.Add(paramkey);
                        }
                    }
                    sb.Append(strList);
                    sb.Append(" INTO ");
                    sb.Append(strParamList);
                }
            }
        }

        internal override string GetParamPrefix()
        {
            return ":";
        }
    }
}
