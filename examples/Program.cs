/*
 * Builds a window in which a map fills the space left by a legend on the left and a tool list at
 * the top. Each shapefile path in the arguments is loaded as a layer, and the legend is then
 * filled from the layers that opened. Changing the list's selection sets the map's active tool.
 * Every tool and scale event goes to Print, which writes one invariant-culture line to standard
 * output. Application.Run blocks until the window closes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using MireVo.Windows;

namespace MireVo.Example
{
    /// <summary>
    /// A window with a Map and its Legend: the shapefiles named on the command line are loaded, the
    /// list above the map picks the map tool, and each tool event is written to standard output
    /// with its map coordinates.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Windows Forms controls need the single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Form form = new Form { Text = "MireVo example", ClientSize = new Size(800, 560) };
            Windows.Map map = new Windows.Map { Dock = DockStyle.Fill };
            Legend legend = new Legend { Dock = DockStyle.Left, Width = 180 };
            ComboBox tools = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            foreach (MapTool tool in Enum.GetValues(typeof(MapTool)))
                tools.Items.Add(tool);
            // The initial selection is set before the handler is attached, so setting it does not
            // write back to the map.
            tools.SelectedItem = map.MapTool;
            tools.SelectedIndexChanged += (s, e) => map.MapTool = (MapTool)tools.SelectedItem;
            // The fill-docked map is added first, so the legend and list added after it take their
            // edges and the map keeps what is left.
            form.Controls.Add(map);
            form.Controls.Add(legend);
            form.Controls.Add(tools);

            foreach (string file in args)
            {
                // A file that cannot be opened is reported and skipped, and the remaining files
                // still load.
                try
                {
                    map.AddLayer(file);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Cannot open " + file + ": " + ex.Message);
                }
            }
            map.ScaleBar.Visible = true;
            // Populated after loading, so the legend lists every layer that opened.
            legend.Populate(map);

            map.PointTool += (s, e) => Print("Point", e.Point);
            map.InfoTool += (s, e) => Print("Info", e.InfoPoint);
            map.PanToolClick += (s, e) => Print("PanToolClick", e.Point);
            map.LineToolMove += (s, e) => Print("LineToolMove", e.Line);
            map.LineToolFinished += (s, e) => Print("LineToolFinished", e.Line);
            map.PolylineToolMove += (s, e) => Print("PolylineToolMove", e.Polyline);
            map.PolylineToolFinished += (s, e) => Print("PolylineToolFinished", e.Polyline);
            map.DistanceToolMove += (s, e) => Print("DistanceToolMove", e.Polyline, "distance", e.Distance);
            map.DistanceToolFinished += (s, e) => Print("DistanceToolFinished", e.Polyline, "distance", e.Distance);
            map.RectangleToolMove += (s, e) => Print("RectangleToolMove", e.Rectangle);
            map.RectangleToolFinished += (s, e) => Print("RectangleToolFinished", e.Rectangle);
            // Circles are printed as their extent's center plus the radius, not as a list of
            // points.
            map.CircleToolMove += (s, e) => Print("CircleToolMove", e.Circle.Extent.Center, "radius", e.Radius);
            map.CircleToolFinished += (s, e) => Print("CircleToolFinished", e.Circle.Extent.Center, "radius", e.Radius);
            map.PolygonToolMove += (s, e) => Print("PolygonToolMove", e.Polygon);
            map.PolygonToolFinished += (s, e) => Print("PolygonToolFinished", e.Polygon);
            // Reports the corners of the new extent and the scale, both read from the map when the
            // event fires.
            map.MapScaleChanged += (s, e) => Print("MapScaleChanged", map.Extent, "scale", map.MapScale);
            Application.Run(form);
        }

        /// <summary>One line: the event's name, its points or rectangle, and a value when given.</summary>
        private static void Print(string name, object where, string valueName = null, double value = 0)
        {
            StringBuilder line = new StringBuilder(name);
            // A Rectangle prints as its top-left then its bottom-right corner; anything else must
            // be enumerable, or the cast below throws.
            if (where is Point)
                Append(line, (Point)where);
            else if (where is Rectangle)
            {
                Rectangle r = (Rectangle)where;
                Append(line, new Point(r.Left, r.Top));
                Append(line, new Point(r.Right, r.Bottom));
            }
            else
            {
                // A Shape enumerates its parts, a part (Points) its points.
                foreach (object item in (IEnumerable)where)
                {
                    if (item is Points)
                        foreach (Point p in (Points)item)
                            Append(line, p);
                    else
                        Append(line, (Point)item);
                }
            }
            if (valueName != null)
                line.Append(string.Format(CultureInfo.InvariantCulture, " {0} {1:0.####}", valueName, value));
            Console.WriteLine(line);
        }

        private static void Append(StringBuilder line, Point p)
        {
            line.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.####}, {1:0.####})", p.X, p.Y));
        }
    }
}
