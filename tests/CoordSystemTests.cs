/*
 * Checks CoordSystem conversions against fixed expected coordinates. Points and rectangles are
 * moved from WGS84 into Web Mercator and UTM zone 33N, and a map switched to Web Mercator shows a
 * WGS84 shapefile in metres. A layer without a .prj file is left unprojected. A named code can
 * fall back to an ESRI definition string, while an unknown code throws.
 */
using System;
using System.IO;
using MireVo;
using Xunit;

namespace MireVo.Tests
{
    public class CoordSystemTests
    {
        private static string DataFile(string name)
        {
            // Test data is read from the data folder next to the test assembly.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        [Fact]
        public void FromWgs84GivesWebMercatorAndUtmCoordinates()
        {
            // FromWgs84 takes longitude first, then latitude, here 10E 50N.
            Point mercator = new CoordSystem((CoordSystemCode)3857).FromWgs84(10, 50);
            Assert.Equal(1113194.91, mercator.X, 2);
            Assert.Equal(6446275.84, mercator.Y, 2);
            // The Point overload gives the same kind of result for 16E 48N.
            Point utm = new CoordSystem(CoordSystemCode.PCS_WGS84UTM_33N).FromWgs84(new Point(16, 48));
            Assert.Equal(574595.11, utm.X, 2);
            Assert.Equal(5316784.01, utm.Y, 2);
        }

        [Fact]
        public void TransformRectangleFollowsTheSidesAndKeepsItWithoutSource()
        {
            CoordSystem utm = new CoordSystem(CoordSystemCode.PCS_WGS84UTM_33N);
            Rectangle rect = new Rectangle(10, 50, 20, 40);
            // Without a source system the very same rectangle instance is returned.
            Assert.Same(rect, utm.TransformRectangle(null, rect));
            // the parallel 40N bulges south at the zone's central meridian, 15E, between the corners
            Rectangle projected = utm.TransformRectangle(CoordSystem.WGS1984, rect);
            Assert.Equal(4427757.22, projected.Bottom, 2);
            Assert.Equal(926893.30, projected.Right, 2);
        }

        [Fact]
        public void MapInWebMercatorShowsAWgs84LayerInMetres()
        {
            MireVo.Windows.Map map = new MireVo.Windows.Map();
            map.Size = new System.Drawing.Size(200, 200);
            Layer layer = map.AddLayer(DataFile("polygons.shp"));
            Assert.Equal(CoordSystemCode.GCS_WGS84, layer.m_coordSystem.m_code);
            int scaleChanges = 0;
            map.MapScaleChanged += (s, e) => scaleChanges++;
            // Switching the system fires MapScaleChanged exactly once and changes the map unit to
            // metres.
            map.CoordinateSystem = new CoordSystem((CoordSystemCode)3857);
            Assert.Equal(1, scaleChanges);
            Assert.Equal(MeasureUnit.Meter, map.MapUnit);
            Rectangle full = map.FullExtent;
            Assert.Equal(new[] { 0, 4865942.28, 3339584.72, 0 }, new[] { full.Left, full.Top, full.Right, full.Bottom }, new Near());
            // Projection applies per shape; the second shape's extent is expected in metres.
            Rectangle east = map.GetMapObj().ProjectForView(layer, layer.m_shapes[1]).Extent;
            Assert.Equal(new[] { 2226389.82, 1118889.97 }, new[] { east.Left, east.Top }, new Near());
            Assert.True(map.GetMapObj().IsLayerVisible(layer));
        }

        [Fact]
        public void ShapefileWithoutPrjIsShownAsItIs()
        {
            // Only .shp, .shx and .dbf are copied, so the layer has no .prj.
            string dir = Path.Combine(Path.GetTempPath(), "mirevo-noprj");
            Directory.CreateDirectory(dir);
            foreach (string ext in new[] { ".shp", ".shx", ".dbf" })
                File.Copy(DataFile("points" + ext), Path.Combine(dir, "points" + ext), true);
            MireVo.Windows.Map map = new MireVo.Windows.Map();
            map.CoordinateSystem = new CoordSystem((CoordSystemCode)3857);
            Layer layer = map.AddLayer(Path.Combine(dir, "points.shp"));
            Assert.Null(layer.m_coordSystem);
            // With no layer system, ProjectForView returns the shape itself, and the extent stays
            // in source units.
            Assert.Same(layer.m_shapes[0], map.GetMapObj().ProjectForView(layer, layer.m_shapes[0]));
            Assert.Equal(25, map.FullExtent.Right, 6);
        }

        [Fact]
        public void CodeFallsBackToEsriAndAnUnknownCodeThrows()
        {
            Assert.Equal("ESRI:103300", new CoordSystem(CoordSystemCode.PCS_BelgeLambert1972).m_definition);
            // A code with no known definition fails at construction.
            Assert.Throws<ArgumentException>(() => new CoordSystem((CoordSystemCode)12345));
        }

        /// <summary>
        /// Compares doubles within 0.01. GetHashCode returns a constant so that close values never
        /// land in different hash buckets and only Equals decides.
        /// </summary>
        private class Near : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) { return Math.Abs(a - b) < 0.01; }
            public int GetHashCode(double d) { return 0; }
        }
    }
}
