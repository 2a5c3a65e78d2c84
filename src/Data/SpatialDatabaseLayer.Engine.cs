using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Runtime.InteropServices;

namespace MireVo.Data
{
    public abstract partial class SpatialDatabaseLayer
    {
        /// <summary>The view's extent as WKT for the next query's filter parameter, or null.</summary>
        internal string m_filterExtent;

        /// <summary>
        /// Keeps the layer's header columns: the table (through a handle) and the indexes of its X, Y
        /// and spatial columns with the spatial column's type. -1 means the table has no such column.
        /// </summary>
        internal unsafe void SetHeaderColumns(DataTable dt, int xIndex, int yIndex, int spatialIndex, EShapeFieldType type)
        {
            FreeColumns();
            m_pColumns = (DataTableAdapter*)Marshal.AllocHGlobal(sizeof(DataTableAdapter));
            m_pColumns->table.handle = GCHandle.ToIntPtr(GCHandle.Alloc(dt)).ToInt64();
            m_pColumns->xIndex = xIndex;
            m_pColumns->yIndex = yIndex;
            m_pColumns->spatialIndex = spatialIndex;
            m_pColumns->type = type;
        }

        /// <summary>
        /// The rows whose geometry meets the extent. The extent goes to the query as a WKT parameter,
        /// which ProviderExecuteQuery/ProviderExecuteReader add to the command that runs next.
        /// </summary>
        internal unsafe string GetFilterCode(SExtent* ext)
        {
            m_filterExtent = string.Format(CultureInfo.InvariantCulture, "POLYGON(({0} {1},{2} {1},{2} {3},{0} {3},{0} {1}))",
                ext->left, ext->bottom, ext->right, ext->top);
            return string.Format("ST_Intersects({0}, ST_GeomFromText({1}, ST_SRID({0})))", m_spatialDataField, GetParam("ext", 0));
        }

        /// <summary>Adds the filter's parameter, when GetFilterCode gave one, to the command.</summary>
        internal void AddFilterParameter(DbCommand cmd)
        {
            if (m_filterExtent == null)
                return;
            DbParameter param = cmd.CreateParameter();
            param.ParameterName = GetParam("ext", 0);
            param.Value = m_filterExtent;
            cmd.Parameters.Add(param);
            m_filterExtent = null;
        }

        internal unsafe void FreeColumns()
        {
            NativeMethods.DeleteDataTableAdapter(m_pColumns);
            m_pColumns = null;
        }

        /// <summary>
        /// An empty record of the layer's columns, named "newrecord": the spatial data (WKBDATA) in
        /// column 0, then the header columns; a point layer of X/Y columns has no spatial column.
        /// </summary>
        internal virtual unsafe DataTable NewRecord(int* spatialFieldIndex)
        {
            DataTable header = NativeMethods.GetDataTable(&m_pColumns->table);
            DataTable dt = new DataTable("newrecord");
            *spatialFieldIndex = m_pColumns->type == EShapeFieldType.XY ? -1 : 0;
            if (*spatialFieldIndex == 0)
                dt.Columns.Add("WKBDATA", typeof(byte[]));
            foreach (DataColumn column in header.Columns)
                dt.Columns.Add(column.ColumnName, column.DataType);
            dt.Rows.Add(dt.NewRow());
            return dt;
        }
    }
}
