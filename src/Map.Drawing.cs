using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using NetTopologySuite.Geometries;

namespace MireVo
{
    /// <summary>
    /// The engine map's drawing: an off-screen bitmap of Width x Height. DrawMapHdc with repaint
    /// draws the back colour, the BackMap's bitmap, the layers, the map shapes, the Draw* calls made
    /// since the last draw and the scale bar into it; then copies it onto an HDC.
    /// </summary>
    internal partial class Map
    {
        private Bitmap m_bitmap;
        private Graphics m_graphics;
        private IntPtr m_hdc;
        private Color m_backColor;
        private bool m_drawBackColor;
        private Map m_backMap;
        private SmoothingMode m_smoothingMode;
        private FontQuality m_fontQuality;
        private int m_refreshCount;
        // The map shapes drawn in this draw: the map's own and those handed to it (AddMapShapes).
        private List<MapShapes> m_drawShapes;
        // The Draw* calls and the scale bar, drawn over the layers and map shapes in the next draw.
        private List<Action<Graphics>> m_pending;

        private void InitDrawing()
        {
            m_backColor = Color.White;
            m_drawBackColor = true;
            m_smoothingMode = SmoothingMode.None;
            m_fontQuality = FontQuality.Default;
            m_refreshCount = 10000;
            m_drawShapes = new List<MapShapes>();
            m_pending = new List<Action<Graphics>>();
        }

