using System;
using System.Collections.Generic;
using System.Data;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using MireVo.Data;

namespace MireVo
{
    public partial class Layer
    {
        /// <summary>The extent (in the layer's coordinate system) whose rows a database layer draws.</summary>
        private Envelope m_readEnvelope;
        /// <summary>The shapes of the rows in that extent, which the map draws.</summary>
        private List<Shape> m_viewShapes;

        /// <summary>
        /// A layer over a database layer's table, named after the table: its shape type and
        /// coordinate system from the table, and all its rows, which give the layer's extent and
        /// which the searches search. Drawing reads the view's rows (PrepareDraw).
        /// </summary>
        internal static Layer FromDatabase(SpatialDatabaseLayer dbLayer)
        {
            dbLayer.Init();
            Layer layer = new Layer();
            layer.m_dbLayer = dbLayer;
            layer.m_name = dbLayer.m_tableName;
            layer.m_coordSystem = dbLayer.CoordinateSystem;
            layer.SetType(ToLayerType(dbLayer.ShapeType));
            layer.m_table = new DataTable(layer.m_name);
            layer.m_shapes = layer.ReadRows(null, layer.m_table);
            return layer;
        }

        /// <summary>
        /// The shapes to draw in the map's view: a database layer's rows in the view, read again
        /// when the view has moved; another layer's all.
        /// </summary>
        internal List<Shape> PrepareDraw(Map map)
        {
            if (m_dbLayer == null)
                return m_shapes;
            Rectangle extent = map.Extent;
            if (map.CoordinateSystem != null && m_coordSystem != null)
                extent = m_coordSystem.TransformRectangle(map.CoordinateSystem, extent);
            Envelope env = new Envelope(extent.MinX, extent.MaxX, extent.MinY, extent.MaxY);
            if (m_readEnvelope == null || !env.Equals(m_readEnvelope))
            {
                m_viewShapes = ReadRows(env, null);
                m_readEnvelope = env;
            }
            return m_viewShapes;
        }

        /// <summary>
        /// Reads the rows whose shapes meet the envelope (null: all rows): each shape from the
        /// spatial column by its type (WKB, shapefile record or the X/Y columns), and, when a table
        /// is given, the header's other columns into it as the layer's fields.
        /// </summary>
        private unsafe List<Shape> ReadRows(Envelope env, DataTable table)
        {
            SExtent ext = new SExtent();
            if (env != null)
            {
                ext.left = env.MinX;
                ext.top = env.MaxY;
                ext.right = env.MaxX;
                ext.bottom = env.MinY;
            }
            int spatialIndex;
            DataTable dt = m_dbLayer.Select(env == null ? null : &ext, null, &spatialIndex);
            DataTableAdapter* columns = m_dbLayer.m_pColumns;
            DataTable header = NativeMethods.GetDataTable(&columns->table);
            if (columns->spatialIndex >= 0)
                spatialIndex = columns->spatialIndex;
            List<string> names = new List<string>();
            foreach (DataColumn column in header.Columns)
            {
                if (column.Ordinal == columns->spatialIndex)
                    continue;
                names.Add(column.ColumnName);
                if (table != null)
                    table.Columns.Add(column.ColumnName, dt.Columns[column.ColumnName].DataType);
            }
            List<Shape> shapes = new List<Shape>();
            foreach (DataRow row in dt.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;
                Shape shape = new Shape(m_dbLayer.ShapeType);
                if (columns->type == EShapeFieldType.XY)
                {
                    Points points = new Points(ShapeType.Point);
                    points.Add(Convert.ToDouble(row[header.Columns[columns->xIndex].ColumnName]), Convert.ToDouble(row[header.Columns[columns->yIndex].ColumnName]));
                    shape.Add(points);
                }
                else if (!row.IsNull(spatialIndex))
                {
                    shape = ReadShape(row[spatialIndex], columns->type);
                }
                shapes.Add(shape);
                if (table != null)
                    table.Rows.Add(names.ConvertAll(name => row[name]).ToArray());
            }
            return shapes;
        }

        /// <summary>A shape from a spatial column's bytes: a shapefile record (SHAPE) or WKB.</summary>
        internal static Shape ReadShape(object value, EShapeFieldType type)
        {
            if (type != EShapeFieldType.SHAPE)
                return Shape.FromGeometry(new WKBReader().Read((byte[])value));
            Shape shape = new Shape();
            shape.ShapeData = (byte[])value;
            return shape;
        }
    }
}
