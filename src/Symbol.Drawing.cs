using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MireVo
{
    /// <summary>How a symbol paints: its pen, its brush and its point marker.</summary>
    public partial class Symbol
    {
        /// <summary>The outline or line pen: LineColor, Size pixels wide.</summary>
        internal Pen CreatePen()
        {
            return new Pen(m_lineColor, Math.Max(1, m_size));
        }

        /// <summary>The fill: none for Invisible, FillColor solid, or a hatch of FillColor on transparent.</summary>
        internal Brush CreateBrush()
        {
            switch (m_fillStyle)
            {
                case FillStyle.Invisible:
                    return null;
                case FillStyle.Horizontal:
                    return new HatchBrush(HatchStyle.Horizontal, m_fillColor, Color.Transparent);
                case FillStyle.Vertical:
                    return new HatchBrush(HatchStyle.Vertical, m_fillColor, Color.Transparent);
                case FillStyle.UpwardDiagonal:
                    return new HatchBrush(HatchStyle.WideUpwardDiagonal, m_fillColor, Color.Transparent);
                case FillStyle.DownwardDiagonal:
                    return new HatchBrush(HatchStyle.WideDownwardDiagonal, m_fillColor, Color.Transparent);
                case FillStyle.Cross:
                    return new HatchBrush(HatchStyle.Cross, m_fillColor, Color.Transparent);
                case FillStyle.DiagonalCross:
                    return new HatchBrush(HatchStyle.DiagonalCross, m_fillColor, Color.Transparent);
                case FillStyle.LightGray:
                    return new HatchBrush(HatchStyle.Percent25, m_fillColor, Color.Transparent);
                case FillStyle.Gray:
                    return new HatchBrush(HatchStyle.Percent50, m_fillColor, Color.Transparent);
                case FillStyle.DarkGray:
                    return new HatchBrush(HatchStyle.Percent75, m_fillColor, Color.Transparent);
                default:
                    return new SolidBrush(m_fillColor);
            }
        }

        /// <summary>The point marker: a circle Size pixels across, filled and outlined, centred on (x, y).</summary>
        internal void DrawMarker(Graphics g, float x, float y)
        {
            float d = Math.Max(1, m_size);
            RectangleF rect = new RectangleF(x - d / 2, y - d / 2, d, d);
            using (Brush brush = CreateBrush())
            {
                if (brush != null)
                    g.FillEllipse(brush, rect);
            }
            using (Pen pen = new Pen(m_lineColor, 1))
                g.DrawEllipse(pen, rect);
        }

        /// <summary>A polygon's path filled with the brush, then outlined with the pen.</summary>
        internal void DrawPolygon(Graphics g, GraphicsPath path)
        {
            using (Brush brush = CreateBrush())
            {
                if (brush != null)
                    g.FillPath(brush, path);
            }
            using (Pen pen = CreatePen())
                g.DrawPath(pen, path);
        }
    }
}
