/*
 * Builds PostgreSQL/PostGIS SQL (GeometryType, ST_SRID, ST_AsBinary, lastval) for a table with one
 * spatial column, reached through an ADO.NET provider factory. The constructor checks its
 * arguments and sets the spatial data type to Geometry. The DataType property can change that type
 * before Init. That type decides whether Init reads the SRID from the data or uses 4326. Init
 * samples one row for the SRID and shape type. It then drops the probe columns, and the spatial
 * column if the field list selected it, and passes the rest to SetHeaderColumns. Geometry is read
 * back as WKB under the alias WKBDATA.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Common;

namespace MireVo.Data
{
	public class PostgreSqlLayer : SpatialDatabaseLayer
	{
		///<summary>
		///<para lang="en">PostgreSql specified data type.</para>
		///<para lang="ko">PostgreSql 지정 데이터 형식.</para>
		///</summary>
		internal PostgreSqlDataType m_spatialDataType;

		///<summary>
		///<para lang="en">Constructor</para>
		///<para lang="ko">생성자.</para>
		///</summary>
		///<param name="providerName"><para lang="en">Provider name.</para><para lang="ko">공급자 이름.</para></param>
		///<param name="connectionString"><para lang="en">Connection string.</para><para lang="ko">연결 문자열.</para></param>
		///<param name="tableName"><para lang="en">Table name.</para><para lang="ko">테이블 이름.</para></param>
		///<param name="spatialDataField"><para lang="en">Spatial data field name (geometry)</para><para lang="ko">공간 자료 필드 이름 (지리데이터)</para></param>
		public PostgreSqlLayer(string providerName, string connectionString, string tableName, string spatialDataField)
        {
			if (providerName == null)
				throw new Exception("Invalid argument - providerName");

			m_providerFactory = DbProviderFactories.GetFactory(providerName);
			if (string.IsNullOrEmpty(connectionString))
				throw new Exception("Invalid argument - connectionString");

			m_connString = connectionString;
			// Init reads this value, so a change through DataType only affects SRID detection if
			// it happens before Init. Unlike FieldList, DataType has no initialised guard.
			m_spatialDataType = PostgreSqlDataType.Geometry;

			InitTableField(tableName, spatialDataField);
		}

		///<summary>
		///<para lang="en">Columns to override default list.</para>
		///<para lang="ko">기본 목록을 대체할 필드 목록.</para>
		///</summary>
		public string FieldList
		{
			get { return m_optColumns; }
			set
			{
				if (IsInited) 
					return;

				m_optColumns = value;
			}
		}

		///<summary>
		///<para lang="en">PostgreSql data type.</para>
		///<para lang="ko">PostgreSql 데이터 형식.</para>
		///</summary>
		public PostgreSqlDataType DataType
		{
			get { return m_spatialDataType; }
			set { m_spatialDataType = value; }
		}

		internal override void Init()
		{
			if (m_isInited)
				return;

			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT GeometryType(");
			sb.Append(m_spatialDataField);
			sb.Append(") AS _GTYPE,");
			// ST_SRID is queried only for Geometry. For any other data type, the SRID column holds
			// the constant 4326.
			if (m_spatialDataType == PostgreSqlDataType.Geometry)
			{
				sb.Append("ST_SRID(");
				sb.Append(m_spatialDataField);
				sb.Append(") AS _SRID ");
			}
			else
			{
				sb.Append("4326 AS _SRID ");
			}

			// The optional columns follow the two probe columns, so _GTYPE and _SRID stay at
			// indexes 0 and 1.
			if (!string.IsNullOrEmpty(m_optColumns))
			{
				sb.Append(",");
				sb.Append(m_optColumns);
			}
			sb.Append(" FROM ");
			sb.Append(m_tableName);
			// The table name is inserted without quoting, so a name needing quotes must already
			// include them.
			sb.Append(" LIMIT 1");

			string geomType;
			DataTable dt = ExecuteQuery(sb.ToString());
			if (dt.Rows.Count > 0)
			{
				DataRow row = dt.Rows[0];
				// A zero or negative SRID keeps the current coordinate system, while 4326 becomes
				// CoordSystem((CoordSystemCode)4326).
				if (!row.IsNull(1))
				{
					int srid = Convert.ToInt32(dt.Rows[0][1]);
					if (srid > 0)
						m_cs = new CoordSystem((CoordSystemCode)srid);
				}
				if (!row.IsNull(0))
				{
					geomType = Convert.ToString(dt.Rows[0][0]);
					// Lowercasing lets "POINT" match. An unlisted name leaves m_shapeType
					// unchanged, and geometrycollection counts as Polygon.
					geomType = geomType.ToLower();
					if (geomType.CompareTo("point") == 0)
						m_shapeType = ShapeType.Point;
					else if (geomType.CompareTo("linestring") == 0)
						m_shapeType = ShapeType.Line;
					else if (geomType.CompareTo("circularstring") == 0)
						m_shapeType = ShapeType.Line;
					else if (geomType.CompareTo("compoundcurve") == 0)
						m_shapeType = ShapeType.Line;
					else if (geomType.CompareTo("polygon") == 0)
						m_shapeType = ShapeType.Polygon;
					else if (geomType.CompareTo("curvepolygon") == 0)
						m_shapeType = ShapeType.Polygon;
					else if (geomType.CompareTo("geometrycollection") == 0)
						m_shapeType = ShapeType.Polygon;
					else if (geomType.CompareTo("multipoint") == 0)
						m_shapeType = ShapeType.MultiPoint;
					else if (geomType.CompareTo("multilinestring") == 0)
						m_shapeType = ShapeType.Line;
					else if (geomType.CompareTo("multipolygon") == 0)
						m_shapeType = ShapeType.Polygon;
				}
			}

			// With a FieldList such as "*", the spatial column itself comes back. It is removed by
			// name so the header holds only attribute columns.
			int i = dt.Columns.IndexOf(m_spatialDataField);
			if (i >= 0)
				dt.Columns.RemoveAt(i);
			// The first two columns are the probe columns, and index 0 is removed twice because
			// the second one shifts down.
			dt.Columns.RemoveAt(0);
			dt.Columns.RemoveAt(0);

			SetHeaderColumns(dt, -1, -1, -1, EShapeFieldType.WKB);

			m_isInited = true;
		}

		internal override string GetSpatialFieldCode()
		{
			StringBuilder sb = new StringBuilder();
			// ST_AsBinary returns WKB bytes, and the alias WKBDATA names that result column.
			sb.Append("ST_AsBinary(");
			sb.Append(m_spatialDataField);
			sb.Append(") AS WKBDATA");

			return sb.ToString();
		}

		internal override unsafe string GetSpatialFilterCode(SExtent* ext)
		{
			return GetFilterCode(ext);
		}

		#region Implemented SpatialDatabaseLayer Methods
		internal override void GetInsertAutoIncrementCode(StringBuilder sb, string tableName, DataColumn autoIncCol)
		{
			// The leading semicolon adds a second statement. lastval() returns the most recent
			// sequence value in this session under the auto-increment column's name.
			sb.AppendFormat("; SELECT lastval() AS {0};", autoIncCol.ColumnName);
		}
		#endregion
	}
}
