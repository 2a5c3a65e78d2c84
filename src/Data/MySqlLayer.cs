/*
 * Builds MySQL-dialect SQL (backtick-quoted table name, LIMIT, GeometryType, SRID, AsBinary,
 * LAST_INSERT_ID) for a table with one geometry column, reached through a generic ADO.NET provider
 * factory. The constructor checks its arguments and resolves the factory, then Init samples one
 * row to learn the layer's coordinate system and shape type. Init then strips its two probe
 * columns and passes the remaining columns to SetHeaderColumns as the attribute header. Geometry
 * is read back as WKB under the alias WKBDATA, and a new row's key is fetched with a second
 * statement appended to the INSERT.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Common;

namespace MireVo.Data
{
	public class MySqlLayer : SpatialDatabaseLayer
	{
		///<summary>
		///<para lang="en">Constructor.</para>
		///<para lang="ko">생성자.</para>
		///</summary>
		///<param name="providerName"><para lang="en">Provider name.</para><para lang="ko">공급자 이름.</para></param>
		///<param name="connectionString"><para lang="en">Connection string.</para><para lang="ko">연결 문자열.</para></param>
		///<param name="tableName"><para lang="en">Table name.</para><para lang="ko">테이블 이름.</para></param>
		///<param name="spatialDataField"><para lang="en">Spatial data field name (geometry)</para><para lang="ko">공간 자료 필드 이름.</para></param>
		public MySqlLayer(string providerName, string connectionString, string tableName, string spatialDataField)
        {
			// Only null is rejected here; an empty provider name still reaches GetFactory.
			if (providerName == null)
				throw new Exception("Invalid argument - providerName");

			// The factory is resolved before the connection string is checked, so an unknown
			// provider name fails first even when the connection string is also empty.
			m_providerFactory = DbProviderFactories.GetFactory(providerName);
			if(string.IsNullOrEmpty(connectionString))
				throw new Exception("Invalid argument - connectionString");

			m_connString = connectionString;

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
				// Once the layer is initialised, a new field list is silently ignored, because
				// Init has already built the header from the old one.
				if (IsInited)
					return;

				m_optColumns = value;
			}
		}

		internal override void Init()
		{
			// Init is idempotent, so repeated calls do not query the table again.
			if (m_isInited)
				return;

			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT GeometryType(");
			sb.Append(m_spatialDataField);
			sb.Append(") AS _GTYPE,SRID(");
			sb.Append(m_spatialDataField);
			sb.Append(") AS _SRID ");
			// The optional columns always come after the two probe columns, so _GTYPE is always at
			// index 0 and _SRID at index 1.
			if (!string.IsNullOrEmpty(m_optColumns))
			{
				sb.Append(",");
				sb.Append(m_optColumns);
			}
			sb.Append(" FROM `");
			sb.Append(m_tableName);
			// Only one row is read, so the first row's geometry alone decides the shape type for
			// the whole table. An empty table leaves the shape type and coordinate system
			// unchanged.
			sb.Append("` LIMIT 1");

			string geomType;
			DataTable dt = ExecuteQuery(sb.ToString());
			if (dt.Rows.Count > 0)
			{
				DataRow row = dt.Rows[0];
				if (!row.IsNull(1))
				{
					int srid = Convert.ToInt32(dt.Rows[0][1]);
					// A zero or negative SRID keeps the current coordinate system. A value such as
					// 4326 is cast directly to CoordSystemCode.
					if (srid > 0)
						m_cs = new CoordSystem((CoordSystemCode)srid);
				}
				if (!row.IsNull(0))
				{
					geomType = Convert.ToString(dt.Rows[0][0]);
					// Lowercasing makes "POINT" match "point". A name not in the list leaves
					// m_shapeType as it was, and geometrycollection is treated as Polygon.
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

			// Index 0 is removed twice because, after the first removal, _SRID shifts into index
			// 0. What remains are only the FieldList columns, or none at all.
			dt.Columns.RemoveAt(0);
			dt.Columns.RemoveAt(0);

			SetHeaderColumns(dt, -1, -1, -1, EShapeFieldType.WKB);

			m_isInited = true;
		}

		internal override string GetSpatialFieldCode()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("AsBinary(");
			sb.Append(m_spatialDataField);
			sb.Append(") AS WKBDATA");

			return sb.ToString();
		}

		internal override unsafe string GetSpatialFilterCode(SExtent* ext)
		{
			return this.GetFilterCode(ext);
		}

		#region Implemented SpatialDatabaseLayer Methods
		internal override void GetInsertAutoIncrementCode(StringBuilder sb, string tableName, DataColumn autoIncCol)
		{
			// The leading semicolon makes this a second statement after the INSERT. It returns the
			// generated key under the auto-increment column's own name.
			sb.Append(";");
			sb.Append("SELECT LAST_INSERT_ID() AS ");
			sb.Append(autoIncCol.ColumnName);
			sb.Append(";");
		}
		#endregion
		}
}
