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

        // The hatch that each hatched fill style draws.
        private static readonly System.Collections.Generic.Dictionary<FillStyle, HatchStyle> s_hatches = new System.Collections.Generic.Dictionary<FillStyle, HatchStyle>
        {
            { FillStyle.Horizontal, HatchStyle.Horizontal }, { FillStyle.Vertical, HatchStyle.Vertical },
            { FillStyle.UpwardDiagonal, HatchStyle.WideUpwardDiagonal }, { FillStyle.DownwardDiagonal, HatchStyle.WideDownwardDiagonal },
            { FillStyle.Cross, HatchStyle.Cross }, { FillStyle.DiagonalCross, HatchStyle.DiagonalCross },
            { FillStyle.LightGray, HatchStyle.Percent25 }, { FillStyle.Gray, HatchStyle.Percent50 }, { FillStyle.DarkGray, HatchStyle.Percent75 },
        };

        /// <summary>The fill: none for Invisible, FillColor solid, or a hatch of FillColor on transparent.</summary>
        internal Brush CreateBrush()
        {
            if (m_fillStyle == FillStyle.Invisible)
                return null;
            HatchStyle hatch;
            if (s_hatches.TryGetValue(m_fillStyle, out hatch))
                return new HatchBrush(hatch, m_fillColor, Color.Transparent);
            return new SolidBrush(m_fillColor);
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
