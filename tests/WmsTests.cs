/*
 * Integration tests that need a WMS server running on the local machine, built from the test map.
 * They check how WmsCapabilities reads the service and layer titles, request URLs, queryable
 * flags, styles and bounding boxes, including a box inherited from a parent layer and the version
 * 1.1.1 form. They check that server exceptions, wrong content types, wrong root elements and
 * unreachable hosts come back as exceptions. They also check that WmsLayer images are drawn by
 * Map.GetBitmap, or fetched by GetMap, by comparing pixel colours at known map points.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using MireVo.Web;
using Xunit;

namespace MireVo.Tests
{
    /// <summary>Against the test WMS that tests/servers/wms.sh serves (MapServer over tests/wms/test.map).</summary>
    public class WmsTests
    {
        private const string Server = "http://127.0.0.1:8089/";
        /// <summary>
        /// The base URL ends in '?' so that request parameters can be appended to it.
        /// </summary>
        private const string MapServ = Server + "cgi-bin/mapserv?";

        [Fact]
        public void CapabilitiesListTheServedLayers()
        {
            WmsCapabilities caps = new WmsCapabilities(MapServ);
            Assert.Equal("MireVo test WMS", caps.ServiceTitle);
            Assert.Equal(MapServ, caps.MapUrl);
            // Both request URLs read from the capabilities equal the base URL given to the
            // constructor.
            Assert.Equal(MapServ, caps.FeatureInfoUrl);
            Assert.Equal(new[] { "polygons", "lines", "points" }, caps.Layers.Select(l => l.Name));
            Assert.Equal(new[] { "Test polygons", "Test lines", "Test points" }, caps.Layers.Select(l => l.Title));
            // Only the polygons layer is marked as queryable.
            Assert.Equal(new[] { true, false, false }, caps.Layers.Select(l => l.Queryable));
            Assert.Equal(new[] { "red", "blue" }, caps.Layers[0].Styles.Select(s => s.Name));
            Rectangle own = caps.Layers[0].GeoExtent;
            Assert.Equal(new[] { 0.0, 40, 30, 0 }, new[] { own.Left, own.Top, own.Right, own.Bottom });
            // The points layer has no box of its own: it takes the map's, through its group.
            Rectangle inherited = caps.Layers[2].GeoExtent;
            Assert.Equal(new[] { -10.0, 50, 40, -10 }, new[] { inherited.Left, inherited.Top, inherited.Right, inherited.Bottom });
            // A service that offers GetMap but no GetFeatureInfo still lists its layers.
            WmsCapabilities getMapOnly = new WmsCapabilities(Server + "getmap-only.xml?");
            // A missing GetFeatureInfo operation leaves an empty string rather than null.
            Assert.Equal(string.Empty, getMapOnly.FeatureInfoUrl);
            Assert.Equal("polygons", Assert.Single(getMapOnly.Layers).Name);
        }

        [Fact]
        public void VersionOneOneReadsTheLatLonBoundingBox()
        {
            // These URLs are tried with and without a trailing '&', so the parameters are appended
            // correctly in both cases.
            foreach (string url in new[] { MapServ + "VERSION=1.1.1&", MapServ + "VERSION=1.1.1" })
            {
                Rectangle extent = new WmsCapabilities(url).Layers[1].GeoExtent;
                Assert.Equal(new[] { 0.0, 45, 30, -5 }, new[] { extent.Left, extent.Top, extent.Right, extent.Bottom });
            }
        }

        [Theory]
        [InlineData(MapServ + "UPDATESEQUENCE=5&", "UPDATESEQUENCE parameter (5) is higher")]
        [InlineData(Server + "test.map?", "Invalid content type")]
        [InlineData(Server + "other.xml?", "Element not found: WMS_Capabilities")]
        public void BadAnswersRaiseTheirErrors(string url, string message)
        {
            // Assert.Throws needs the exact type Exception, so both the server's error reports and
            // the client's own checks surface as plain Exception with the text in Message.
            Assert.Contains(message, Assert.Throws<Exception>(() => new WmsCapabilities(url)).Message);
        }

        [Fact]
        public void NoServerAnswering()
        {
            // Nothing listens on port 1, so the connection failure comes back as a WebException.
            Assert.Throws<WebException>(() => new WmsCapabilities("http://127.0.0.1:1/wms?"));
        }

        [Fact]
        public void WmsLayerIsDrawnInGetBitmap()
        {
            Windows.Map map = DrawingTests.NewMap();
            map.BackColor = Color.White;
            WmsLayer wms = new WmsLayer(MapServ);
            wms.AddLayer("polygons");
            // A WMS layer is added to the map as an image layer.
            Assert.Equal(LayerType.Image, map.AddLayer(wms).LayerType);
            Bitmap bmp = map.GetBitmap(200, 200);
            // Map (x, y) lies at pixel (4x + 20, 180 - 4y): inside the West box, then between the boxes.
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bmp.GetPixel(40, 160).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(80, 160).ToArgb());
        }

        [Fact]
        public void WmsLayerOnAWebMercatorMapAsksForTheMapsSystem()
        {
            Windows.Map map = DrawingTests.NewMap();
            map.BackColor = Color.White;
            // The map uses the projected system built from code 3857, and its extent is given in
            // that system's units.
            CoordSystem mercator = new CoordSystem((CoordSystemCode)3857);
            map.CoordinateSystem = mercator;
            map.Extent = new Rectangle(-800000, 5300000, 4100000, -400000);
            WmsLayer wms = new WmsLayer(MapServ);
            wms.AddLayer("polygons");
            map.AddLayer(wms);
            Bitmap bmp = map.GetBitmap(200, 200);
            // Inside the West box, then in the North polygon's hole.
            Point west = map.FromMapPoint(mercator.FromWgs84(5, 5)), hole = map.FromMapPoint(mercator.FromWgs84(15, 30));
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bmp.GetPixel((int)west.X, (int)west.Y).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel((int)hole.X, (int)hole.Y).ToArgb());
        }

        [Fact]
        public void GetMapAsksForTheLayersStyle()
        {
            WmsLayer wms = new WmsLayer(MapServ);
            wms.AddLayer("polygons", "blue");
            // A 10 by 10 pixel image over a 10-unit box, drawn with the "blue" style. The using
            // block disposes the bitmap.
            using (Bitmap image = (Bitmap)wms.GetMap(new Rectangle(0, 10, 10, 0), 10, 10, null))
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), image.GetPixel(5, 5).ToArgb());
        }

        [Fact]
        public void GetMapOfAnUnknownLayerRaisesTheServersError()
        {
            WmsLayer wms = new WmsLayer(MapServ);
            wms.AddLayer("nothing");
            // The server's exception code for an unknown layer appears in the exception message.
            Assert.Contains("LayerNotDefined", Assert.Throws<Exception>(() => wms.GetMap(new Rectangle(0, 10, 10, 0), 10, 10, null)).Message);
        }
    }
}
