using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Prepared;

namespace MireVo
{
    public partial class Layer
    {
        /// <summary>
        /// The features that the shape (a Shape, Points or Rectangle) finds by the method and whose
        /// attributes match expr (a DataTable filter; empty: all).
        /// </summary>
        public Recordset SearchShape(object shape, SearchMethod searchMethod, string expr)
        {
            return Search(DynamicLayer.ToShape(shape).ToGeometry(), searchMethod, expr);
        }

        /// <summary>
        /// The features within distance (map units) of center by the method: Intersect, any part
        /// of the feature; Inside, all of it; PointInPolygon, its point. With sort, nearest first.
        /// </summary>
        public Recordset SearchByDistance(Point center, double distance, SearchMethod searchMethod, string expr, bool sort)
        {
            Geometry point = Shape.Factory.CreatePoint(new Coordinate(center.X, center.Y));
            Func<Geometry, bool> test;
            if (searchMethod == SearchMethod.Intersect)
                test = g => g.IsWithinDistance(point, distance);
            else if (searchMethod == SearchMethod.Inside)
                test = g => g.Coordinates.All(c => c.Distance(point.Coordinate) <= distance);
            else
                test = g => FeaturePoint(g).IsWithinDistance(point, distance);
            List<int> rows = Find(test, expr, null);
            if (sort)
                rows = rows.OrderBy(i => m_shapes[i].ToGeometry().Distance(point)).ToList();
            return new Recordset(this, rows);
        }

        /// <summary>The features that the shape buffered by distance (map units) finds by the method.</summary>
        public Recordset SearchBuffer(object shape, double distance, SearchMethod searchMethod, string expr)
        {
            return Search(DynamicLayer.ToShape(shape).ToGeometry().Buffer(distance), searchMethod, expr);
        }

        private Recordset Search(Geometry area, SearchMethod searchMethod, string expr)
        {
            IPreparedGeometry prepared = PreparedGeometryFactory.Prepare(area);
            Func<Geometry, bool> test;
            if (searchMethod == SearchMethod.Intersect)
                test = prepared.Intersects;
            else if (searchMethod == SearchMethod.Inside)
                test = prepared.Covers;
            else
                test = g => prepared.Intersects(FeaturePoint(g));
            return new Recordset(this, Find(test, expr, null));
        }

        /// <summary>A point feature itself; a line or polygon's interior point (never in a hole).</summary>
        private static Geometry FeaturePoint(Geometry geometry)
        {
            return geometry is NetTopologySuite.Geometries.Point ? geometry : geometry.InteriorPoint;
        }

        /// <summary>
        /// The rows, in order, whose shape (through view when given) passes the test and whose
        /// attributes match expr. A bad expression throws as DataTable.Select does.
        /// </summary>
        internal List<int> Find(Func<Geometry, bool> test, string expr, Func<Shape, Shape> view)
        {
            HashSet<DataRow> matches = string.IsNullOrEmpty(expr) ? null : new HashSet<DataRow>(m_table.Select(expr));
            List<int> rows = new List<int>();
            for (int i = 0; i < m_shapes.Count; i++)
            {
                Geometry geometry = (view == null ? m_shapes[i] : view(m_shapes[i])).ToGeometry();
                if (!geometry.IsEmpty && test(geometry) && (matches == null || matches.Contains(m_table.Rows[i])))
                    rows.Add(i);
            }
            return rows;
        }
    }
}
