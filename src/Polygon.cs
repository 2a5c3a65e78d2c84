using System;
using MireVo.Data;

namespace MireVo
{
	/// <summary>A polygon</summary>
	unsafe public class Polygon : Shape
	{
		/// <summary>
		/// Wraps an existing native shape rather than creating a new one.
		/// </summary>
		internal Polygon(ICShape* p) : base(p)
		{
		}

		/// <summary>If you need a polygon, you can create one</summary>
		/// <param name="part">The points that make up the polygon</param>
		/// <remarks>The polygon is not a map shape and is only meant for temporary usage</remarks>
		public Polygon(Points part)
		{
			// The type is set before adding the part so the points are stored as a polygon.
			ShapeType = ShapeType.Polygon;
			Add(part);
		}

		/// <summary>The polygon is not a map shape and is only meant for temporary usage</summary>
		public Polygon()
		{
			ShapeType = ShapeType.Polygon;
		}

		/// <summary>Return the length of this polygon</summary>
		public double Perimeter
		{
			// A polygon's perimeter is the length of its outline.
			get { return Length; }
		}

		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
