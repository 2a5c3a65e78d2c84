/*
 * Renders maps off screen with GetBitmap and checks pixel colours. The cases are layer fills and
 * holes, the scale bar, drawing from the AfterMapDraw handler, and MapShapes opacity and
 * visibility. NewMap fixes a 200 x 200 client area and view so that At can turn map coordinates
 * into pixels. The extent is set after AddLayer so that the fixed view is the one the tests rely
 * on.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace MireVo.Tests
{
    public class DrawingTests
    {
        /// <summary>A 200 x 200 map showing (-5, -5)-(45, 45): 4 pixels a unit, map (x, y) at pixel (4x + 20, 180 - 4y).</summary>
        internal static Windows.Map NewMap(params string[] layers)
        {
            Windows.Map map = new Windows.Map { BorderStyle = System.Windows.Forms.BorderStyle.None, ClientSize = new Size(200, 200) };
            foreach (string name in layers)
                map.AddLayer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name + ".shp"));
            map.Extent = new Rectangle(-5, 45, 45, -5);
            return map;
        }

        private static Color At(Bitmap bmp, double x, double y)
        {
            // For example, map (5, 5) lands on pixel (40, 160) and map (25, 22) on pixel (120,
            // 92).
            return bmp.GetPixel((int)(4 * x + 20), (int)(180 - 4 * y));
        }

        [Fact]
        public void PolygonLayerIsFilledInsideAndHolesShowTheBackColour()
        {
            Windows.Map map = NewMap("polygons");
            map[0].Symbol.FillColor = Color.Red;
            map.BackColor = Color.White;
            Bitmap bmp = map.GetBitmap(200, 200);
            Assert.Equal(Color.Red.ToArgb(), At(bmp, 5, 5).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), At(bmp, 25, 22).ToArgb());
            Assert.Equal(Color.White.ToArgb(), At(bmp, 15, 5).ToArgb());
            Assert.Equal(Color.White.ToArgb(), At(bmp, 15, 30).ToArgb());
        }

        /// <summary>
        /// Counts only pixels whose ARGB equals the colour exactly, so blended edge pixels are not
        /// counted.
        /// </summary>
        private static int Colored(Bitmap bmp, Color color)
        {
            int n = 0;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (bmp.GetPixel(x, y).ToArgb() == color.ToArgb())
                        n++;
            return n;
        }

        [Fact]
        public void ScaleBarIsDrawnOnlyWhenVisible()
        {
            Windows.Map map = NewMap();
            map.ScaleBar.Symbol.FillColor = Color.Lime;
            map.ScaleBar.BarUnit = UnitSystem.Metric;
            // The scale bar is hidden by default, so no lime pixel appears until Visible is set;
            // pixel (140, 187) lies near the bottom right corner.
            Assert.Equal(0, Colored(map.GetBitmap(200, 200), Color.Lime));
            map.ScaleBar.Visible = true;
            Bitmap bmp = map.GetBitmap(200, 200);
            Assert.True(Colored(bmp, Color.Lime) > 50);
            Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(140, 187).ToArgb());
        }

        [Fact]
        public void DrawCallsFromAfterMapDrawLandInTheBitmap()
        {
            Windows.Map map = NewMap("polygons");
            Symbol symbol = new Symbol { Size = 9, FillColor = Color.Blue, LineColor = Color.Blue };
            // The handler runs inside GetBitmap's render, so its draw calls use map coordinates:
            // (15, 5) is pixel (80, 160), and the line at y = 40 crosses pixel (100, 20).
            map.AfterMapDraw += (s, e) =>
            {
                map.DrawPoint(15, 5, symbol);
                map.DrawLine(0, 40, 30, 40, symbol);
            };
            Bitmap bmp = map.GetBitmap(200, 200);
            Assert.Equal(Color.Blue.ToArgb(), At(bmp, 15, 5).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), At(bmp, 20, 40).ToArgb());
        }

        [Fact]
        public void MapShapesDrawWithTheirOpacityAndOnlyWhenVisible()
        {
            Windows.Map map = NewMap();
            Points box = new Points(ShapeType.Box);
            box.Add(0, 10);
            box.Add(10, 0);
            map.MapShapes.Add(box, "", "").Symbol.FillColor = Color.Black;
            // Black at 0.5 opacity over the white background blends to about 128 in each channel,
            // hence the 120 to 135 range.
            map.MapShapes.Opacity = 0.5;
            Color half = At(map.GetBitmap(200, 200), 5, 5);
            Assert.InRange(half.R, 120, 135);
            map.MapShapes.Visible = false;
            Assert.Equal(Color.White.ToArgb(), At(map.GetBitmap(200, 200), 5, 5).ToArgb());
        }
    }
}
