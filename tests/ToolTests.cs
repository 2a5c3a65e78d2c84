/*
 * Tests the map control's mouse tools by calling its protected OnMouse handlers directly with
 * events built from map coordinates. MouseMap sets a borderless 200 by 200 client area over the
 * extent (-5,-5) to (45,45), so one map unit spans 4 pixels and integer map points land on whole
 * pixels. Each test chooses a MapTool, replays a gesture, and checks either the tool's event
 * arguments or the resulting extent and scale.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace MireVo.Tests
{
    public class ToolTests
    {
        /// <summary>A map of (-5, -5)-(45, 45) whose mouse methods take map points.</summary>
        private class MouseMap : Windows.Map
        {
            public MouseMap()
            {
                BorderStyle = BorderStyle.None;
                ClientSize = new Size(200, 200);
                Extent = new Rectangle(-5, 45, 45, -5);
            }

            private MouseEventArgs At(MouseButtons button, double x, double y, int delta = 0)
            {
                // For example, (5,10) maps to pixel (40,140): x is (5+5)*4, and y is (45-10)*4.
                Point p = FromMapPoint(new Point(x, y));
                return new MouseEventArgs(button, 1, (int)Math.Round(p.X), (int)Math.Round(p.Y), delta);
            }

            /// <summary>Presses the left button at the first map point, moves through the others and lets go at the last.</summary>
            public void Drag(params double[] xy)
            {
                // xy holds x,y pairs and needs at least one pair. With a single pair, the press
                // and release happen at the same spot with no move in between.
                OnMouseDown(At(MouseButtons.Left, xy[0], xy[1]));
                for (int i = 2; i < xy.Length; i += 2)
                    OnMouseMove(At(MouseButtons.Left, xy[i], xy[i + 1]));
                OnMouseUp(At(MouseButtons.Left, xy[xy.Length - 2], xy[xy.Length - 1]));
            }

            /// <summary>Clicks each map point in turn, then double-clicks the last.</summary>
            public void ClickThrough(params double[] xy)
            {
                for (int i = 0; i < xy.Length; i += 2)
                    Drag(xy[i], xy[i + 1], xy[i], xy[i + 1]);
                OnDoubleClick(EventArgs.Empty);
            }

            /// <summary>Presses the left button at one point, moves to the other and presses the right button there.</summary>
            public void DragAndCancel(double x1, double y1, double x2, double y2)
            {
                OnMouseDown(At(MouseButtons.Left, x1, y1));
                OnMouseMove(At(MouseButtons.Left, x2, y2));
                // The right button is pressed while the left is still held, and the left is
                // released only after that, which tests that the drag is cancelled before it can
                // finish.
                OnMouseDown(At(MouseButtons.Right, x2, y2));
                OnMouseUp(At(MouseButtons.Left, x2, y2));
            }

            public void Wheel(int delta)
            {
                // The wheel is turned over map point (20,20). A delta of 120 is one notch.
                OnMouseWheel(At(MouseButtons.None, 20, 20, delta));
            }
        }

        private static void AssertPoints(Points points, params double[] xy)
        {
            // Checks both the vertex count and each coordinate to 6 decimal places, reading
            // m_coords directly.
            Assert.Equal(xy.Length / 2, points.m_coords.Count);
            for (int i = 0; i < xy.Length; i += 2)
            {
                Assert.Equal(xy[i], points.m_coords[i / 2].X, 6);
                Assert.Equal(xy[i + 1], points.m_coords[i / 2].Y, 6);
            }
        }

        [Fact]
        public void ClickToolsRaiseTheirEventsAtTheClickedMapPoint()
        {
            MouseMap map = new MouseMap();
            Point point = null, info = null, pan = null;
            map.PointTool += (s, e) => point = e.Point;
            map.InfoTool += (s, e) => info = e.InfoPoint;
            map.PanToolClick += (s, e) => pan = e.Point;
            map.MapTool = Windows.MapTool.Point;
            map.Drag(5, 10);
            map.MapTool = Windows.MapTool.Info;
            map.Drag(15, 30);
            map.MapTool = Windows.MapTool.Pan;
            map.Drag(25, 5);
            // Point, Info and Pan each report the map point where the button was pressed, with no
            // drag between.
            Assert.Equal(new[] { 5.0, 10, 15, 30, 25, 5 }, new[] { point.X, point.Y, info.X, info.Y, pan.X, pan.Y });
        }

        [Fact]
        public void DragToolsRaiseMoveAndFinishedWithTheDraggedShape()
        {
            MouseMap map = new MouseMap();
            Points line = null;
            Rectangle rect = null;
            Windows.CircleToolEventArgs circle = null;
            int moves = 0;
            map.LineToolMove += (s, e) => moves++;
            map.LineToolFinished += (s, e) => line = e.Line;
            map.RectangleToolFinished += (s, e) => rect = e.Rectangle;
            map.CircleToolFinished += (s, e) => circle = e;
            map.MapTool = Windows.MapTool.Line;
            // The drag has two moves, through (5,5) and (10,20). Each move raises LineToolMove,
            // but the finished line keeps only the press and release points.
            map.Drag(0, 0, 5, 5, 10, 20);
            map.MapTool = Windows.MapTool.Rectangle;
            // The rectangle is dragged from lower right to upper left, and the result is
            // normalised so that Left is at most Right and Top is at least Bottom.
            map.Drag(20, 10, 0, 30);
            map.MapTool = Windows.MapTool.Circle;
            // The centre is at the press point (10,10). The release at (13,14) gives a radius of
            // sqrt(3*3+4*4) = 5, so the extent runs from 5 to 15 on both axes.
            map.Drag(10, 10, 13, 14);
            Assert.Equal(2, moves);
            AssertPoints(line, 0, 0, 10, 20);
            Assert.Equal(new[] { 0.0, 30, 20, 10 }, new[] { rect.Left, rect.Top, rect.Right, rect.Bottom });
            Assert.Equal(5, circle.Radius, 6);
            Assert.Equal(new[] { 5.0, 15, 15, 5 }, new[] { circle.Circle.Extent.Left, circle.Circle.Extent.Top, circle.Circle.Extent.Right, circle.Circle.Extent.Bottom });
        }

        [Fact]
        public void VertexToolsFinishOnDoubleClick()
        {
            MouseMap map = new MouseMap();
            Polyline polyline = null;
            Polygon polygon = null;
            Windows.DistanceToolEventArgs distance = null;
            map.PolylineToolFinished += (s, e) => polyline = e.Polyline;
            map.PolygonToolFinished += (s, e) => polygon = e.Polygon;
            map.DistanceToolFinished += (s, e) => distance = e;
            map.MapTool = Windows.MapTool.Polyline;
            // Three clicks give three vertices, so the closing double-click adds no vertex of its
            // own.
            map.ClickThrough(0, 0, 10, 0, 10, 10);
            map.MapTool = Windows.MapTool.Polygon;
            map.ClickThrough(0, 0, 10, 0, 10, 10);
            map.MapTool = Windows.MapTool.Distance;
            map.ClickThrough(0, 0, 3, 4);
            AssertPoints(polyline.m_parts[0], 0, 0, 10, 0, 10, 10);
            // The polygon ring is closed by repeating its first vertex.
            AssertPoints(polygon.m_parts[0], 0, 0, 10, 0, 10, 10, 0, 0);
            // The line from (0,0) to (3,4) has a length of 5.
            Assert.Equal(5, distance.Polyline.Length, 6);
        }

        [Fact]
        public void RightButtonCancelsADrag()
        {
            MouseMap map = new MouseMap();
            bool finished = false;
            map.LineToolFinished += (s, e) => finished = true;
            map.MapTool = Windows.MapTool.Line;
            map.DragAndCancel(0, 0, 5, 5);
            Assert.False(finished);
            // After the cancel the tool is ready again, and a full drag finishes normally.
            map.Drag(0, 0, 5, 5);
            Assert.True(finished);
        }

        [Fact]
        public void ViewToolsMoveTheView()
        {
            MouseMap map = new MouseMap();
            double scale = map.MapScale;
            map.MapTool = Windows.MapTool.Pan;
            // The view starts centred on (20,20). Dragging the content by (+5,+2) moves the centre
            // the opposite way, to (15,18).
            map.Drag(20, 20, 25, 22);
            Assert.Equal(new[] { 15.0, 18 }, new[] { map.Extent.Center.X, map.Extent.Center.Y });
            map.MapTool = Windows.MapTool.Center;
            map.Drag(10, 30);
            Assert.Equal(new[] { 10.0, 30 }, new[] { map.Extent.Center.X, map.Extent.Center.Y });
            map.MapTool = Windows.MapTool.ZoomOut;
            map.Drag(10, 30);
            // One ZoomOut click doubles MapScale, and one ZoomIn click halves it back.
            Assert.Equal(2 * scale, map.MapScale, 3);
            map.MapTool = Windows.MapTool.ZoomIn;
            map.Drag(10, 30);
            Assert.Equal(scale, map.MapScale, 3);
            map.Wheel(120);
            // One wheel notch zooms in by a factor of 2.
            Assert.Equal(scale / 2, map.MapScale, 3);
            // MapTool is still ZoomIn, so a drag zooms to the dragged box. The box is square, like
            // the client area, so the extent matches it exactly.
            map.Drag(0, 0, 20, 20);
            Assert.Equal(new[] { 0.0, 20, 20, 0 }, new[] { map.Extent.Left, map.Extent.Top, map.Extent.Right, map.Extent.Bottom });
        }
    }
}
