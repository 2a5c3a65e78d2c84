/*
 * Builds Points, Polyline, Polygon and Shape geometries in memory and checks their lengths,
 * perimeters and extents. It also checks circle building and the ShapeData byte round trip,
 * including the refusal of bad records.
 */
using System;
using System.IO;
using MireVo;
using Xunit;

namespace MireVo.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// Reads xy as x, y pairs; an odd count throws at the last index.
        /// </summary>
        private static Points Path(ShapeType type, params double[] xy)
        {
            Points points = new Points(type);
            for (int i = 0; i < xy.Length; i += 2)
                points.Add(xy[i], xy[i + 1]);
            return points;
        }

        [Fact]
        public void PolylineLengthSumsItsSegments()
        {
            // The segments measure 5 (0,0 to 3,4) and 6 (3,4 to 3,10), so 11.
            Polyline line = new Polyline(Path(ShapeType.Line, 0, 0, 3, 4, 3, 10));
            Assert.Equal(11, line.Length, 9);
            Assert.Equal(5, new Polyline(new Point(0, 0), new Point(3, 4)).Length, 9);
        }

        [Fact]
        public void PolygonPerimeterClosesTheRingAndExtentBoundsIt()
        {
            Polygon polygon = new Polygon(Path(ShapeType.Polygon, 1, 1, 5, 1, 5, 4, 1, 4));
            // The sides 4 + 3 + 4 + 3 = 14 include the closing edge from (1, 4) back to (1, 1);
            // without it the sum would be 11.
            Assert.Equal(14, polygon.Perimeter, 9);
            Rectangle extent = polygon.Extent;
            Assert.Equal(new[] { 1.0, 4, 5, 1 }, new[] { extent.Left, extent.Top, extent.Right, extent.Bottom });
            Assert.Equal(3, extent.Center.X, 9);
            Assert.Equal(2.5, extent.Center.Y, 9);
        }

        [Fact]
        public void CircleExtentIsItsBoundingSquare()
        {
            Shape circle = new Shape(ShapeType.Point);
            // MakeCircle turns the point shape into a polygon around (10, 20) with radius 5; its
            // length is compared only to one decimal place against 2πr ≈ 31.42.
            circle.MakeCircle(10, 20, 5);
            Assert.Equal(ShapeType.Polygon, circle.ShapeType);
            Rectangle extent = circle.Extent;
            Assert.Equal(5, extent.Left, 9);
            Assert.Equal(15, extent.Right, 9);
            Assert.Equal(25, extent.Top, 9);
            Assert.Equal(15, extent.Bottom, 9);
            Assert.Equal(2 * Math.PI * 5, circle.Length, 1);
        }

        [Fact]
        public void ShapeDataRoundTripsPartsInShapefileRecordFormat()
        {
            Shape shape = new Shape(ShapeType.Line);
            shape.Add(Path(ShapeType.Line, 0, 0, 1, 1));
            shape.Add(Path(ShapeType.Line, 2, 2, 3, 5, 4, 4));
            byte[] data = shape.ShapeData;
            // type 3 (polyline), box, 2 parts, 5 points, part starts, points
            Assert.Equal(4 + 32 + 8 + 8 + 5 * 16, data.Length);
            Assert.Equal(3, BitConverter.ToInt32(data, 0));

            // The copy starts as a point shape; setting ShapeData replaces its type, parts and
            // points, and reading it back yields identical bytes.
            Shape copy = new Shape(ShapeType.Point);
            copy.ShapeData = data;
            Assert.Equal(ShapeType.Line, copy.ShapeType);
            Assert.Equal(shape.Length, copy.Length, 9);
            int parts = 0;
            foreach (Points part in copy)
                parts++;
            Assert.Equal(2, parts);
            Assert.Equal(data, copy.ShapeData);
        }

        [Fact]
        public void PointsEnumerateTheirVertices()
        {
            Points points = Path(ShapeType.Line, 1, 2, 3, 4);
            double sum = 0;
            foreach (Point p in points)
                sum += p.X * p.Y;
            Assert.Equal(14, sum, 9);
            Assert.Equal(Math.Sqrt(8), points.Length, 9);
        }

        [Fact]
        public void ShapeDataOfAnUnknownTypeIsRefused()
        {
            Shape shape = new Shape(ShapeType.Point);
            // A type code of 99 is unknown; 5 is accepted as a type, but the four bytes end before
            // the rest of the record, so reading runs past the end.
            Assert.Throws<InvalidDataException>(() => shape.ShapeData = BitConverter.GetBytes(99));
            Assert.Throws<EndOfStreamException>(() => shape.ShapeData = BitConverter.GetBytes(5));
        }
    }
}
