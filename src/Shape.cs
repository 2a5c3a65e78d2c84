/*
 * Holds a geometry as a shape type plus a list of vertex parts, and converts it three ways: to and
 * from the byte layout of a shapefile record's content, to NetTopologySuite geometries for the
 * spatial predicates, and back from them. Every conversion reads m_parts through Points.Vertices
 * with the current m_shapeType, so the same part list reads differently as a line or as a polygon.
 * ToGeometry rebuilds holes from how rings nest, so a simple polygon split by FromGeometry into
 * exterior and hole parts comes back with the same holes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetTopologySuite.Geometries;

namespace MireVo
{
	/// <summary>
	/// A shape: a type and its parts. ShapeData is the shape in the content format of an ESRI
	/// shapefile record (little-endian type code, bounding box, parts and points).
	/// </summary>
	public partial class Shape : IDisposable
	{
		internal List<Points> m_parts;
		internal ShapeType m_shapeType;

		// Shape type codes of the shapefile format.
		private const int ShpNull = 0, ShpPoint = 1, ShpPolyLine = 3, ShpPolygon = 5, ShpMultiPoint = 8;

		/// <summary>
		/// One default GeometryFactory is shared by all shapes and by Map.Identify, so geometries
		/// built in both places use one precision model and compare directly.
		/// </summary>
		internal static readonly GeometryFactory Factory = new GeometryFactory();

		public Shape(ShapeType shapeType)
		{
			CreateIntObj();
			m_shapeType = shapeType;
		}

		~Shape()
		{
			Dispose(false);
		}

		private void CreateIntObj()
		{
			m_parts = new List<Points>();
			// The constructor overwrites this default type right after the call.
			m_shapeType = ShapeType.Point;
		}

		private void FreeIntObj()
		{
			m_parts = new List<Points>();
		}

		public ShapeType ShapeType
		{
			get { return m_shapeType; }
			set { m_shapeType = value; }
		}

		public void Add(Points part)
		{
			m_parts.Add(part);
		}

		/// <summary>The sum of the parts' lengths in map units; a polygon's rings are closed.</summary>
		public double Length
		{
			get
			{
				double length = 0;
				foreach (Points part in m_parts)
				{
					// Distances are summed only between consecutive vertices of one part, never
					// across parts; a part (0,0),(3,4) adds 5.
					List<Coordinate> path = part.Vertices(m_shapeType);
					for (int i = 1; i < path.Count; i++)
						length += path[i - 1].Distance(path[i]);
				}
				return length;
			}
		}

		/// <summary>The bounding rectangle of all vertices: Left/Bottom the minimum, Right/Top the maximum.</summary>
		public Rectangle Extent
		{
			get
			{
				Envelope env = GetEnvelope();
				// An empty shape gives the zero rectangle instead of reading the bounds of a null
				// envelope.
				if (env.IsNull)
					return new Rectangle(0, 0, 0, 0);
				// Rectangle takes left, top, right, bottom, so MaxY is the top.
				return new Rectangle(env.MinX, env.MaxY, env.MaxX, env.MinY);
			}
		}

		internal Envelope GetEnvelope()
		{
			Envelope env = new Envelope();
			foreach (Points part in m_parts)
				foreach (Coordinate c in part.Vertices(m_shapeType))
					env.ExpandToInclude(c);
			return env;
		}

		/// <summary>Makes this shape a polygon of one ring around (x, y) with the given radius.</summary>
		public void MakeCircle(double x, double y, double radius)
		{
			// Any earlier parts are dropped, so the shape ends as exactly one ring.
			m_parts.Clear();
			m_shapeType = ShapeType.Polygon;
			m_parts.Add(EllipseRing(x, y, radius, radius));
		}

		/// <summary>A closed ring of 72 vertices around (x, y) with the two radii.</summary>
		internal static Points EllipseRing(double x, double y, double radiusX, double radiusY)
		{
			const int vertices = 72;
			Points ring = new Points(ShapeType.Polygon);
			// The loop runs to 72 inclusive, and i % vertices brings the angle back to 0 on the
			// last step. The closing vertex then equals the first exactly, with no rounding gap.
			// The steps are 5 degrees apart; at (0,0) with radius 1 the ring starts at (1,0).
			for (int i = 0; i <= vertices; i++)
			{
				double angle = 2 * Math.PI * (i % vertices) / vertices;
				ring.Add(x + radiusX * Math.Cos(angle), y + radiusY * Math.Sin(angle));
			}
			return ring;
		}

		public byte[] ShapeData
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				BinaryWriter bw = new BinaryWriter(ms);
				List<List<Coordinate>> parts = new List<List<Coordinate>>();
				int count = 0;
				foreach (Points part in m_parts)
				{
					List<Coordinate> path = part.Vertices(m_shapeType);
					parts.Add(path);
					count += path.Count;
				}
				Envelope env = GetEnvelope();
				// With no vertices at all, only the null type code is written (4 bytes), whatever
				// m_shapeType is.
				if (count == 0)
				{
					bw.Write(ShpNull);
				}
				else if (m_shapeType == ShapeType.Point && count == 1)
				{
					bw.Write(ShpPoint);
					// Find skips leading empty parts to reach the single vertex.
					bw.Write(parts.Find(p => p.Count > 0)[0].X);
					bw.Write(parts.Find(p => p.Count > 0)[0].Y);
				}
				else if (m_shapeType == ShapeType.Point || m_shapeType == ShapeType.MultiPoint)
				{
					bw.Write(ShpMultiPoint);
					WriteBox(bw, env);
					bw.Write(count);
					foreach (List<Coordinate> path in parts)
						WritePoints(bw, path);
				}
				else
				{
					// Every type other than Line takes the polygon code here.
					bw.Write(m_shapeType == ShapeType.Line ? ShpPolyLine : ShpPolygon);
					WriteBox(bw, env);
					bw.Write(parts.Count);
					bw.Write(count);
					// Each part's start is its first vertex's index in the flat point list. Parts
					// of 5 and 4 vertices write starts 0 and 5, with 9 points.
					int start = 0;
					foreach (List<Coordinate> path in parts)
					{
						bw.Write(start);
						start += path.Count;
					}
					foreach (List<Coordinate> path in parts)
						WritePoints(bw, path);
				}
				// Flush pushes buffered bytes into the stream before ToArray copies it.
				bw.Flush();
				return ms.ToArray();
			}
			set
			{
				BinaryReader br = new BinaryReader(new MemoryStream(value));
				m_parts.Clear();
				int type = br.ReadInt32();
				switch (type)
				{
					case ShpNull:
						// A null record leaves no parts and keeps the current m_shapeType.
						break;
					case ShpPoint:
					case (int)NetTopologySuite.IO.Esri.ShapeType.PointZM:
					case (int)NetTopologySuite.IO.Esri.ShapeType.PointM:
						{
							m_shapeType = ShapeType.Point;
							Points part = new Points(ShapeType.Point);
							// C# evaluates arguments left to right, so X is read before Y.
							part.Add(br.ReadDouble(), br.ReadDouble());
							m_parts.Add(part);
						}
						break;
					case ShpMultiPoint:
					case (int)NetTopologySuite.IO.Esri.ShapeType.MultiPointZM:
					case (int)NetTopologySuite.IO.Esri.ShapeType.MultiPointM:
						{
							m_shapeType = ShapeType.MultiPoint;
							// The 32-byte bounding box is skipped; GetEnvelope recomputes it from
							// the vertices.
							br.ReadBytes(32);
							int count = br.ReadInt32();
							Points part = new Points(ShapeType.MultiPoint);
							for (int i = 0; i < count; i++)
								part.Add(br.ReadDouble(), br.ReadDouble());
							m_parts.Add(part);
						}
						break;
					case ShpPolyLine:
					case (int)NetTopologySuite.IO.Esri.ShapeType.PolyLineZM:
					case (int)NetTopologySuite.IO.Esri.ShapeType.PolyLineM:
					case ShpPolygon:
					case (int)NetTopologySuite.IO.Esri.ShapeType.PolygonZM:
					case (int)NetTopologySuite.IO.Esri.ShapeType.PolygonM:
						{
							// The type code picks Line when it ends in 3, as ShpPolyLine does, and
							// Polygon otherwise.
							m_shapeType = (type % 10 == 3) ? ShapeType.Line : ShapeType.Polygon;
							br.ReadBytes(32);
							int numParts = br.ReadInt32();
							int numPoints = br.ReadInt32();
							int[] starts = new int[numParts + 1];
							for (int i = 0; i < numParts; i++)
								starts[i] = br.ReadInt32();
							// The sentinel gives the last part its end. With numParts 2, numPoints
							// 9 and starts 0 and 5, the parts are vertices 0–4 and 5–8.
							starts[numParts] = numPoints;
							for (int i = 0; i < numParts; i++)
							{
								Points part = new Points(m_shapeType);
								for (int j = starts[i]; j < starts[i + 1]; j++)
									part.Add(br.ReadDouble(), br.ReadDouble());
								m_parts.Add(part);
							}
						}
						break;
					default:
						// m_parts is already cleared when this throws, so the shape keeps no
						// parts.
						throw new InvalidDataException("Unknown shape type " + type + " in the shape data.");
				}
			}
		}

		/// <summary>
		/// Writes the box in the shapefile order Xmin, Ymin, Xmax, Ymax.
		/// </summary>
		private static void WriteBox(BinaryWriter bw, Envelope env)
		{
			bw.Write(env.MinX);
			bw.Write(env.MinY);
			bw.Write(env.MaxX);
			bw.Write(env.MaxY);
		}

		private static void WritePoints(BinaryWriter bw, List<Coordinate> path)
		{
			foreach (Coordinate c in path)
			{
				bw.Write(c.X);
				bw.Write(c.Y);
			}
		}

		/// <summary>
		/// The shape as a geometry for the spatial predicates. A polygon's rings are sorted by area:
		/// a ring inside an earlier shell is its hole, any other ring a shell of its own.
		/// </summary>
		internal Geometry ToGeometry()
		{
			// Empty parts are dropped first; with none left, the result is an empty
			// GeometryCollection.
			List<Coordinate[]> paths = new List<Coordinate[]>();
			foreach (Points part in m_parts)
			{
				List<Coordinate> path = part.Vertices(m_shapeType);
				if (path.Count > 0)
					paths.Add(path.ToArray());
			}
			if (paths.Count == 0)
				return Factory.CreateGeometryCollection();
			switch (m_shapeType)
			{
				case ShapeType.Point:
				case ShapeType.MultiPoint:
					{
						List<Coordinate> all = new List<Coordinate>();
						foreach (Coordinate[] path in paths)
							all.AddRange(path);
						// A lone coordinate becomes a Point; more become a MultiPoint.
						if (all.Count == 1)
							return Factory.CreatePoint(all[0]);
						return Factory.CreateMultiPointFromCoords(all.ToArray());
					}
				case ShapeType.Line:
					{
						List<LineString> lines = new List<LineString>();
						foreach (Coordinate[] path in paths)
							lines.Add(Factory.CreateLineString(path.Length == 1 ? new[] { path[0], path[0] } : path));
						if (lines.Count == 1)
							return lines[0];
						return Factory.CreateMultiLineString(lines.ToArray());
					}
				default:
					{
						List<LinearRing> rings = new List<LinearRing>();
						foreach (Coordinate[] path in paths)
						{
							// Fewer than four coordinates cannot form a closed ring NTS accepts,
							// so such a path is dropped.
							if (path.Length < 4)
								continue;
							rings.Add(Factory.CreateLinearRing(path));
						}
						// Rings are ordered by descending absolute area, so every enclosing ring
						// is seen before the rings inside it.
						rings.Sort((a, b) => Math.Abs(NetTopologySuite.Algorithm.Area.OfRing(b.CoordinateSequence)).CompareTo(Math.Abs(NetTopologySuite.Algorithm.Area.OfRing(a.CoordinateSequence))));
						List<LinearRing> shells = new List<LinearRing>();
						List<List<LinearRing>> holes = new List<List<LinearRing>>();
						foreach (LinearRing ring in rings)
						{
							int owner = -1;
							// The first shell whose polygon contains the ring's interior point
							// owns it. For squares 0–10 and 2–4, the larger becomes a shell and
							// the smaller its hole.
							for (int i = 0; i < shells.Count && owner < 0; i++)
							{
								if (Factory.CreatePolygon(shells[i]).Contains(ring.InteriorPoint))
									owner = i;
							}
							if (owner >= 0)
							{
								holes[owner].Add(ring);
							}
							else
							{
								shells.Add(ring);
								holes.Add(new List<LinearRing>());
							}
						}
						// With every ring dropped as too short, the result is an empty collection.
						if (shells.Count == 0)
							return Factory.CreateGeometryCollection();
						List<NetTopologySuite.Geometries.Polygon> polygons = new List<NetTopologySuite.Geometries.Polygon>();
						for (int i = 0; i < shells.Count; i++)
							polygons.Add(Factory.CreatePolygon(shells[i], holes[i].ToArray()));
						if (polygons.Count == 1)
							return polygons[0];
						return Factory.CreateMultiPolygon(polygons.ToArray());
					}
			}
		}

		/// <summary>A shape of the geometry's type, with a part for each point list, line or ring.</summary>
		internal static Shape FromGeometry(Geometry geometry)
		{
			Shape shape;
			if (geometry is NetTopologySuite.Geometries.Point || geometry is MultiPoint)
			{
				shape = new Shape(geometry is MultiPoint ? ShapeType.MultiPoint : ShapeType.Point);
				// All point coordinates go into one part.
				shape.Add(ToPoints(geometry.Coordinates, shape.m_shapeType));
			}
			else if (geometry is LineString || geometry is MultiLineString)
			{
				shape = new Shape(ShapeType.Line);
				for (int i = 0; i < geometry.NumGeometries; i++)
					shape.Add(ToPoints(geometry.GetGeometryN(i).Coordinates, ShapeType.Line));
			}
			else if (geometry is NetTopologySuite.Geometries.Polygon || geometry is MultiPolygon)
			{
				shape = new Shape(ShapeType.Polygon);
				for (int i = 0; i < geometry.NumGeometries; i++)
				{
					// Each polygon adds its exterior ring, then its holes, as separate parts.
					NetTopologySuite.Geometries.Polygon polygon = (NetTopologySuite.Geometries.Polygon)geometry.GetGeometryN(i);
					shape.Add(ToPoints(polygon.ExteriorRing.Coordinates, ShapeType.Polygon));
					foreach (LinearRing hole in polygon.InteriorRings)
						shape.Add(ToPoints(hole.Coordinates, ShapeType.Polygon));
				}
			}
			else
			{
				// Any other geometry, such as a GeometryCollection, is rejected.
				throw new NotSupportedException("Unsupported geometry type " + geometry.GeometryType + ".");
			}
			return shape;
		}

		private static Points ToPoints(Coordinate[] coords, ShapeType shapeType)
		{
			Points points = new Points(shapeType);
			foreach (Coordinate c in coords)
				points.Add(c.X, c.Y);
			return points;
		}

		public virtual void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only the finalizer path replaces the part list; Dispose() leaves the parts in place.
			if (!disposing)
				FreeIntObj();
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual bool MoveNext()
		{
			// Advances to the next part index and reports whether it is still within m_parts.
			m_nIndex += 1;
			return m_nIndex < m_parts.Count;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual object Current
		{
			get
			{
				// Outside the range this returns a string rather than a part.
				if (m_nIndex < 0 || m_nIndex >= m_parts.Count)
					return "Error: Invalid Operation";
				return m_parts[m_nIndex];
			}
		}
	}
}