        private void FreeDrawing()
        {
            ReleaseMapHdc();
            if (m_graphics != null)
                m_graphics.Dispose();
            if (m_bitmap != null)
                m_bitmap.Dispose();
            m_graphics = null;
            m_bitmap = null;
        }

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; }
        }

        public bool DrawBackColor
        {
            get { return m_drawBackColor; }
            set { m_drawBackColor = value; }
        }

        /// <summary>A map whose bitmap is drawn under this map's layers.</summary>
        public Map BackMap
        {
            get { return m_backMap; }
            set { m_backMap = value; }
        }

        public SmoothingMode SmoothingMode
        {
            get { return m_smoothingMode; }
            set { m_smoothingMode = value; }
        }

        public FontQuality FontQuality
        {
            get { return m_fontQuality; }
            set { m_fontQuality = value; }
        }

        public int RefreshCount
        {
            get { return m_refreshCount; }
            set { m_refreshCount = value; }
        }

        /// <summary>The bitmap's Graphics at the map's size, its HDC released so GDI+ can draw on it.</summary>
        private Graphics Canvas()
        {
            ReleaseMapHdc();
            if (m_bitmap == null || m_bitmap.Width != m_width || m_bitmap.Height != m_height)
            {
                FreeDrawing();
                m_bitmap = new Bitmap(m_width, m_height);
                m_graphics = Graphics.FromImage(m_bitmap);
            }
            SetQuality(m_graphics);
            return m_graphics;
        }

        private void SetQuality(Graphics g)
        {
            g.SmoothingMode = m_smoothingMode == SmoothingMode.AntiAlias ? System.Drawing.Drawing2D.SmoothingMode.AntiAlias : System.Drawing.Drawing2D.SmoothingMode.None;
            g.TextRenderingHint = m_fontQuality == FontQuality.ClearType ? TextRenderingHint.ClearTypeGridFit
                : m_fontQuality == FontQuality.AntiAlias ? TextRenderingHint.AntiAliasGridFit : TextRenderingHint.SystemDefault;
        }

        private void ReleaseMapHdc()
        {
            if (m_hdc != IntPtr.Zero)
            {
                m_graphics.ReleaseHdc(m_hdc);
                m_hdc = IntPtr.Zero;
            }
        }

        /// <summary>
        /// With repaint, redraws the bitmap between BeforeMapDraw and AfterMapDraw; then, when hdc
        /// is not zero, draws the bitmap onto it at (x, y).
        /// </summary>
        internal void DrawMapHdc(IntPtr hdc, int x, int y, bool repaint)
        {
            Graphics g = Canvas();
            if (repaint)
            {
                BeforeMapDraw();
                try
                {
                    if (m_drawBackColor)
                        g.Clear(m_backColor);
                    if (m_backMap != null && m_backMap.m_bitmap != null)
                    {
                        m_backMap.ReleaseMapHdc();
                        g.DrawImage(m_backMap.m_bitmap, new System.Drawing.Rectangle(0, 0, m_backMap.m_bitmap.Width, m_backMap.m_bitmap.Height));
                    }
                    foreach (Layer layer in m_layers)
                        DrawLayer(g, layer);
                    foreach (MapShapes shapes in m_drawShapes)
                        DrawMapShapes(g, shapes);
                    foreach (Action<Graphics> draw in m_pending)
                        draw(g);
                }
                finally
                {
                    m_pending.Clear();
                    AfterMapDraw();
                }
            }
            if (hdc != IntPtr.Zero)
            {
                using (Graphics target = Graphics.FromHdc(hdc))
                    target.DrawImage(m_bitmap, new System.Drawing.Rectangle(x, y, m_width, m_height));
            }
        }

        /// <summary>The HDC of the bitmap's own Graphics; it is released before the next GDI+ drawing.</summary>
        internal IntPtr GetMapHdc()
        {
            Canvas();
            m_hdc = m_graphics.GetHdc();
            return m_hdc;
        }

        internal void FillBackColor()
        {
            Canvas().Clear(m_backColor);
        }

        private void DrawLayer(Graphics g, Layer layer)
        {
            if (layer.m_wmsLayer != null)
            {
                using (Image image = layer.m_wmsLayer.GetMap(Extent, m_width, m_height, m_coordSystem))
                    g.DrawImage(image, new System.Drawing.Rectangle(0, 0, m_width, m_height));
                return;
            }
            foreach (Shape shape in layer.PrepareDraw(this))
                DrawShape(g, ProjectForView(layer, shape), layer.m_symbol);
        }

        /// <summary>Points as markers, lines with the pen, polygons (their rings in one path, so holes stay open) filled and outlined.</summary>
        private void DrawShape(Graphics g, Shape shape, Symbol symbol)
        {
            if (shape.m_shapeType == ShapeType.Point || shape.m_shapeType == ShapeType.MultiPoint)
            {
                foreach (Points part in shape.m_parts)
                    foreach (PointF p in ToPixels(part.m_coords))
                        symbol.DrawMarker(g, p.X, p.Y);
                return;
            }
            using (GraphicsPath path = new GraphicsPath(FillMode.Alternate))
            {
                foreach (Points part in shape.m_parts)
                {
                    PointF[] pixels = ToPixels(part.Vertices(shape.m_shapeType));
                    if (pixels.Length < 2)
                        continue;
                    path.StartFigure();
                    path.AddLines(pixels);
                    if (shape.m_shapeType != ShapeType.Line)
                        path.CloseFigure();
                }
                if (shape.m_shapeType == ShapeType.Line)
                {
                    using (Pen pen = symbol.CreatePen())
                        g.DrawPath(pen, path);
                }
                else
                    symbol.DrawPolygon(g, path);
            }
        }

        private PointF[] ToPixels(List<Coordinate> coords)
        {
            PointF[] pixels = new PointF[coords.Count];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = ToPixel(coords[i].X, coords[i].Y);
            return pixels;
        }

        /// <summary>The items with their own symbols; below full opacity they are drawn apart and laid on with that alpha.</summary>
        private void DrawMapShapes(Graphics g, MapShapes shapes)
        {
            if (!shapes.Visible || shapes.Count == 0)
                return;
            if (shapes.Opacity >= 1)
            {
                DrawItems(g, shapes);
                return;
            }
            using (Bitmap layer = new Bitmap(m_width, m_height))
            using (Graphics lg = Graphics.FromImage(layer))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                SetQuality(lg);
                DrawItems(lg, shapes);
                attributes.SetColorMatrix(new ColorMatrix { Matrix33 = (float)Math.Max(0, shapes.Opacity) });
                g.DrawImage(layer, new System.Drawing.Rectangle(0, 0, m_width, m_height), 0, 0, m_width, m_height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>Each item with its label: a point's beside the marker, a line's or polygon's centred on a point inside it, as DrawLabel places it.</summary>
        private void DrawItems(Graphics g, MapShapes shapes)
        {
            foreach (DynamicLayer.Entry item in shapes.m_items)
            {
                DrawShape(g, item.Shape, item.Symbol);
                if (item.Shape.m_shapeType == ShapeType.Point && !string.IsNullOrEmpty(item.Label) && item.Shape.m_parts.Count > 0 && item.Shape.m_parts[0].m_coords.Count > 0)
                {
                    PointF p = ToPixel(item.Shape.m_parts[0].m_coords[0].X, item.Shape.m_parts[0].m_coords[0].Y);
                    DrawText(g, item.Label, item.Font, p.X + item.Symbol.Size / 2f + 2, p.Y, false);
                }
                else if ((item.Shape.m_shapeType == ShapeType.Line || item.Shape.m_shapeType == ShapeType.Polygon) && !string.IsNullOrEmpty(item.Label))
                {
                    Geometry geometry = item.Shape.ToGeometry();
                    if (geometry.IsEmpty)
                        continue;
                    Coordinate c = geometry.InteriorPoint.Coordinate;
                    PointF p = ToPixel(c.X, c.Y);
                    DrawText(g, item.Label, item.Font, p.X, p.Y, true);
                }
            }
        }

        private static void DrawText(Graphics g, string text, Font font, float x, float y, bool centered)
        {
            using (System.Drawing.Font gdiFont = font.ToGdiFont())
            using (Brush brush = new SolidBrush(font.Color))
            using (StringFormat format = new StringFormat())
            {
                format.LineAlignment = centered ? StringAlignment.Center : StringAlignment.Near;
                format.Alignment = centered ? StringAlignment.Center : StringAlignment.Near;
                g.DrawString(text, gdiFont, brush, x, y, format);
            }
        }

        /// <summary>From BeforeMapDraw: the scale bar, when visible, is drawn last in this draw.</summary>
        private void DrawScaleBar()
        {
            if (m_scaleBar != null && m_scaleBar.Visible)
                m_pending.Add(PaintScaleBar);
        }

        /// <summary>
        /// A bar of a tidy length (ScaleBarRound) in miles or feet (Imperial), kilometres or metres
        /// (Metric), at most MaxWidth pixels long (a quarter of the map when 0), in its corner.
        /// </summary>
        private void PaintScaleBar(Graphics g)
        {
            ScaleBar bar = m_scaleBar;
            int maxWidth = bar.MaxWidth > 0 ? Math.Min(bar.MaxWidth, m_width - 20) : m_width / 4;
            double metres = ConvertDistance(ToMapDistance(maxWidth), m_mapUnit, MeasureUnit.Meter);
            bool imperial = bar.BarUnit == UnitSystem.Imperial;
            double unitMetres = imperial ? 1609.344 : 1000;
            string unit = imperial ? bar.MilesString : bar.KilometersString;
            double value = ScaleBarRound(metres / unitMetres);
            if (value < 1)
            {
                unitMetres = imperial ? 0.3048 : 1;
                unit = imperial ? bar.FeetString : bar.MetersString;
                value = ScaleBarRound(metres / unitMetres);
            }
            if (value < 1 || maxWidth <= 0)
                return;
            float length = (float)(value * unitMetres / metres * maxWidth);
            string text = value + " " + unit;
            using (System.Drawing.Font font = bar.Font.ToGdiFont())
            {
                SizeF textSize = g.MeasureString(text, font);
                float height = 6 + textSize.Height;
                bool left = bar.Position == ScaleBarPosition.TopLeft || bar.Position == ScaleBarPosition.BottomLeft;
                bool top = bar.Position == ScaleBarPosition.TopLeft || bar.Position == ScaleBarPosition.TopRight;
                float x = left ? 10 : m_width - 10 - Math.Max(length, textSize.Width);
                float y = top ? 10 : m_height - 10 - height;
                RectangleF rect = new RectangleF(x, y + textSize.Height, length, 6);
                using (Brush brush = bar.Symbol.CreateBrush())
                {
                    if (brush != null)
                        g.FillRectangle(brush, rect);
                }
                using (Pen pen = bar.Symbol.CreatePen())
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                using (Brush textBrush = new SolidBrush(bar.Font.Color))
                    g.DrawString(text, font, textBrush, x, y);
            }
        }

        private void AddMapShapes()
        {
            if (MapShapesCreated && !m_drawShapes.Contains(m_mapShapes))
                m_drawShapes.Insert(0, m_mapShapes);
        }

        /// <summary>Hands other map shapes (the animation layer's) to the next draw, over the map's own.</summary>
        internal void AddMapShapes(MapShapes shapes)
        {
            if (!m_drawShapes.Contains(shapes))
                m_drawShapes.Add(shapes);
        }

        private void RemoveMapShapes()
        {
            m_drawShapes.Clear();
        }

        public void DrawPoint(double x, double y, Symbol symbol)
        {
            m_pending.Add(g => { PointF p = ToPixel(x, y); symbol.DrawMarker(g, p.X, p.Y); });
        }

        public void DrawLine(double x1, double y1, double x2, double y2, Symbol symbol)
        {
            m_pending.Add(g => { using (Pen pen = symbol.CreatePen()) g.DrawLine(pen, ToPixel(x1, y1), ToPixel(x2, y2)); });
        }

        public void DrawRectangle(double left, double top, double right, double bottom, Symbol symbol)
        {
            DrawShape(new Rectangle(left, top, right, bottom), symbol);
        }

        /// <summary>The ellipse inside the rectangle, as a polygon so that it turns with the view.</summary>
        public void DrawEllipse(double left, double top, double right, double bottom, Symbol symbol)
        {
            DrawShape(Shape.EllipseRing((left + right) / 2, (top + bottom) / 2, (right - left) / 2, (top - bottom) / 2), symbol);
        }

        /// <summary>The text with its top left corner at the map point.</summary>
        public void DrawString(double x, double y, string text, Font font)
        {
            m_pending.Add(g => { PointF p = ToPixel(x, y); DrawText(g, text, font, p.X, p.Y, false); });
        }

        /// <summary>A Shape, Points, Rectangle or Point in map coordinates.</summary>
        public void DrawShape(object shape, Symbol symbol)
        {
            Shape s = DynamicLayer.ToShape(shape);
            m_pending.Add(g => DrawShape(g, s, symbol));
        }

        /// <summary>The text centred on a point inside the shape.</summary>
        public void DrawLabel(string text, object shape, Font font)
        {
            Coordinate c = DynamicLayer.ToShape(shape).ToGeometry().InteriorPoint.Coordinate;
            m_pending.Add(g => { PointF p = ToPixel(c.X, c.Y); DrawText(g, text, font, p.X, p.Y, true); });
        }
    }
}
