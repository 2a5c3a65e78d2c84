/*
 * Exercises the overlay collections of a Windows.Map. It covers saving and loading MapShapes as
 * text or file, hit testing, item identity across removals, labels, and the AnimationLayer's
 * GeoEvents with the animation timer. NewMap makes one map unit one pixel, so pixel tolerances
 * read as map distances until the extent changes. The animation tests place the map on a shown
 * form and use Pump to process window messages, and they check that the refresh events arrive on
 * the form's thread.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using MireVo;
using MireVo.Windows;
using Xunit;
using Point = MireVo.Point;

namespace MireVo.Tests
{
    public class MapShapesTests
    {
        /// <summary>A 100 x 100 pixel control showing the map square (0,0)-(100,100): a pixel is one unit.</summary>
        private static MireVo.Windows.Map NewMap()
        {
            MireVo.Windows.Map map = new MireVo.Windows.Map();
            map.Size = new Size(100, 100);
            map.Extent = new MireVo.Rectangle(0, 100, 100, 0);
            return map;
        }

        /// <summary>
        /// Builds the four corners counter-clockwise from the bottom left, without repeating the
        /// first corner.
        /// </summary>
        private static Shape Box(double left, double bottom, double right, double top)
        {
            Points ring = new Points(ShapeType.Polygon);
            ring.Add(left, bottom);
            ring.Add(right, bottom);
            ring.Add(right, top);
            ring.Add(left, top);
            Shape shape = new Shape(ShapeType.Polygon);
            shape.Add(ring);
            return shape;
        }

        [Fact]
        public void SaveToStringAndLoadFromStringKeepEveryItem()
        {
            MapShapes shapes = NewMap().MapShapes;
            shapes.Add(new Point(3, 4), "dot");
            MapShape box = shapes.Add(Box(10, 10, 20, 30), "box", "T1");
            box.Symbol.Size = 7;
            box.Symbol.FillColor = Color.FromArgb(255, 10, 20, 30);
            box.Symbol.LineColor = Color.FromArgb(128, 40, 50, 60);
            box.Symbol.FillStyle = FillStyle.Cross;
            box.Font.Size = 17;
            // The collection-level Opacity and Visible are saved too, and the line colour with
            // alpha 128 must keep its alpha.
            shapes.Opacity = 0.25;
            shapes.Visible = false;

            MapShapes loaded = NewMap().MapShapes;
            // The item already in loaded must be replaced, not kept, so the count is 2 rather than
            // 3.
            loaded.Add(new Point(0, 0));
            loaded.LoadFromString(shapes.SaveToString());

            Assert.Equal(2, loaded.Count);
            Assert.Equal(0.25, loaded.Opacity);
            Assert.False(loaded.Visible);
            // The point was added without a tag, which loads as an empty string.
            MapShape dot = loaded.get_Item(0), copy = loaded.get_Item(1);
            Assert.Equal(new[] { "dot", "" }, new[] { dot.Label, dot.Tag });
            Assert.Equal(ShapeType.Point, dot.Shape.ShapeType);
            Assert.Equal(new[] { "box", "T1" }, new[] { copy.Label, copy.Tag });
            Assert.Equal(box.Shape.ShapeData, copy.Shape.ShapeData);
            Assert.Equal(7, copy.Symbol.Size);
            Assert.Equal(box.Symbol.FillColor.ToArgb(), copy.Symbol.FillColor.ToArgb());
            Assert.Equal(box.Symbol.LineColor.ToArgb(), copy.Symbol.LineColor.ToArgb());
            Assert.Equal(FillStyle.Cross, copy.Symbol.FillStyle);
            Assert.Equal(17, copy.Font.Size);
        }

        [Fact]
        public void SaveAndLoadThroughAFile()
        {
            // A fresh GUID name keeps each run from meeting an earlier file; the file is deleted
            // before the assertion.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".msh");
            MapShapes shapes = NewMap().MapShapes;
            shapes.Add(Box(0, 0, 1, 1), "a", "b");
            shapes.Save(path);
            MapShapes loaded = NewMap().MapShapes;
            loaded.Load(path);
            File.Delete(path);
            Assert.Equal("b", loaded.get_Item(0).Tag);
        }

        [Fact]
        public void LoadOfAMissingFileAndOfTextThatIsNotBase64Fail()
        {
            MapShapes shapes = NewMap().MapShapes;
            Assert.Throws<FileNotFoundException>(() => shapes.Load(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".msh")));
            // The saved text is base64, so text outside that alphabet fails to decode with
            // FormatException.
            Assert.Throws<FormatException>(() => shapes.LoadFromString("not base64!"));
        }

        [Fact]
        public void IdentifyFindsAShapeWithinThePixelsThroughTheView()
        {
            MireVo.Windows.Map map = NewMap();
            map.MapShapes.Add(new Point(90, 90), "far");
            map.MapShapes.Add(Box(10, 10, 20, 20), "box");
            // Point (23, 15) is 3 units right of the box edge at x = 20. At one unit a pixel, a
            // 4-pixel tolerance reaches it and 2 does not. Doubling the extent to 200 units makes
            // 2 pixels span 4 units, so index 1, the box, is found.
            Assert.Equal("box", map.MapShapes.Identify(new Point(23, 15), 4).Label);
            Assert.Null(map.MapShapes.Identify(new Point(23, 15), 2));
            map.Extent = new MireVo.Rectangle(0, 200, 200, 0);
            Assert.Equal(1, map.MapShapes.IdentifyIndex(new Point(23, 15), 2));
        }

        [Fact]
        public void AMapShapeStaysOnItsItemWhenOthersAreRemoved()
        {
            MapShapes shapes = NewMap().MapShapes;
            shapes.Add(new Point(1, 1), "first");
            MapShape second = shapes.Add(new Point(2, 2), "second", "two");
            shapes.Add(new Point(3, 3), "third");
            // A MapShape follows its item's ID, not its index. After index 0 is removed, the same
            // ID sits at index 0 and edits through second land there. Once the collection is
            // cleared the ID is gone, and reading Label throws.
            int id = shapes.GetID(1);
            shapes.Remove(0);
            Assert.Equal(2, shapes.Count);
            Assert.Equal(id, shapes.GetID(0));
            Assert.Equal("second", second.Label);
            second.Label = "moved";
            Assert.Equal("moved", shapes.get_Item(0).Label);
            shapes.Clear();
            Assert.Equal(0, shapes.Count);
            Assert.Throws<ArgumentOutOfRangeException>(() => second.Label);
        }

        [Fact]
        public void AnimationLayerFindsEventsByTagIgnoringCase()
        {
            AnimationLayer layer = NewMap().AnimationLayer;
            layer.Add(new GeoEvent(new Point(5, 5)) { Tag = "Truck", Label = "t" });
            layer.Add(new GeoEvent(new Point(50, 50)) { Tag = "Bus" });
            // FindEvent compares tags ignoring case and returns null when none match. Assigning
            // layer[0] replaces Truck with Car at (70, 70), which Identify from (71, 70) with a
            // 2-pixel tolerance finds.
            Assert.Equal("t", layer.FindEvent("TRUCK").Label);
            Assert.Null(layer.FindEvent("car"));
            layer[0] = new GeoEvent(new Point(70, 70)) { Tag = "Car" };
            Assert.Equal("Car", layer.Identify(new Point(71, 70), 2).Tag);
            layer.Remove(1);
            Assert.Equal(1, layer.Count);
        }

        [Fact]
        public void AGeoEventIsDrawnInGetBitmapWhileTheLayerIsVisible()
        {
            MireVo.Windows.Map map = NewMap();
            GeoEvent geoEvent = new GeoEvent(Box(40, 40, 60, 60));
            geoEvent.Symbol.FillColor = Color.Red;
            map.AnimationLayer.Add(geoEvent);
            // The red box covers pixels 40 to 60 and the rest stays the white background; hiding
            // the layer leaves the centre white as well.
            using (Bitmap bitmap = map.GetBitmap(100, 100))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(10, 10).ToArgb());
            }
            map.AnimationLayer.Visible = false;
            using (Bitmap bitmap = map.GetBitmap(100, 100))
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
        }

        [Fact]
        public void StartAnimationRaisesRefreshAtTheIntervalAndStopAnimationStopsIt()
        {
            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                MireVo.Windows.Map map = NewMap();
                form.Controls.Add(map);
                form.Show();
                int count = 0;
                int otherThreads = 0;
                map.RefreshAnimationLayer += (s, e) =>
                {
                    Interlocked.Increment(ref count);
                    if (map.InvokeRequired)
                        Interlocked.Increment(ref otherThreads);
                };
                // StartAnimation raises the event once straight away, before any tick. At 50 ms,
                // up to about twelve ticks fit in 600 ms, of which at least three must arrive,
                // each on the form's thread.
                map.StartAnimation(50);
                Assert.Equal(1, count);
                Pump(600);
                Assert.True(count >= 3, "raised " + count + " times");
                Assert.Equal(0, otherThreads);
                map.StopAnimation();
                // The first 100 ms lets a tick already queued arrive; after that the count must
                // stay still.
                Pump(100);
                int stopped = count;
                Pump(300);
                Assert.Equal(stopped, count);
            }
        }

        [Fact]
        public void StopAnimationInTheRefreshHandlerEndsTheEvents()
        {
            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                MireVo.Windows.Map map = NewMap();
                form.Controls.Add(map);
                form.Show();
                int count = 0;
                // Stopping inside the third event must prevent any later event, so the count is
                // exactly 3.
                map.RefreshAnimationLayer += (s, e) => { if (Interlocked.Increment(ref count) == 3) map.StopAnimation(); };
                map.StartAnimation(20);
                Pump(600);
                Assert.Equal(3, count);
            }
        }

        [Fact]
        public void APolygonsLabelIsDrawnInsideIt()
        {
            MireVo.Windows.Map map = NewMap();
            MapShape box = map.MapShapes.Add(Box(20, 20, 80, 80), "WWWW");
            box.Symbol.FillColor = Color.Yellow;
            int text = 0;
            // Counts non-yellow pixels in the inner 50 x 50 square of the yellow box; more than 10
            // means the label's text was drawn there.
            using (Bitmap bitmap = map.GetBitmap(100, 100))
                for (int x = 25; x < 75; x++)
                    for (int y = 25; y < 75; y++)
                        if (bitmap.GetPixel(x, y).ToArgb() != Color.Yellow.ToArgb())
                            text++;
            Assert.True(text > 10, text + " text pixels");
        }

        /// <summary>
        /// Processes window messages for the given wall-clock time, sleeping 5 ms between passes,
        /// so timer messages are delivered while the test waits.
        /// </summary>
        private static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(5);
            }
        }
    }
}
