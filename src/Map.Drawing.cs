using System;
using System.Drawing;

namespace MireVo
{
    /// <summary>The engine map's drawing: an off-screen bitmap of Width x Height.</summary>
    internal partial class Map
    {
        private void InitDrawing()
        {
        }

        private void FreeDrawing()
        {
        }

        public Color BackColor
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool DrawBackColor
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public Map BackMap
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public SmoothingMode SmoothingMode
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public FontQuality FontQuality
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public int RefreshCount
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        internal void DrawMapHdc(IntPtr hdc, int x, int y, bool repaint)
        {
            throw new NotImplementedException();
        }

        internal IntPtr GetMapHdc()
        {
            throw new NotImplementedException();
        }

        internal void FillBackColor()
        {
            throw new NotImplementedException();
        }

        private void DrawScaleBar()
        {
            throw new NotImplementedException();
        }

        private void AddMapShapes()
        {
            throw new NotImplementedException();
        }

        private void RemoveMapShapes()
        {
            throw new NotImplementedException();
        }

        public void DrawPoint(double x, double y, Symbol symbol)
        {
            throw new NotImplementedException();
        }

        public void DrawLine(double x1, double y1, double x2, double y2, Symbol symbol)
        {
            throw new NotImplementedException();
        }

        public void DrawRectangle(double left, double top, double right, double bottom, Symbol symbol)
        {
            throw new NotImplementedException();
        }

        public void DrawEllipse(double left, double top, double right, double bottom, Symbol symbol)
        {
            throw new NotImplementedException();
        }

        public void DrawString(double x, double y, string text, Font font)
        {
            throw new NotImplementedException();
        }

        public void DrawShape(object shape, Symbol symbol)
        {
            throw new NotImplementedException();
        }

        public void DrawLabel(string text, object shape, Font font)
        {
            throw new NotImplementedException();
        }
    }
}
