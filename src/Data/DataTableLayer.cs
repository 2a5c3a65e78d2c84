using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MireVo.Data
{
    /// <summary>
    /// Layer over an in-memory DataTable. No SQL is involved, and edits go straight into
    /// m_dataTable.
    /// </summary>
    public class DataTableLayer : SpatialDatabaseLayer
    {
		///<summary>
		///<para lang="en">Source data table.</para>
		///<para lang="ko">원본 데이터 테이블.</para>
		///</summary>
		internal DataTable m_dataTable;

		///<summary>
		///<para lang="en">Format for spatial data stored within.</para>
		///<para lang="ko">내부에 저장되는 공간 데이터의 형식.</para>
		///</summary>
		internal SpatialDataFormat m_spatialDataFormat;

		/// <summary>
		/// This layer has no schema to probe, so Init does nothing.
		/// </summary>
		internal override void Init()
		{
			// must not be initializable.
		}

        /// <summary>
        /// Geometry is taken to be column 0. The extent is ignored and the whole table is returned.
        /// </summary>
        internal override unsafe DataTable Select(SExtent* ext, string whereExpr, int* spatialFieldIndex)
        {
            *spatialFieldIndex = 0;

            // 이 레이어 형식은 SQL쿼리가 전달될 수 없슴.
            if (!string.IsNullOrEmpty(whereExpr))
                throw new Exception("Searh by expression is not supported by DataTableLayer.");

            return m_dataTable;
        }

        /// <summary>
        /// The row is marked deleted, and Update then purges deleted rows at once.
        /// </summary>
        internal override void Delete(DataTable dt, int record)
        {
            dt.Rows[record].Delete();
            this.Update(dt);
        }

        internal override bool Update(DataTable dt)
        {
	        // delete pending records
			int r;
	        // The loop walks backwards so removing a row does not shift rows not yet visited.
	        for (r = m_dataTable.Rows.Count-1; r >= 0; r--) 
	        {
		        if (this.m_dataTable.Rows[r].RowState == DataRowState.Deleted)
		        {
			        this.m_dataTable.Rows.RemoveAt(r);
		        }
	        }

			// if a new record pending
	        if (string.Compare(dt.TableName, "newrecord") == 0)
	        {
				// A "newrecord" table is imported only when it holds exactly one row.
				if (dt.Rows.Count == 1)
					this.m_dataTable.ImportRow(dt.Rows[0]);
	        }

			return true;
        }

		/// <summary>
		/// Clone copies only the schema. AllowDBNull is relaxed so the blank row can be added
		/// before any value is filled in.
		/// </summary>
		internal override unsafe DataTable NewRecord(int* spatialFieldIndex)
		{
			*spatialFieldIndex = 0;

			DataTable dt = m_dataTable.Clone();
			for (int i = 0; i < dt.Columns.Count; i++) 
			{
				dt.Columns[i].AllowDBNull = true;
			}

			DataRow dr = dt.NewRow();
			dt.Rows.Add(dr);
			// This name is what Update checks to recognise a pending new record.
			dt.TableName = "newrecord";

			return dt;
		}

		/// <summary>
		/// Only WKB is reported as WKB; every other format is treated as SHAPE.
		/// </summary>
		internal virtual EShapeFieldType GetDataType()
		{
			if ( m_spatialDataFormat == SpatialDataFormat.WKB )
				return EShapeFieldType.WKB;

			return EShapeFieldType.SHAPE;
		}
	}
	#region depricated
	public class PointDataTableLayer
	{
		///<summary>
		///<para lang="en">Source data table.</para>
		///<para lang="ko">원본 데이터 테이블.</para>
		///</summary>
		internal DataTable m_dataTable;
		
		////<summary>
		////<para lang="en">Field which contains X positional ordinate for each point.</para>
		////<para lang="ko">각 점에 대한 X 좌표 필드.</para>
		////</summary>
		internal string m_xField;
		
		////<summary>
		////<para lang="en">Field which contains Y positional ordinate for each point.</para>
		////<para lang="ko">각 점에 대한 Y 좌표 필드.</para>
		////</summary>
		internal string m_yField;

		public PointDataTableLayer(DataTable dataTable, string xField, string yField)
		{
			m_dataTable = dataTable;
			m_xField = xField;
			m_yField = yField;
		}
	}
	#endregion
}
