using System;
using System.Collections.Generic;
using NetTopologySuite.Geometries;

namespace MireVo
{
	/// <summary>
	/// A list of vertices: a shape's part. Its ShapeType tells how the vertices join: a Line part
	/// is open, a Polygon part is a ring (closed by its first vertex when the last is not the same),
	/// a Box part holds two opposite corners.
	/// </summary>
	public partial class Points
	{
		internal List<Coordinate> m_coords;
		internal ShapeType m_shapeType;

		public Points(ShapeType shapeType)
		{
			CreateIntObj();
			m_shapeType = shapeType;
		}

		private void CreateIntObj()
		{
			m_coords = new List<Coordinate>();
			m_shapeType = ShapeType.Line;
		}

		public void Add(double x, double y)
		{
			m_coords.Add(new Coordinate(x, y));
		}

		public void Add(Point point)
		{
			Add(point.X, point.Y);
		}

		/// <summary>The length of the vertices' path in map units; a ring's includes its closing side.</summary>
		public double Length
		{
			get
			{
				List<Coordinate> path = Vertices(m_shapeType);
				double length = 0;
				for (int i = 1; i < path.Count; i++)
					length += path[i - 1].Distance(path[i]);
				return length;
			}
		}

		/// <summary>
		/// The vertices as they are drawn in a shape of the given type: a Box gives its four
		/// corners and a polygon's ring is closed.
		/// </summary>
		internal List<Coordinate> Vertices(ShapeType shapeType)
		{
			List<Coordinate> path = new List<Coordinate>(m_coords);
			if (m_shapeType == ShapeType.Box && path.Count == 2)
			{
				Coordinate a = path[0], b = path[1];
				path = new List<Coordinate> { a, new Coordinate(b.X, a.Y), b, new Coordinate(a.X, b.Y), a };
			}
			else if (shapeType == ShapeType.Polygon && path.Count > 2 && !path[0].Equals2D(path[path.Count - 1]))
			{
				path.Add(path[0]);
			}
			return path;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual bool MoveNext()
		{
			m_nIndex += 1;
			return m_nIndex < m_coords.Count;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual object Current
		{
			get
			{
				if (m_nIndex < 0 || m_nIndex >= m_coords.Count)
					return "Error: Invalid Operation";
				return new Point(m_coords[m_nIndex].X, m_coords[m_nIndex].Y);
			}
		}
	}
}
