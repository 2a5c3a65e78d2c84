/*
 * Integration tests for the spatial database layers and the in-memory DataTable layers. Each test
 * builds a layer, adds it to a map and checks its type, row names, fields, shapes and coordinate
 * system. Drawing is checked by painting the layer magenta and reading single pixels of a 200 by
 * 200 bitmap. The database tests need the PostgreSQL and MySQL servers reachable through the two
 * connection strings; the DataTable test needs no server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using MireVo.Data;
using Xunit;

namespace MireVo.Tests
{
    /// <summary>The database layers against the servers of tests/servers/db.sh, and the DataTable layers.</summary>
    public class DatabaseTests
    {
        /// <summary>
        /// Connection strings for the local test servers; the SQL Server and Oracle tests reuse the
        /// PostgreSQL one.
        /// </summary>
        private const string Pg = "Host=127.0.0.1;Database=mirevo;Username=mirevo;Password=mirevo";
        private const string My = "Server=127.0.0.1;Database=mirevo;User ID=mirevo;Password=mirevo";

        /// <summary>The layer on a new map of DrawingTests.NewMap, showing (-5, -5)-(45, 45).</summary>
        private static Layer Add(SpatialDatabaseLayer db, out Windows.Map map)
        {
            // Each call makes a fresh map, so layers from earlier calls do not overlap the pixel
            // checks.
            map = DrawingTests.NewMap();
            return map.AddLayer(db);
        }

        /// <summary>Whether the layer, drawn in magenta, colours the pixel of map point (x, y).</summary>
        private static bool Drawn(Windows.Map map, Layer layer, double x, double y)
        {
            layer.Symbol.FillColor = layer.Symbol.LineColor = Color.Magenta;
            // The view spans 50 units over 200 pixels, 4 per unit, with y flipped. Map point (5,5)
            // maps to pixel (40,160), and (15,30) to (80,60).
            return map.GetBitmap(200, 200).GetPixel((int)(4 * x + 20), (int)(180 - 4 * y)).ToArgb() == Color.Magenta.ToArgb();
        }

        private static string[] Names(Layer layer)
        {
            // Reads the name column of every row as a string, in table order.
            return layer.m_table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["name"])).ToArray();
        }

        [Fact]
        public void PostgreSqlLayerReadsPolygonsWithSridAndFields()
        {
            PostgreSqlLayer db = new PostgreSqlLayer("Npgsql", Pg, "polygons", "geom");
            // FieldList limits the attribute table to these columns, in this order.
            db.FieldList = "name, code";
            Layer layer = Add(db, out Windows.Map map);
            Assert.Equal("polygons", layer.Name);
            Assert.Equal(LayerType.Polygon, layer.LayerType);
            Assert.Equal(new[] { "West", "East", "North" }, Names(layer));
            Assert.Equal(new[] { "name", "code" }, layer.m_table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // The third polygon, North, is expected to have two parts.
            Assert.Equal(2, layer.m_shapes[2].m_parts.Count);
            Assert.Equal(CoordSystemCode.GCS_WGS84, layer.m_coordSystem.m_code);
            // The layer builds its own CoordSystem from the stored SRID instead of reusing the
            // shared WGS1984 instance.
            Assert.NotSame(CoordSystem.WGS1984, layer.m_coordSystem);
            Assert.True(Drawn(map, layer, 5, 5));
            // (15,30) lies outside all polygons, so its pixel stays unpainted.
            Assert.False(Drawn(map, layer, 15, 30));
        }

        [Fact]
        public void MySqlLayerReadsLinesThatIdentifyFinds()
        {
            MySqlLayer db = new MySqlLayer("MySqlConnector", My, "polylines", "geom");
            db.FieldList = "name";
            Layer layer = Add(db, out Windows.Map map);
            Assert.Equal(LayerType.Line, layer.LayerType);
            Assert.Equal(new[] { "Road", "River", "Path" }, Names(layer));
            Assert.Equal(30, layer.m_shapes[0].Length, 9);
            // A tolerance of 2 pixels is half a map unit at 4 pixels per unit. Only the River line
            // passes within it, and column 0 is name.
            Assert.Equal("River", map.Identify(new Point(15, 30), 2).FieldValue(0));
            Assert.True(Drawn(map, layer, 15, 30));
        }

        [Fact]
        public void FilterExpressionAndTheViewInTheMapsSystemNarrowTheRows()
        {
            // A plain Map with no window, set to Web Mercator before the layer is added.
            Map map = new Map();
            CoordSystem mercator = new CoordSystem((CoordSystemCode)3857);
            map.CoordinateSystem = mercator;
            PostgreSqlLayer db = new PostgreSqlLayer("Npgsql", Pg, "points", "geom");
            db.FieldList = "name";
            // The filter is expected to pass three of the point rows.
            db.FilterExpression = "code > 150";
            Layer layer = map.AddLayer(db, null);
            Assert.Equal(new[] { "Beta", "Gamma", "Delta" }, Names(layer));
            // The extent is a 0–10 degree box moved into Web Mercator.
            map.Extent = mercator.TransformRectangle(CoordSystem.WGS1984, new Rectangle(0, 10, 10, 0));
            // PrepareDraw yields only the shapes inside the view: one point here, at x 6.
            Assert.Equal(6, Assert.Single(layer.PrepareDraw(map)).Extent.Left);
            db.FilterExpression = "code = 100 OR code = 300";
            // Each AddLayer reads the layer again with the filter as it is now.
            Assert.Equal(5, Assert.Single(map.AddLayer(db, null).PrepareDraw(map)).Extent.Left);
            db.FilterExpression = "";
            // Without a filter, two points fall inside the view.
            Assert.Equal(2, map.AddLayer(db, null).PrepareDraw(map).Count);
        }

        [Fact]
        public void AfterTheViewReadsItsRowsTheWholeTableStaysInExtentAndSearches()
        {
            Layer layer = Add(new PostgreSqlLayer("Npgsql", Pg, "polygons", "geom") { FieldList = "name" }, out Windows.Map map);
            map.Extent = new Rectangle(0, 14, 14, 0);
            // Drawing this small extent makes the layer read only the rows in view.
            map.GetBitmap(200, 200);
            Rectangle full = map.FullExtent;
            // FullExtent still covers the whole table, not just the rows read for the view.
            Assert.Equal(new[] { 0.0, 40, 30, 0 }, new[] { full.Left, full.Top, full.Right, full.Bottom });
            map.ZoomFull();
            layer.Symbol.FillColor = Color.Magenta;
            // FromMapPoint turns the map point of the East polygon into a pixel position.
            Point east = map.FromMapPoint(new Point(25, 5));
            Assert.Equal(Color.Magenta.ToArgb(), map.GetBitmap(200, 200).GetPixel((int)east.X, (int)east.Y).ToArgb());
            map.Extent = new Rectangle(0, 14, 14, 0);
            map.GetBitmap(200, 200);
            // Even after another small-view draw, a search over a wide rectangle finds all three
            // polygons.
            Recordset found = layer.SearchShape(new Rectangle(0, 50, 50, 0), SearchMethod.Intersect);
            List<string> names = new List<string>();
            // The Recordset is walked with EOF and MoveNext, reading the name field of each row.
            for (; !found.EOF; found.MoveNext())
                names.Add((string)found.FieldValue(0));
            Assert.Equal(new[] { "West", "East", "North" }, names);
        }

        [Fact]
        public void WkbAndShapeDataLayersReadTheirColumns()
        {
            // The WKB layer reads binary geometry from a MySQL column.
            WkbDataLayer wkb = new WkbDataLayer("MySqlConnector", My, "wkb_polygons", "wkb");
            wkb.FieldList = "name";
            Layer layer = Add(wkb, out Windows.Map map);
            Assert.Equal(LayerType.Polygon, layer.LayerType);
            Assert.Equal(new[] { "West", "East", "North" }, Names(layer));
            Assert.True(Drawn(map, layer, 25, 5));
            Layer shp = Add(new ShapeDataLayer("Npgsql", Pg, "shp_polygons", "shp") { FieldList = "name" }, out map);
            Assert.Equal(LayerType.Polygon, shp.LayerType);
            Assert.Equal(2, shp.m_shapes[2].m_parts.Count);
            // Both encodings of the third polygon must give the same top edge.
            Assert.Equal(layer.m_shapes[2].Extent.Top, shp.m_shapes[2].Extent.Top);
            Assert.True(Drawn(map, shp, 25, 5));
        }

        [Fact]
        public void PointDataLayerReadsXYColumns()
        {
            // PointDataLayer builds each point from the named x and y columns.
            Layer layer = Add(new PointDataLayer("Npgsql", Pg, "xy_points", "x", "y"), out Windows.Map map);
            Assert.Equal(LayerType.Point, layer.LayerType);
            Assert.Equal(new[] { "Alpha", "Beta", "Gamma", "Delta" }, Names(layer));
            // The third row's y value, 30, becomes the point's top.
            Assert.Equal(30, layer.m_shapes[2].Extent.Top);
            Assert.True(Drawn(map, layer, 15, 30));
        }

        [Fact]
        public void MissingTableAndWrongFieldFail()
        {
            // A missing table is reported as the provider's DbException.
            Assert.ThrowsAny<DbException>(() => Add(new PostgreSqlLayer("Npgsql", Pg, "no_such_table", "geom"), out Windows.Map map));
            // An unknown x column gives a plain Exception with a fixed message.
            Exception e = Assert.Throws<Exception>(() => Add(new PointDataLayer("MySqlConnector", My, "xy_points", "lon", "y"), out Windows.Map map));
            Assert.Equal("X field not found.", e.Message);
        }

        private static DataTable Table(string column, Type type, params object[] values)
        {
            DataTable dt = new DataTable("memory");
            dt.Columns.Add("name", typeof(string));
            dt.Columns.Add(column, type);
            for (int i = 0; i < values.Length; i += 2)
                dt.Rows.Add(values[i], values[i + 1]);
            return dt;
        }

        [Fact]
        public void DataTableLayersReadTheirGeometryColumn()
        {
            Windows.Map map = DrawingTests.NewMap();
            var wkt = new NetTopologySuite.IO.WKTReader();
            // The WKB comes from NetTopologySuite's AsBinary.
            Layer spatial = map.AddSpatialDataLayer(Table("wkb", typeof(byte[]), "Road", wkt.Read("LINESTRING(0 15,30 15)").AsBinary()), "wkb");
            Assert.Equal(LayerType.Line, spatial.LayerType);
            // Only name remains in the layer's table, without the geometry column.
            Assert.Equal(new[] { "name" }, spatial.m_table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Shape box = Shape.FromGeometry(wkt.Read("POLYGON((0 0,0 10,10 10,10 0,0 0))"));
            // The second row holds DBNull instead of shape data.
            Layer shapes = map.AddShapeDataLayer(Table("shp", typeof(byte[]), "West", box.ShapeData, "None", DBNull.Value), "shp");
            Assert.Equal(LayerType.Polygon, shapes.LayerType);
            // The DBNull row still counts, so there is one shape per row.
            Assert.Equal(2, shapes.m_shapes.Count);
            Assert.True(Drawn(map, shapes, 5, 5));
            DataTable xy = Table("x", typeof(double), "Alpha", 5.0);
            xy.Columns.Add("y", typeof(double));
            xy.Rows[0]["y"] = 7.0;
            Layer points = map.AddPointDataLayer(xy, "x", "y");
            // The single point has y 7, so its extent's top is 7.
            Assert.Equal(7, points.m_shapes[0].Extent.Top);
            // The xy table has no geom column, so the lookup fails with this message.
            Exception e = Assert.Throws<Exception>(() => map.AddSpatialDataLayer(xy, "geom"));
            Assert.Equal("Spatial data field not found.", e.Message);
        }

        [Fact]
        public void SqlServerAndOracleLayersReadThroughTheirProviders()
        {
            // Registers a stub SqlServerFactory, used by SqlServerLayer, which takes no provider
            // name.
            Stubs.SqlServerFactory.Register();
            SqlServerLayer sql = new SqlServerLayer(Pg, "polygons", "geom") { FieldList = "name" };
            // The filter is expected to drop East, leaving West and North.
            sql.FilterExpression = "code <> 2";
            Layer layer = Add(sql, out Windows.Map map);
            Assert.Equal(LayerType.Polygon, layer.LayerType);
            Assert.Equal(new[] { "West", "North" }, Names(layer));
            Assert.Equal(2, layer.m_shapes[1].m_parts.Count);
            Assert.True(Drawn(map, layer, 5, 25));
            // The Oracle layer gets the Oracle provider name but the PostgreSQL connection string.
            Layer oracle = Add(new OracleLayer("Oracle.DataAccess.Client", Pg, "polylines", "geom") { FieldList = "name" }, out map);
            Assert.Equal(LayerType.Line, oracle.LayerType);
            Assert.Equal(new[] { "Road", "River", "Path" }, Names(oracle));
            Assert.True(Drawn(map, oracle, 20, 15));
        }
    }
}
