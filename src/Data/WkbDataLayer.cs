using System;
using System.Text;
using System.Data;
using System.Data.Common;

namespace MireVo.Data
{
	/// <summary>
	/// Layer over a column holding raw WKB, which is read as stored without any database
	/// conversion.
	/// </summary>
	public class WkbDataLayer : SpatialDatabaseLayer
	{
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
		///<param name="wkbDataField"><para lang="en">Field which contains WKB data.</para><para lang="ko">WKB 데이타가 들어있는 필드.</para></param>
		public WkbDataLayer(string providerName, string connectionString, string tableName, string wkbDataField)
        {
			if (providerName == null)
				throw new Exception("Invalid argument - providerName");

			m_providerFactory = DbProviderFactories.GetFactory(providerName);
			if (string.IsNullOrEmpty(connectionString))
				throw new Exception("Invalid argument - connectionString");

			m_connString = connectionString;

			InitTableField(tableName, wkbDataField);

			// Same provider detection as the point layer; it decides the parameter syntax and how
			// the identity is read back.
			m_isOleDb = m_providerFactory as System.Data.OleDb.OleDbFactory != null;
			m_isOracle = providerName.ToLower().IndexOf("oracle") >= 0;
			m_isSqlServer = m_providerFactory as System.Data.SqlClient.SqlClientFactory != null;
			m_isMySql = providerName.ToLower().IndexOf("mysql") >= 0;
			m_isPostgreSql = providerName.ToLower().IndexOf("npgsql") >= 0;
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

		internal virtual EShapeFieldType GetDataType()
		{
			return EShapeFieldType.WKB;
		}

		/// <summary>
		/// Reads the columns of the table: the other columns of the SELECT make the header.
		/// </summary>
		internal override void Init()
		{
			if (m_isInited)
				return;

			// The first row gives the shape type.
			DataTable dt = new DataTable();
			using (DbDataReader reader = ExecuteReader(BuildSelectStmt(GetSpatialFieldCode(), null, null)))
			{
				for (int i = 1; i < reader.FieldCount; i++)
				{
					if (string.Compare(reader.GetName(i), m_spatialDataField, true) != 0)
						dt.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
				}
				if (reader.Read() && !reader.IsDBNull(0))
					m_shapeType = Layer.ReadShape(reader.GetValue(0), GetDataType()).ShapeType;
			}

			SetHeaderColumns(dt, -1, -1, -1, GetDataType());
			m_isInited = true;
		}

		/// <summary>
		/// The column is aliased WKBDATA, the same alias the other layers use.
		/// </summary>
		internal override string GetSpatialFieldCode()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(m_spatialDataField);
			sb.Append(" AS WKBDATA");

			return sb.ToString();
		}

		internal override string GetInsertUpdateCode()
		{
			if (m_isOleDb)
				return "?";

			return string.Format("{0}{1}", GetParamPrefix(), "p0");
		}

		#region Implemented SpatialDatabaseLayer Methods
		/// <summary>
		/// For providers other than SQL Server, MySQL and PostgreSQL, nothing is appended and the
		/// new key is not returned.
		/// </summary>
		internal override void GetInsertAutoIncrementCode(StringBuilder sb, string tableName, DataColumn autoIncCol)
		{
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
				sb.AppendFormat("; SELECT lastval() AS {0};", autoIncCol.ColumnName);
			}
		}

		internal override string GetParamPrefix()
		{
			if (m_isOracle)
				return ":";
			
			return "@";
		}

		/// <summary>
		/// With OleDb every marker is "?", so the name and index are not used.
		/// </summary>
		internal override string GetParamInExpr(string name, int i)
		{
			if (m_isOleDb)
				return "?";

			return GetParam(name, i);
		}
		#endregion
	}
}
