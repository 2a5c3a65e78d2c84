using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace MireVo
{
	/// <summary>
	/// How a feature is drawn: Size is the point marker's diameter or the line's width in pixels,
	/// LineColor the outline or line colour, FillColor and FillStyle the fill of points and
	/// polygons.
	/// </summary>
	public partial class Symbol
	{
		private int m_size;
		private Color m_fillColor;
		private Color m_lineColor;
		private FillStyle m_fillStyle;

		private void CreateIntObj()
		{
			m_size = 1;
			m_fillColor = Color.White;
			m_lineColor = Color.Black;
			m_fillStyle = FillStyle.Solid;
		}

		public int Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		public Color FillColor
		{
			get { return m_fillColor; }
			set { m_fillColor = value; }
		}

		public Color LineColor
		{
			get { return m_lineColor; }
			set { m_lineColor = value; }
		}

		public FillStyle FillStyle
		{
			get { return m_fillStyle; }
			set { m_fillStyle = value; }
		}

		/// <summary>The field order must match Write.</summary>
		internal void Read(BinaryReader br, int ver)
		{
			m_size = br.ReadInt32();
			m_fillColor = Color.FromArgb(br.ReadInt32());
			m_lineColor = Color.FromArgb(br.ReadInt32());
			m_fillStyle = (FillStyle)br.ReadInt32();
		}

		internal void Write(BinaryWriter bw)
		{
			bw.Write(m_size);
			bw.Write(m_fillColor.ToArgb());
			bw.Write(m_lineColor.ToArgb());
			bw.Write((int)m_fillStyle);
		}

		/// <summary>
		/// A width x height picture of the symbol on backColor: a centred point marker, a line
		/// across, an inset filled rectangle for polygons, or a frame for image layers.
		/// </summary>
		public Image CreateIcon(LayerType layerType, int width, int height, Color backColor)
		{
			Bitmap bmp = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(backColor);
				switch (layerType)
				{
					case LayerType.Point:
						DrawMarker(g, width / 2f, height / 2f);
						break;
					case LayerType.Line:
						using (Pen pen = CreatePen())
							g.DrawLine(pen, 0, height / 2f, width, height / 2f);
						break;
					case LayerType.Polygon:
						using (GraphicsPath path = new GraphicsPath())
						{
							path.AddRectangle(new RectangleF(2, 2, width - 5, height - 5));
							DrawPolygon(g, path);
						}
						break;
					default:
						using (Pen pen = new Pen(m_lineColor))
							g.DrawRectangle(pen, 0, 0, width - 1, height - 1);
						break;
				}
			}
			return bmp;
		}
	}
}
