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
        /// <summary>The extent (in the layer's coordinate system) whose rows a database layer holds.</summary>
        private Envelope m_readEnvelope;

        /// <summary>
        /// A layer over a database layer's table, named after the table: its shape type and
        /// coordinate system from the table, and the rows in the map's view (all of them while
        /// the map has no extent set).
        /// </summary>
        internal static Layer FromDatabase(SpatialDatabaseLayer dbLayer, Map map)
        {
            dbLayer.Init();
            Layer layer = new Layer();
            layer.m_dbLayer = dbLayer;
            layer.m_name = dbLayer.m_tableName;
            layer.m_coordSystem = dbLayer.CoordinateSystem;
            layer.SetType(ToLayerType(dbLayer.ShapeType));
            // A map that shows its layers in full reads all rows first.
            if (map.ExtentSet)
                layer.PrepareDraw(map);
            else
                layer.ReadRows(null);
            return layer;
        }

        /// <summary>Called before the layer is drawn in the map's view, so a database layer can read the view's rows.</summary>
        internal void PrepareDraw(Map map)
        {
            if (m_dbLayer == null)
                return;
            Rectangle extent = map.Extent;
            if (map.CoordinateSystem != null && m_coordSystem != null)
                extent = m_coordSystem.TransformRectangle(map.CoordinateSystem, extent);
            Envelope env = new Envelope(extent.MinX, extent.MaxX, extent.MinY, extent.MaxY);
            if (m_readEnvelope == null || !env.Equals(m_readEnvelope))
                ReadRows(env);
        }

        /// <summary>
        /// Reads the rows whose shapes meet the envelope (null: all rows): each shape from the
        /// spatial column by its type (WKB, shapefile record or the X/Y columns) and the header's
        /// other columns as the layer's fields.
        /// </summary>
        private unsafe void ReadRows(Envelope env)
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
            DataTable header = Module1.GetDataTable(&columns->table);
            if (columns->spatialIndex >= 0)
                spatialIndex = columns->spatialIndex;
            List<string> names = new List<string>();
            DataTable table = new DataTable(m_name);
            foreach (DataColumn column in header.Columns)
            {
                if (column.Ordinal == columns->spatialIndex)
                    continue;
                names.Add(column.ColumnName);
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
                table.Rows.Add(names.ConvertAll(name => row[name]).ToArray());
            }
            m_shapes = shapes;
            m_table = table;
            m_readEnvelope = env;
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
