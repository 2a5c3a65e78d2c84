/*
 * Drives the Legend control. It fills the legend from a map's layers on a later timer tick, draws
 * symbol icons, and keeps entries, tree nodes and image list in step through Add, Insert, Remove
 * and symbol changes. Field reads private fields by reflection, and Tick runs OnPopulateTimer
 * directly, so no real timer is needed. MapOfThreeLayers adds points, lines and polygons in that
 * order, which the text assertions rely on.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MireVo;
using Xunit;

namespace MireVo.Tests
{
    using Legend = MireVo.Windows.Legend;

    public class LegendTests
    {
        private static MireVo.Windows.Map MapOfThreeLayers()
        {
            MireVo.Windows.Map map = new MireVo.Windows.Map();
            foreach (string name in new[] { "points", "lines", "polygons" })
                map.AddLayer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name + ".shp"));
            return map;
        }

        /// <summary>
        /// Reads a private instance field by name; if the field is renamed, GetField returns null
        /// and this throws NullReferenceException.
        /// </summary>
        private static T Field<T>(Legend legend, string name)
        {
            return (T)typeof(Legend).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(legend);
        }

        /// <summary>One tick of the control's populate timer.</summary>
        private static void Tick(Legend legend)
        {
            // Invoke wraps any exception thrown by the handler in TargetInvocationException.
            typeof(Legend).GetMethod("OnPopulateTimer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(legend, new object[] { null, EventArgs.Empty });
        }

        private static string[] Texts(Legend legend)
        {
            return Enumerable.Range(0, legend.Count).Select(i => legend[i].Text).ToArray();
        }

        [Fact]
        public void PopulateListsTheMapsLayersOnTheNextTick()
        {
            MireVo.Windows.Map map = MapOfThreeLayers();
            Legend legend = new Legend();
            legend.CreateControl();
            // Populate only schedules the work: nothing is listed until a tick. The entries then
            // share the layers' own Symbol objects and get one tree node and one icon each.
            legend.Populate(map);
            Assert.Equal(0, legend.Count);
            Tick(legend);
            Assert.Equal(new[] { "points", "lines", "polygons" }, Texts(legend));
            Assert.Same(map[2].Symbol, legend[2].Symbol);
            Assert.Equal(MireVo.LayerType.Line, legend[1].LayerType);
            Assert.Equal(3, Field<TreeView>(legend, "tree").Nodes.Count);
            Assert.Equal(3, Field<ImageList>(legend, "images").Images.Count);
        }

        [Fact]
        public void PopulateAllAlsoListsLayersOutsideTheView()
        {
            MireVo.Windows.Map map = MapOfThreeLayers();
            // The view 100..110 lies far from the layers' data, so Populate lists none of them;
            // PopulateAll lists every layer regardless of the view.
            map.Extent = new MireVo.Rectangle(100, 110, 110, 100);
            Legend legend = new Legend();
            legend.Populate(map);
            Tick(legend);
            Assert.Equal(0, legend.Count);
            legend.PopulateAll(map);
            Tick(legend);
            Assert.Equal(3, legend.Count);
        }

        [Fact]
        public void IconsCarryTheSymbolsColours()
        {
            // On a 20 x 16 white icon the polygon is filled red at the centre with a blue outline
            // at x = 2, and the corner stays background. A line is blue across the middle row
            // only, and a size 9 point is red at its centre.
            Symbol symbol = new Symbol { Size = 3, FillColor = Color.Red, LineColor = Color.Blue };
            Bitmap polygon = (Bitmap)symbol.CreateIcon(MireVo.LayerType.Polygon, 20, 16, Color.White);
            Assert.Equal(Color.Red.ToArgb(), polygon.GetPixel(10, 8).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), polygon.GetPixel(2, 8).ToArgb());
            Assert.Equal(Color.White.ToArgb(), polygon.GetPixel(0, 0).ToArgb());
            Bitmap line = (Bitmap)symbol.CreateIcon(MireVo.LayerType.Line, 20, 16, Color.White);
            Assert.Equal(Color.Blue.ToArgb(), line.GetPixel(10, 8).ToArgb());
            Assert.Equal(Color.White.ToArgb(), line.GetPixel(10, 2).ToArgb());
            symbol.Size = 9;
            Bitmap point = (Bitmap)symbol.CreateIcon(MireVo.LayerType.Point, 20, 16, Color.White);
            Assert.Equal(Color.Red.ToArgb(), point.GetPixel(10, 8).ToArgb());
            Assert.Equal(Color.White.ToArgb(), point.GetPixel(1, 1).ToArgb());
        }

        [Fact]
        public void ControlIconsFollowTheIconSize()
        {
            Legend legend = new Legend { BackColor = Color.White };
            // The third argument colours the icon's middle; changing IconWidth redraws the image
            // list at 32 x 16 on the control's BackColor.
            legend.Add("Lakes", Color.Navy, Color.Aqua);
            legend.IconWidth = 32;
            Bitmap icon = (Bitmap)Field<ImageList>(legend, "images").Images[0];
            Assert.Equal(new Size(32, 16), icon.Size);
            Assert.Equal(Color.Aqua.ToArgb(), icon.GetPixel(16, 8).ToArgb());
            Assert.Equal(Color.White.ToArgb(), icon.GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void RemoveAndInsertShiftTheEntries()
        {
            Legend legend = new Legend();
            legend.Add("a");
            legend.Add("b");
            legend.Add("c");
            // Removing index 1 shifts c down to 1, and Insert(1) pushes it back to 2. Setting Text
            // on the returned item also renames the matching tree node. With three entries, index
            // 3 is past the end.
            legend.Remove(1);
            Assert.Equal(new[] { "a", "c" }, Texts(legend));
            MireVo.Windows.LegendItem item = legend.Insert(1);
            item.Text = "x";
            Assert.Equal(new[] { "a", "x", "c" }, Texts(legend));
            Assert.Equal("x", Field<TreeView>(legend, "tree").Nodes[1].Text);
            Assert.Throws<ArgumentOutOfRangeException>(() => legend.Remove(3));
        }

        [Fact]
        public void TextOnlyEntryHasNoImage()
        {
            Legend legend = new Legend();
            // A text-only entry has no symbol, so its node gets ImageIndex -1 and the image list
            // holds only the Roads icon at 0; assigning a symbol later adds a second image.
            legend.Add("Heading");
            legend.Add("Roads", MireVo.LayerType.Line, new Symbol());
            Assert.False(legend[0].IsSymbolSet());
            Assert.Null(legend[0].Symbol);
            TreeView tree = Field<TreeView>(legend, "tree");
            Assert.Single(Field<ImageList>(legend, "images").Images);
            Assert.Equal(new[] { -1, 0 }, new[] { tree.Nodes[0].ImageIndex, tree.Nodes[1].ImageIndex });
            legend[0].Symbol = new Symbol();
            Assert.Equal(2, Field<ImageList>(legend, "images").Images.Count);
        }
    }
}
