/*
 * Reads a SQL Server spatial table through the base layer's query and update machinery, with the
 * provider fixed to SqlClient. Init runs one probe query and takes the SRID, geometry type name
 * and server version from its first row. It then drops those three columns and registers the rest
 * as header columns. Geometry is read back as WKB under the alias WKBDATA, the name the base
 * insert and update commands bind their geometry parameter to. Inserts with an auto-increment
 * column get a trailing SELECT on SCOPE_IDENTITY().
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;

namespace MireVo.Data
{
    /// <summary>
    /// The layer class used for MS SQLServer database layer.
    /// Instance of this class must be disposed explicitly by the creator of the instance.
    /// </summary>
    public class SqlServerLayer : SpatialDatabaseLayer
    {
        /// <summary>
        /// Set to Geometry by the constructor and replaceable at any time through DataType, unlike
        /// FieldList, which locks after Init.
        /// </summary>
        internal SqlServerDataType m_spatialDataType;
        /// <summary>
        /// Set by Init to true only when the product version starts with "10". It stays false when
        /// the table has no rows or the version is blank.
        /// </summary>
        internal bool m_isSql2008;

        /// <summary>
        /// Constructor for SQL Server provider class.
        /// [Examples]
        /// SqlServerLayer layer = new SqlServerLayer("data source=(local);integrated security=True;initial catalog=TESTDB",
        ///                                           "TESTTABLE",
        ///                                           "SPATIAL_COL");
        /// </summary>
        public SqlServerLayer(string connectionString, string tableName, string spatialDataField)
        {
            // A null or empty connection string throws before anything is stored. Empty table or
            // spatial field names throw later, inside InitTableField.
            if (!string.IsNullOrEmpty(connectionString))
            {
                this.m_connString = connectionString;
                // The base class creates every connection, command and adapter from this factory.
                this.m_providerFactory = DbProviderFactories.GetFactory("System.Data.SqlClient");
                this.InitTableField(tableName, spatialDataField);
                this.m_spatialDataType = SqlServerDataType.Geometry;
                this.m_isSql2008 = false;
            }
            else
            {
                throw new System.Exception("Invalid argument - connectionString");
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
                // Writes after Init are ignored, because Init has already used the column list to
                // build the header columns.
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

        /// <summary>
        /// Spatial data type in the table. (for example : geometry, geography)
        /// </summary>
        public SqlServerDataType DataType
        {
            set
            {
                this.m_spatialDataType = value;
            }
            get
            {
                return this.m_spatialDataType;
            }
        }

        internal override void Init()
        {
            // Init queries the database, so later calls return at once instead of re-querying and
            // re-registering header columns.
            if (this.m_isInited)
            {
                return; // already initialized
            }

            string shapeType;
            StringBuilder sb = new StringBuilder();
            // Result layout is column 0 the geometry type name, column 1 the SRID, column 2 the
            // server version, then any FieldList columns. The three RemoveAt calls below depend on
            // this order.
            sb.Append("SELECT TOP 1 ");
            sb.Append(this.m_spatialDataField);
            sb.Append(".STGeometryType() AS _geotype, ");
            sb.Append(this.m_spatialDataField);
            sb.Append(".STSrid AS _srid, ");
            sb.Append("SERVERPROPERTY('productversion') AS _version");
            if (!string.IsNullOrEmpty(this.m_optColumns))
            {
                sb.Append(",");
                sb.Append(this.m_optColumns);
            }
            sb.Append(" FROM ");
            sb.Append(this.m_tableName);
            // With no rows, the coordinate system, shape type and version flag keep their prior
            // values, and only the header columns are set.
            DataTable  dt = this.ExecuteQuery(sb.ToString());
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                if (!row.IsNull(1))
                {
                    int iSrid = Convert.ToInt32(dt.Rows[0][1]);
                    // An SRID of 0 or less keeps the current coordinate system, WGS1984 by
                    // default. For example, 4326 becomes CoordSystemCode 4326.
                    if (iSrid > 0)
                    {
                        m_cs = new CoordSystem((CoordSystemCode)iSrid);
                    }
                }
                if (!row.IsNull(0)) // if geometry is not null
                {
                    // Geometry Type
                    shapeType = Convert.ToString(dt.Rows[0][0]);
                    // Lower-casing makes the comparisons below ignore case, so "LineString"
                    // matches "linestring".
                    shapeType = shapeType.ToLower();
                    // Curves and multi-lines map to Line, and curve polygons and geometry
                    // collections to Polygon. An unlisted name leaves m_shapeType at its prior
                    // value.
                    if (shapeType.CompareTo("point") == 0)
                    {
                        m_shapeType = ShapeType.Point;
                    }
                    else if (shapeType.CompareTo("linestring") == 0)
                    {
                        m_shapeType = ShapeType.Line;
                    }
                    else if (shapeType.CompareTo("circularstring") == 0) // SQL2012
                    {
                        m_shapeType = ShapeType.Line;
                    }
                    else if (shapeType.CompareTo("compoundcurve") == 0) // SQL2012
                    {
                        m_shapeType = ShapeType.Line;
                    }
                    else if (shapeType.CompareTo("polygon") == 0)
                    {
                        m_shapeType = ShapeType.Polygon;
                    }
                    else if (shapeType.CompareTo("curvepolygon") == 0) // SQL2012
                    {
                        m_shapeType = ShapeType.Polygon;
                    }
                    else if (shapeType.CompareTo("geometrycollection") == 0) // SQL2012
                    {
                        m_shapeType = ShapeType.Polygon;
                    }
                    else if (shapeType.CompareTo("multipoint") == 0)
                    {
                        m_shapeType = ShapeType.MultiPoint;
                    }
                    else if (shapeType.CompareTo("multilinestring") == 0)
                    {
                        m_shapeType = ShapeType.Line;
                    }
                    else if (shapeType.CompareTo("multipolygon") == 0)
                    {
                        m_shapeType = ShapeType.Polygon;
                    }
                }

                // Major Version
                if (!row.IsNull(2))
                {
                    string productVersion = Convert.ToString(dt.Rows[0][2]);
                    if (!string.IsNullOrEmpty(productVersion.Trim()))
                    {
                        // For example, "10.50.1600.1" sets true and "11.0.2100.60" sets false.
                        this.m_isSql2008 = productVersion.StartsWith("10");
                    }
                }
            }

            // delete type, srid and version columns
            dt.Columns.RemoveAt(0);
            // Each RemoveAt(0) shifts the remaining columns left. The three calls therefore remove
            // the original columns 0, 1 and 2 and leave only the FieldList columns.
            dt.Columns.RemoveAt(0);
            dt.Columns.RemoveAt(0);

            // The remaining schema, tagged as having a binary shape field, becomes the layer's
            // header columns.
            this.SetHeaderColumns(dt, EShapeFieldType.Binary);
            this.m_isInited = true;
        }

        ////
        //// Override methods
        ////
        internal override string GetSpatialFieldCode()
        {
            // For field SPATIAL_COL this yields "SPATIAL_COL.STAsBinary() AS WKBDATA".
            // BuildSelectStmt puts it first, so the WKB lands in column 0, which Select makes
            // writable.
            StringBuilder sb = new StringBuilder();
            sb.Append(this.m_spatialDataField);
            sb.Append(".STAsBinary() AS WKBDATA");

            return sb.ToString();
        }

        /// <summary>
        /// CreateInsert calls this only for the first auto-increment column. It produces, for
        /// example, "SELECT ID FROM T WHERE ID = SCOPE_IDENTITY()", so the insert batch returns the
        /// key generated in the same scope.
        /// </summary>
        internal override void GetInsertAutoIncrementCode(System.Text.StringBuilder sb, string tableName, System.Data.DataColumn autoIncCol)
        {
            // The line break separates this SELECT from the INSERT within one command batch.
            sb.Append("\r\n");
            sb.Append("SELECT ");
            sb.Append(autoIncCol.ColumnName);
            sb.Append(" FROM ");
            sb.Append(tableName);
            sb.Append(" WHERE ");
            sb.Append(autoIncCol.ColumnName);
            sb.Append(" = SCOPE_IDENTITY()");
        }
    }
}
