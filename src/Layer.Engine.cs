/*
 * Loads an ESRI shapefile into a layer's feature store. Each kept record's shape is paired with
 * its attribute row, so both lists keep the same length and order. FromShapefile builds the
 * table's columns from the dbf fields through ColumnType, maps the file's shape type onto the
 * library's own and skips deleted records. It then calls SetType, which picks the layer type's
 * symbol, and reads the coordinate system from the .prj beside the file. New layers take their
 * colour from a static counter shared by all layers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using NetTopologySuite.Geometries;
using MireVo.Data;

namespace MireVo
{
    /// <summary>
    /// A layer's features: a shape for each row of its attribute table (m_shapes[i] goes with
    /// m_table.Rows[i]). An image layer (WMS) has no features.
    /// </summary>
    public partial class Layer
    {
        internal List<Shape> m_shapes;
        internal DataTable m_table;
        internal string m_name;
        internal string m_description;
        internal LayerType m_layerType;
        internal Symbol m_symbol;
        internal bool m_useDefaultSymbol;
        internal FeatureRenderer m_renderer;
        /// <summary>
        /// Null when no coordinate system is known for the layer.
        /// </summary>
        internal CoordSystem m_coordSystem;
        internal WmsLayer m_wmsLayer;
        internal SpatialDatabaseLayer m_dbLayer;

        // The colours given to new layers in turn.
        private static readonly Color[] s_colors = { Color.SteelBlue, Color.IndianRed, Color.OliveDrab, Color.Goldenrod, Color.MediumPurple, Color.Teal };
        /// <summary>
        /// Advanced on every SetType call, across all layers.
        /// </summary>
        private static int s_nextColor;

        private void CreateIntObj()
        {
            m_shapes = new List<Shape>();
            m_table = new DataTable();
            m_name = string.Empty;
            m_description = string.Empty;
            m_layerType = LayerType.Point;
            m_symbol = new Symbol();
            m_useDefaultSymbol = true;
            m_renderer = FeatureRenderer.Create();
            m_coordSystem = null;
        }

        public string Name
        {
            get { return m_name; }
        }

        public string Description
        {
            get { return m_description; }
        }

        public LayerType LayerType
        {
            get { return m_layerType; }
        }

        public Symbol Symbol
        {
            get { return m_symbol; }
        }

        public bool UseDefaultSymbol
        {
            get { return m_useDefaultSymbol; }
        }

        public FeatureRenderer Renderer
        {
            get { return m_renderer; }
        }

        internal Envelope GetEnvelope()
        {
            Envelope env = new Envelope();
            foreach (Shape shape in m_shapes)
                env.ExpandToInclude(shape.GetEnvelope());
            return env;
        }

        /// <summary>The layer type that draws shapes of this type.</summary>
        internal static LayerType ToLayerType(ShapeType shapeType)
        {
            switch (shapeType)
            {
                case ShapeType.Line:
                    return LayerType.Line;
                case ShapeType.Polygon:
                case ShapeType.Box:
                    return LayerType.Polygon;
                // Point, MultiPoint and any other type are drawn as points.
                default:
                    return LayerType.Point;
            }
        }

        /// <summary>Gives the layer its type and a default symbol of the next colour.</summary>
        internal void SetType(LayerType layerType)
        {
            m_layerType = layerType;
            // Cycles through the six colours, so the seventh layer to be typed gets SteelBlue
            // again.
            Color color = s_colors[s_nextColor++ % s_colors.Length];
            m_symbol.FillColor = color;
            // Polygons get a black outline around the colour; points and lines use the colour for
            // both. Points get size 7 and the others size 1.
            m_symbol.LineColor = layerType == LayerType.Polygon ? Color.Black : color;
            m_symbol.Size = layerType == LayerType.Point ? 7 : 1;
        }

        /// <summary>
        /// Reads an ESRI shapefile (.shp with its .shx and .dbf): each shape with its attribute row.
        /// The layer is named after the file; a .prj beside it gives its coordinate system.
        /// </summary>
        internal static Layer FromShapefile(string fileName)
        {
            // The extension is replaced, so a path naming the .dbf, or one with no extension,
            // still opens the .shp beside it.
            string shpPath = Path.ChangeExtension(fileName, ".shp");
            if (!File.Exists(shpPath))
                throw new FileNotFoundException("The shapefile does not exist.", shpPath);
            Layer layer = new Layer();
            layer.m_name = Path.GetFileNameWithoutExtension(shpPath);
            ShapeType shapeType = ShapeType.Point;
            using (var reader = NetTopologySuite.IO.Esri.Shapefile.OpenRead(shpPath))
            {
                foreach (var field in reader.Fields)
                    layer.m_table.Columns.Add(field.Name, ColumnType(field));
                // Point types and any type not listed keep the Point default set above.
                switch (reader.ShapeType)
                {
                    case NetTopologySuite.IO.Esri.ShapeType.PolyLine:
                    case NetTopologySuite.IO.Esri.ShapeType.PolyLineM:
                    case NetTopologySuite.IO.Esri.ShapeType.PolyLineZM:
                        shapeType = ShapeType.Line;
                        break;
                    case NetTopologySuite.IO.Esri.ShapeType.Polygon:
                    case NetTopologySuite.IO.Esri.ShapeType.PolygonM:
                    case NetTopologySuite.IO.Esri.ShapeType.PolygonZM:
                        shapeType = ShapeType.Polygon;
                        break;
                    case NetTopologySuite.IO.Esri.ShapeType.MultiPoint:
                    case NetTopologySuite.IO.Esri.ShapeType.MultiPointM:
                    case NetTopologySuite.IO.Esri.ShapeType.MultiPointZM:
                        shapeType = ShapeType.MultiPoint;
                        break;
                }
                while (reader.Read(out bool deleted))
                {
                    // Deleted records are skipped for both the row and the shape, which keeps the
                    // two lists aligned.
                    if (deleted)
                        continue;
                    // A record without geometry still gets an empty shape of the layer's type, so
                    // row i keeps shape i.
                    Shape shape = reader.Geometry == null || reader.Geometry.IsEmpty ? new Shape(shapeType) : Shape.FromGeometry(reader.Geometry);
                    object[] values = new object[reader.Fields.Count];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = reader.Fields[i].Value == null ? DBNull.Value : Convert.ChangeType(reader.Fields[i].Value, layer.m_table.Columns[i].DataType);
                    layer.m_table.Rows.Add(values);
                    layer.m_shapes.Add(shape);
                }
            }
            // SetType also takes the next colour, so each loaded layer advances the shared counter
            // once.
            layer.SetType(ToLayerType(shapeType));
            layer.m_coordSystem = CoordSystem.FromPrjFile(Path.ChangeExtension(shpPath, ".prj"));
            return layer;
        }

        private static Type ColumnType(NetTopologySuite.IO.Esri.Dbf.Fields.DbfField field)
        {
            switch (field.FieldType)
            {
                case NetTopologySuite.IO.Esri.Dbf.DbfType.Date:
                    return typeof(DateTime);
                case NetTopologySuite.IO.Esri.Dbf.DbfType.Logical:
                    return typeof(bool);
                case NetTopologySuite.IO.Esri.Dbf.DbfType.Numeric:
                    // Numeric fields become int or long when the reader gave them as 32- or 64-bit
                    // integer fields, and double otherwise.
                    if (field is NetTopologySuite.IO.Esri.Dbf.Fields.DbfNumericInt32Field)
                        return typeof(int);
                    return field is NetTopologySuite.IO.Esri.Dbf.Fields.DbfNumericInt64Field ? typeof(long) : typeof(double);
                case NetTopologySuite.IO.Esri.Dbf.DbfType.Float:
                    return typeof(double);
                // Character fields and any other field type are read as text.
                default:
                    return typeof(string);
            }
        }

    }
}
