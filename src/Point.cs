/*
 * A mutable pair of double coordinates. CreateIntObj zeroes both before the constructor stores x
 * and y.
 */
using System;

namespace MireVo
{
	public partial class Point
	{
		private double m_x;
		private double m_y;

		public Point(double x, double y)
		{
			CreateIntObj();
			m_x = x;
			m_y = y;
		}

		private void CreateIntObj()
		{
			m_x = 0;
			m_y = 0;
		}

		public double X
		{
			get { return m_x; }
			set { m_x = value; }
		}

		public double Y
		{
			get { return m_y; }
			set { m_y = value; }
		}
	}
}
