namespace  MireVo.Windows
{
	using System;

	/// <summary>
	/// Provides the data for the Click or DblClick event, of the PointTool.
	/// </summary>
	public class PointToolEventArgs : System.EventArgs
	{
		private Point m_point;
		/// <summary>
		/// Event data is created only inside this assembly, and each value is fixed at
		/// construction.
		/// </summary>
		internal PointToolEventArgs( Point point )
		{
			m_point = point;
		}
		/// <summary>
		/// Returns the selected point in the Map preceding the mouse click. 
		/// </summary>
		public Point Point
		{
			get
			{
				return m_point;
			}
		}

	}

	/// <summary>
	/// InfoToolEventArg handles the data for the MapInfoTool event.
	/// </summary>
	public class InfoToolEventArgs : System.EventArgs
	{
		private Point m_point;

		internal InfoToolEventArgs( Point point )
		{
			m_point = point;
		}

		/// <summary>
		/// Returns the selected point in the Map preceding the mouse click. 
		/// </summary>
		public Point InfoPoint
		{
			get
			{
				return m_point;
			}
		}
	}


	/// <summary>
	/// Provides the data for the event Line of the LineTool.
	/// </summary>
	public class LineToolEventArgs : System.EventArgs
	{
		private Points m_points;
		internal LineToolEventArgs(Points points )
		{
			m_points = points;
		}
		/// <summary>
		/// Returns the line segment intersecting the selected points in the Map.
		/// </summary>
		public Points Line
		{
			get
			{
				return m_points;
			}
		}
	}

	/// <summary>
	/// Provides the data for the event for the PolylineTool event.
	/// </summary>
	public class PolylineToolEventArgs : System.EventArgs
	{
		private Polyline m_shape;
		internal PolylineToolEventArgs(Polyline shape )
		{
			m_shape = shape;
		}

		/// <summary>
		/// Gets the selected points in the Map preceding mouse click.
		/// </summary>
		public Polyline Polyline
		{
			get
			{
				return m_shape;
			}
		}
	}

	/// <summary>
	/// Returns the shape defined by the selected points in the Map.
	/// </summary>
	public class DistanceToolEventArgs : System.EventArgs
	{
		private Points m_shape;
		internal DistanceToolEventArgs(Points shape )
		{
			m_shape = shape;
		}

		/// <summary>
		/// Gets the selected points in the Map preceding mouse click.
		/// </summary>
		public Points Polyline
		{
			get
			{
				return m_shape;
			}
		}

		/// <summary>
		/// Gets the length of the selected points in the shape. 
		/// </summary>
		public double Distance
		{
			get
			{
				// Computed on every read from the Length of the stored points, so it always
				// matches Polyline. A null shape would throw here.
				return m_shape.Length;
			}
		}
	}

	/// <summary>
	/// Provides data for the MapXControl Rectangle event.
	/// </summary>
	public class RectangleToolEventArgs : System.EventArgs
	{
		private Rectangle m_shape;
		internal RectangleToolEventArgs(Rectangle shape )
		{
			m_shape = shape;
		}
		/// <summary>
		/// Returns the selected rectangle.
		/// </summary>
		public Rectangle Rectangle
		{
			get
			{
				return m_shape;
			}
		}
	}

	/// <summary>
	/// Provides data for the CircleTool Circle event.
	/// </summary>
	public class CircleToolEventArgs : System.EventArgs
	{
		private Shape m_shape;
		private double m_radius;
		/// <summary>
		/// The radius is stored separately from the shape and is returned exactly as given.
		/// </summary>
		internal CircleToolEventArgs(Shape shape, double radius )
		{
			m_shape = shape;
			m_radius = radius;
		}

		/// <summary>
		/// Gets the selected circle.
		/// </summary>
		public Shape Circle
		{
			get
			{
				return m_shape;
			}
		}

		/// <summary>
		/// Gets the radius for the selected circle.
		/// </summary>
		public double Radius
		{
			get
			{
				return m_radius;
			}
		}
	}

	/// <summary>
	/// Provides data for the MapXControl Polygon event.
	/// </summary>
	public class PolygonToolEventArgs : System.EventArgs
	{
		private Polygon m_shape;
		internal PolygonToolEventArgs(Polygon shape )
		{
			m_shape = shape;
		}

		/// <summary>
		/// Gets the Polygon drawn on the last mouse click.
		/// </summary>
		public Polygon Polygon
		{
			get
			{
				return m_shape;
			}
		}
	}

	/// <summary>
	/// Provides the data for the Click event of the PanTool.
	/// </summary>
	public class PanToolClickEventArgs : System.EventArgs
	{
		private Point m_point;
		internal PanToolClickEventArgs( Point point )
		{
			m_point = point;
		}
		/// <summary>
		/// Returns the clicked point in the Map. 
		/// </summary>
		public Point Point
		{
			get
			{
				return m_point;
			}
		}
	}

}	
