using System;

namespace MireVo
{
	/// <summary>
	/// A rectangle in map units. Top is the larger Y (north) and Bottom the smaller, as the view's
	/// extent and the tools make it; the values are kept as they are given.
	/// </summary>
	public partial class Rectangle
	{
		private double m_left;
		private double m_top;
		private double m_right;
		private double m_bottom;

		public Rectangle(double left, double top, double right, double bottom)
		{
			CreateIntObj();
			m_left = left;
			m_top = top;
			m_right = right;
			m_bottom = bottom;
		}

		private void CreateIntObj()
		{
			m_left = m_top = m_right = m_bottom = 0;
		}

		public double Left
		{
			get { return m_left; }
			set { m_left = value; }
		}

		public double Top
		{
			get { return m_top; }
			set { m_top = value; }
		}

		public double Right
		{
			get { return m_right; }
			set { m_right = value; }
		}

		public double Bottom
		{
			get { return m_bottom; }
			set { m_bottom = value; }
		}

		public Point Center
		{
			get { return new Point((m_left + m_right) / 2, (m_top + m_bottom) / 2); }
		}

		internal double MinX { get { return Math.Min(m_left, m_right); } }
		internal double MaxX { get { return Math.Max(m_left, m_right); } }
		internal double MinY { get { return Math.Min(m_top, m_bottom); } }
		internal double MaxY { get { return Math.Max(m_top, m_bottom); } }
	}
}
