using System;
using MireVo.Data;

namespace MireVo
{
	/// <summary>A line</summary>
	unsafe public class Polyline : Shape 
	{
		/// <param name="point1">The first point that makes up the line</param>
		/// <param name="point2">The second point that makes up the line</param>
		/// <summary>The line is not a map shape and is only meant for temporary usage</summary>
		public Polyline(Point point1, Point point2)
		{
			ShapeType = ShapeType.Line;
			// The point list is created with the line type so it matches the shape it joins.
			Points pts = new Points(ShapeType.Line);
			pts.Add(point1);
			pts.Add(point2);
			// A line made this way always has exactly one part of two points.
			Add(pts);
		}

		/// <param name="part">The points that form the line</param>
		/// <summary>The line is not a map shape and is only meant for temporary usage</summary>
		public Polyline(Points part)
		{
			ShapeType = ShapeType.Line;
			Add(part);
		}

		/// <summary>The line is not a map shape and is only meant for temporary usage</summary>
		public Polyline()
		{
			ShapeType = ShapeType.Line;
		}

		/// <summary>
		/// Sealed so subclasses cannot skip suppressing finalization after disposing.
		/// </summary>
		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
