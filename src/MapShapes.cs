using System;
using System.IO;
using System.Security.Permissions;

namespace MireVo
{
	/// <summary>A collection of @MapShape</summary>
	/// <remarks>The @Map control can load the layer or you can open it with the @MapShapes class</remarks>
	unsafe public class MapShapes : DynamicLayer 
	{
		/// <summary>
		/// Opacity and Visible live only in these managed fields and are saved after the base layer
		/// data.
		/// </summary>
		private double m_opacity;
		private bool m_visible;
		Map m_map;

		internal MapShapes() : base()
		{
		}

		/// <summary>The shapes of a map: drawn over its layers, identified through its view.</summary>
		internal MapShapes(Map map) : base()
		{
			m_map = map;
			m_opacity = 1.0;
			m_visible = true;
		}

		/// <summary>The opacity of the layer</summary>
		public double Opacity
		{
			// Stored in the layer file after the base layer data.
			get { return m_opacity;  }
			set { m_opacity = value; }
		}

		/// <summary>Return or set whether or not the layer is visible</summary>
		public bool Visible
		{
			get { return m_visible;  }
			set { m_visible = value; }
		}

		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <param name="point">The point</param>
		/// <param name="distance">The distance in pixels</param>
		/// <summary>Return the first shape within the distance</summary>
		public MapShape Identify(Point point, int distance)
		{
			// A negative index means no shape lies within the distance.
			int index = IdentifyIndex(point, distance);
			if (index >= 0)
				return new MapShape(this, GetID(index));

			return null;
		}

		/// <summary>
		/// The index of the first shape within that many pixels of the point, through the map's
		/// view; -1 when none is.
		/// </summary>
		public int IdentifyIndex(Point point, int distance)
		{
			double tolerance = m_map.ToMapDistance(distance);
			NetTopologySuite.Geometries.Geometry target = Shape.Factory.CreatePoint(new NetTopologySuite.Geometries.Coordinate(point.X, point.Y));
			for (int i = 0; i < m_items.Count; i++)
			{
				if (m_items[i].Shape.ToGeometry().Distance(target) <= tolerance)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Reads opacity then visibility; this order must match Write exactly or later fields will
		/// be misread.
		/// </summary>
		internal override void Read(System.IO.BinaryReader reader, int ver)
		{
			base.Read(reader, ver);
			m_opacity			= reader.ReadDouble();
			m_visible			= reader.ReadBoolean();
		}

		internal override void Write(System.IO.BinaryWriter writer)
		{
			// The base layer data is written first so Read can restore it before these two values.
			base.Write(writer);
			writer.Write(m_opacity);
			writer.Write(m_visible);
		}
	}
}
