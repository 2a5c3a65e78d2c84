/*
 * Tests the spatial and attribute searches of shapefile layers, then Identify on a map that holds
 * all three sample layers. Each test opens a layer, runs SearchShape, SearchByDistance,
 * SearchNearest or SearchBuffer, and reads the resulting Recordset through Names. Names advances
 * the cursor to EOF, so a recordset it has read is used up. The expected arrays are compared in
 * order, so each test also fixes the order in which records come back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using MireVo;
using Xunit;

namespace MireVo.Tests
{
    public class SearchTests
    {
        private static string DataFile(string name)
        {
            // Paths are resolved from the application base directory, so the data folder must sit
            // beside the test assembly. Callers pass a bare layer name, and the .shp extension is
            // added here.
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name + ".shp");
        }

        private static Layer Open(string name)
        {
            return Layer.Open(DataFile(name));
        }

        /// <summary>The NAME of each record from the current one on.</summary>
        private static string[] Names(Recordset rs)
        {
            List<string> names = new List<string>();
            // Starts at the cursor's current record, not the first one, and leaves the recordset
            // at EOF. The cast expects NAME to hold a string.
            for (; !rs.EOF; rs.MoveNext())
                names.Add((string)rs.GetField("NAME").Value);
            return names.ToArray();
        }

        [Fact]
        public void SearchShapeFindsByEachMethod()
        {
            Layer polygons = Open("polygons");
            // x -1..26, y -1..21: all of West, East's interior point, the edge of North
            Rectangle box = new Rectangle(-1, 21, 26, -1);
            // Intersect keeps every polygon that meets the box in any way, including North, which
            // touches it only along an edge.
            Assert.Equal(new[] { "West", "East", "North" }, Names(polygons.SearchShape(box, SearchMethod.Intersect)));
            Assert.Equal(new[] { "West", "East" }, Names(polygons.SearchShape(box, SearchMethod.PointInPolygon)));
            // Inside needs the whole polygon within the box, so only West is left.
            Assert.Equal(new[] { "West" }, Names(polygons.SearchShape(box, SearchMethod.Inside)));
        }

        [Fact]
        public void PolygonHoleIsNotPartOfIt()
        {
            // A square from x 12..18 and y 27..33, drawn as its own polygon to probe North's hole.
            Points hole = new Points(ShapeType.Polygon);
            hole.Add(12, 27);
            hole.Add(18, 27);
            hole.Add(18, 33);
            hole.Add(12, 33);
            // Nothing is found, so the area inside a polygon's hole does not count as part of that
            // polygon.
            Assert.True(Open("polygons").SearchShape(new Polygon(hole), SearchMethod.Intersect).EOF);
        }

        [Fact]
        public void ExpressionNarrowsTheResult()
        {
            Layer polygons = Open("polygons");
            Rectangle box = new Rectangle(-1, 21, 26, -1);
            // The expression is applied on top of the spatial test, and it removes West from the
            // three records that Intersect found.
            Assert.Equal(new[] { "East", "North" }, Names(polygons.SearchShape(box, SearchMethod.Intersect, "CODE >= 2")));
        }

        [Fact]
        public void SearchByDistanceTellsInsideFromIntersect()
        {
            Layer lines = Open("lines");
            Point center = new Point(5, 5);
            // Road and River pass 10 away; Path's ends are 4.24 away
            Assert.Equal(new[] { "Road", "River", "Path" }, Names(lines.SearchByDistance(center, 10.5, SearchMethod.Intersect)));
            // Inside also needs the whole line within the 10.5 circle, so only Path is kept.
            Assert.Equal(new[] { "Path" }, Names(lines.SearchByDistance(center, 10.5, SearchMethod.Inside)));
            // West and East are 5 away from (15, 5); their interior points 10
            Layer polygons = Open("polygons");
            Assert.Equal(new[] { "West", "East" }, Names(polygons.SearchByDistance(new Point(15, 5), 5.5, SearchMethod.Intersect)));
            // With PointInPolygon the distance is taken to each interior point, which is 10 away
            // and beyond 5.5, so nothing matches.
            Assert.True(polygons.SearchByDistance(new Point(15, 5), 5.5, SearchMethod.PointInPolygon).EOF);
        }

        [Fact]
        public void SearchNearestSortsNearestFirst()
        {
            Layer points = Open("points");
            Assert.Equal(new[] { "Alpha", "Delta" }, Names(points.SearchByDistance(new Point(7, 5), 3)));
            // Both calls find the same two points within 3. SearchByDistance keeps their stored
            // order, while SearchNearest puts the closer Delta first.
            Assert.Equal(new[] { "Delta", "Alpha" }, Names(points.SearchNearest(new Point(7, 5), 3)));
        }

        [Fact]
        public void SearchBufferWidensTheShape()
        {
            Points line = new Points(ShapeType.Line);
            line.Add(5, 0);
            line.Add(25, 0);
            Layer points = Open("points");
            // A bare line from (5,0) to (25,0) meets none of the points.
            Assert.True(points.SearchShape(line, SearchMethod.Intersect).EOF);
            // A 5.5 buffer around the line reaches three points.
            Assert.Equal(new[] { "Alpha", "Beta", "Delta" }, Names(points.SearchBuffer(line, 5.5)));
            // The filter combines a boolean literal and a comparison with AND, narrowing the three
            // buffered points to Beta.
            Assert.Equal(new[] { "Beta" }, Names(points.SearchBuffer(line, 5.5, "FLAG = false AND CODE < 300")));
        }

        [Fact]
        public void FieldsHaveTheDbfTypes()
        {
            // A radius of 1 around (25,5) selects a single polygon record with five fields.
            Recordset rs = Open("polygons").SearchByDistance(new Point(25, 5), 1);
            Assert.Equal(5, rs.FieldCount);
            Assert.Equal(new[] { FieldType.Char, FieldType.Integer, FieldType.Double, FieldType.Boolean, FieldType.Date },
                Enumerable.Range(0, rs.FieldCount).Select(rs.FieldType).ToArray());
            Assert.Equal("VALUE", rs.FieldName(2));
            // The field names are stored in upper case, yet the lower-case "value" still finds
            // VALUE.
            Assert.Equal(200.25, rs.GetField("value").Value);
            Assert.Equal(2, rs.GetField(1).Value);
            // FieldValue returns the raw value, where GetField returns an object that carries it
            // in Value.
            Assert.Equal(new DateTime(2020, 1, 2), rs.FieldValue(4));
        }

        [Fact]
        public void UnknownFieldAndBadExpressionThrow()
        {
            Layer points = Open("points");
            // A radius of 0.5 finds exactly one point, so a single MoveNext reaches EOF.
            Recordset rs = points.SearchByDistance(new Point(5, 5), 0.5);
            Assert.Throws<ArgumentException>(() => rs.GetField("HEIGHT"));
            // Index 5 is one past the last field, given the five fields.
            Assert.Throws<ArgumentOutOfRangeException>(() => rs.GetField(5));
            rs.MoveNext();
            // Reading a field at EOF throws instead of returning a value.
            Assert.Throws<InvalidOperationException>(() => rs.FieldValue(0));
            // ThrowsAny also accepts subclasses of InvalidExpressionException for the malformed
            // operator.
            Assert.ThrowsAny<InvalidExpressionException>(() => points.SearchByDistance(new Point(5, 5), 1, "CODE >>> 2"));
        }

        [Fact]
        public void ForeachReadsEachRecordThroughItsProperties()
        {
            Recordset rs = Open("points").SearchByDistance(new Point(5, 5), 2);
            Names(rs); // at EOF: foreach starts from the first record again
            List<object> names = new List<object>();
            foreach (object record in rs)
                names.Add(TypeDescriptor.GetProperties(record)["NAME"].GetValue(record));
            Assert.Equal(new[] { "Alpha", "Delta" }, names);
        }

        private static MireVo.Windows.Map MapOfAllLayers()
        {
            MireVo.Windows.Map map = new MireVo.Windows.Map();
            map.Size = new System.Drawing.Size(200, 200);
            // The layers are added in this order, so points end up above lines, and lines above
            // polygons, when Identify picks the topmost layer.
            foreach (string name in new[] { "polygons", "lines", "points" })
                map.AddLayer(DataFile(name));
            // ZoomFull fits all three layers into the 200 by 200 pixel view.
            map.ZoomFull();
            return map;
        }

        [Fact]
        public void IdentifyTakesTheTopmostLayerWithFeaturesThere()
        {
            MireVo.Windows.Map map = MapOfAllLayers();
            // This guards the assumption that a 2-pixel tolerance covers less than 0.6 map units,
            // so the expected results below depend on it.
            Assert.True(map.ToMapDistance(2) < 0.6);
            Recordset rs = map.Identify(new Point(5.2, 5), 2);
            // Only the point layer answers, even though West also lies under (5.2, 5).
            Assert.Equal(new[] { "Alpha" }, Names(rs));
            // no point or line within 2 pixels: the polygon under them
            Assert.Equal(new[] { "West" }, Names(map.Identify(new Point(4, 9.9), 2)));
        }

        [Fact]
        public void IdentifyOverEmptySpaceFindsNothing()
        {
            // inside North's hole, 2 map units from its ring
            Recordset rs = MapOfAllLayers().Identify(new Point(12, 27), 2);
            Assert.True(rs.EOF);
            // Enumerating an empty result yields no items at all.
            Assert.Empty(rs.Cast<object>());
        }
    }
}
