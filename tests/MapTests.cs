/*
 * Loads shapefile layers into a Windows.Map and checks layer metadata and the default full-extent
 * view. It also covers zooming with the MapScaleChanged event, pixel and map conversions under pan
 * and rotation, and unit conversions. The last two tests handle layer list operations and the
 * errors for bad files, names and indexes. PolygonMap gives each test a fresh 200 x 200 map whose
 * view AddLayer sets from the data, and AssertRect compares in left, top, right, bottom order
 * within Near's tolerance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MireVo;
using Xunit;

namespace MireVo.Tests
{
    public class MapTests
    {
        private static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name + ".shp");
        }

        /// <summary>A 200 x 200 pixel map showing the polygons in full: center (15, 20), 0.2 units a pixel.</summary>
        private static Windows.Map PolygonMap()
        {
            Windows.Map map = new Windows.Map();
            map.ClientSize = new System.Drawing.Size(200, 200);
            map.AddLayer(Data("polygons"));
            return map;
        }

        private static void AssertRect(Rectangle r, double left, double top, double right, double bottom)
        {
            Assert.Equal(new[] { left, top, right, bottom }, new[] { r.Left, r.Top, r.Right, r.Bottom }, new Near());
        }

        /// <summary>
        /// Treats values within 1e-6 as equal; the constant hash stops near values from hashing
        /// apart.
        /// </summary>
        private class Near : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) { return Math.Abs(a - b) < 1e-6; }
            public int GetHashCode(double d) { return 0; }
        }

        [Fact]
        public void ShapefileLayerHasItsNameTypeRowsAndExtent()
        {
            Windows.Map map = PolygonMap();
            Layer layer = map[0];
            Assert.Equal("polygons", layer.Name);
            Assert.Equal(LayerType.Polygon, layer.LayerType);
            Assert.Equal(3, layer.m_shapes.Count);
            Assert.Equal(2, layer.m_table.Rows[1]["CODE"]);
            // The data spans 0..30 by 0..40. The view widens the 30-unit width to 40 to fit the
            // square window, centred on x = 15, so it runs -5..35 at 0.2 units a pixel.
            AssertRect(map.FullExtent, 0, 40, 30, 0);
            AssertRect(map.Extent, -5, 40, 35, 0);
            Assert.Equal(LayerType.Line, map.AddLayer(Data("lines")).LayerType);
            Assert.Equal(LayerType.Point, Layer.Open(Data("points")).LayerType);
        }

        [Fact]
        public void ZoomsChangeTheScaleAndRaiseMapScaleChanged()
        {
            Windows.Map map = PolygonMap();
            int raised = 0;
            map.MapScaleChanged += (s, e) => raised++;
            double full = map.MapScale;
            // Zooming in at (10, 10) halves the scale and shrinks the 40-unit view to 20 units
            // around that point. ZoomOut, ZoomScale and the first ZoomFull each change the scale
            // again, making 4 events. The second ZoomFull changes nothing, so it raises none.
            map.ZoomIn(new Point(10, 10));
            Assert.Equal(full / 2, map.MapScale, 6);
            AssertRect(map.Extent, 0, 20, 20, 0);
            map.ZoomOut(new Point(10, 10));
            Assert.Equal(full, map.MapScale, 6);
            map.ZoomScale(new Point(0, 0), 1000000);
            Assert.Equal(1000000, map.MapScale, 6);
            Assert.Equal(0, map.Extent.Center.X, 9);
            map.ZoomFull();
            AssertRect(map.Extent, -5, 40, 35, 0);
            Assert.Equal(4, raised);
            map.ZoomFull();
            Assert.Equal(4, raised);
        }

        [Fact]
        public void PixelToMapAndBackFollowPanAndRotation()
        {
            Windows.Map map = PolygonMap();
            // Panning east by 50 moves the centre from (0, 0) to (20, 0), half of the 40-unit view
            // width.
            map.CenterAt(new Point(0, 0));
            map.Pan(CompassDirection.East, 50);
            Point c = map.ToMapPoint(100, 100);
            Assert.Equal(new[] { 20.0, 0.0 }, new[] { c.X, c.Y }, new Near());
            // After a 90 degree rotation, pixel (150, 100), 50 pixels right of centre, maps 10
            // units north to (20, 10), and FromMapPoint inverts it.
            map.RotationAngle = 90;
            Point p = map.ToMapPoint(150, 100);
            Assert.Equal(new[] { 20.0, 10.0 }, new[] { p.X, p.Y }, new Near());
            Point back = map.FromMapPoint(p);
            Assert.Equal(new[] { 150.0, 100.0 }, new[] { back.X, back.Y }, new Near());
        }

        [Fact]
        public void ConversionsBetweenUnitsPixelsAndScales()
        {
            Windows.Map map = PolygonMap();
            // A degree of 111319.49 m is one degree of the equator on a 6378137 m radius. Areas
            // convert by the square of the length factor, so 2 km² is 2,000,000 m².
            Assert.Equal(1.609344, map.ConvertDistance(1, MeasureUnit.Mile, MeasureUnit.Kilometer), 9);
            Assert.Equal(111319.49, map.ConvertDistance(1, MeasureUnit.Degree, MeasureUnit.Meter), 2);
            Assert.Equal(1, map.ConvertDistance(60, MeasureUnit.ArcMinute, MeasureUnit.Degree), 9);
            Assert.Equal(2000000, map.ConvertArea(2, MeasureUnit.Kilometer, MeasureUnit.Meter), 6);
            Assert.Equal(1 / 0.0254, map.CalculateScale(1, MeasureUnit.Meter, 96), 6);
            // Map.MeasureDistance is planar here, giving 5 for a 3-4-5 triangle; at 0.2 units a
            // pixel, 10 pixels are 2 units.
            Assert.Equal(5, map.MeasureDistance(new Point(0, 0), new Point(3, 4)), 9);
            Assert.Equal(2, map.ToMapDistance(10), 9);
            Assert.Equal(10, map.FromMapDistance(2));
            // The scale is 0.2 degrees a pixel times metres per degree, times 96 pixels per inch,
            // over 0.0254 m per inch.
            Assert.Equal(0.2 * 111319.490793274 * 96 / 0.0254, map.MapScale, 3);
            Assert.Throws<ArgumentException>(() => map.ConvertDistance(1, (MeasureUnit)1, MeasureUnit.Meter));
        }

        [Fact]
        public void LayerListIsFoundMovedAndRemoved()
        {
            Windows.Map map = PolygonMap();
            Layer lines = map.AddLayer(Data("lines"));
            map.AddLayer(Data("points"));
            // Layer names match ignoring case; MoveLayer(2, 0) brings points to the front and
            // shifts the other two down.
            Assert.Equal(1, map.GetLayerIndex("LINES"));
            Assert.Same(map[2], map["points"]);
            map.MoveLayer(2, 0);
            List<string> names = new List<string>();
            foreach (Layer layer in map)
                names.Add(layer.Name);
            Assert.Equal(new[] { "points", "polygons", "lines" }, names);
            Assert.True(map.IsLayerVisible("lines"));
            // Centring far from all the data puts the lines layer outside the view.
            map.CenterAt(new Point(500, 500));
            Assert.False(map.IsLayerVisible(lines));
            map.RemoveLayer("polygons");
            map.RemoveLayer(0);
            Assert.Same(lines, map.FindLayer("lines"));
            map.RemoveLayer(lines);
            Assert.Equal(0, map.LayerCount);
            map.AddLayer(Data("points"));
            map.RemoveAllLayers();
            Assert.Equal(0, map.LayerCount);
        }

        [Fact]
        public void MissingFilesUnknownNamesAndBadIndexesFail()
        {
            Windows.Map map = PolygonMap();
            // A missing file makes AddLayer throw but makes Layer.Open return null; an int
            // argument is refused with ArgumentException.
            Assert.Throws<FileNotFoundException>(() => map.AddLayer(Data("missing")));
            Assert.Null(Layer.Open(Data("missing")));
            string junk = Path.Combine(Path.GetTempPath(), "mirevo-junk.shp");
            File.WriteAllText(junk, "this is no shapefile");
            Assert.Throws<NetTopologySuite.IO.Esri.ShapefileException>(() => map.AddLayer(junk));
            Assert.Throws<ArgumentException>(() => map.AddLayer(42));
            Assert.Throws<ArgumentException>(() => map["nothing"]);
            Assert.Null(map.FindLayer("nothing"));
            Assert.Equal(-1, map.GetLayerIndex("nothing"));
            // Removing an unknown name does nothing. With one layer, index 1 is out of range, and
            // the count stays 1 because no failed call changed the list.
            map.RemoveLayer("nothing");
            Assert.Throws<ArgumentOutOfRangeException>(() => map[1]);
            Assert.Throws<ArgumentOutOfRangeException>(() => map.RemoveLayer(1));
            Assert.Throws<ArgumentOutOfRangeException>(() => map.MoveLayer(0, 1));
            Assert.Equal(1, map.LayerCount);
        }
    }
}
