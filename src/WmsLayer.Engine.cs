using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace MireVo
{
    public partial class WmsLayer
    {
        private string m_serviceUrl;
        private List<string> m_layers;
        private List<string> m_styles;

        private void CreateIntObj()
        {
            m_serviceUrl = string.Empty;
            m_layers = new List<string>();
            m_styles = new List<string>();
        }

        private void FreeIntObj()
        {
            m_layers.Clear();
            m_styles.Clear();
        }

        /// <summary>The server's GetMap address (its query, if any, is kept).</summary>
        public string ServiceUrl
        {
            get { return m_serviceUrl; }
            set { m_serviceUrl = value ?? string.Empty; }
        }

        /// <summary>The names of the server's layers, drawn in this order.</summary>
        internal string LayerNames
        {
            get { return string.Join(",", m_layers); }
        }

        /// <summary>Adds a server layer with its style (empty: the server's default style).</summary>
        public void AddLayer(string name, string style)
        {
            m_layers.Add(name);
            m_styles.Add(style ?? string.Empty);
        }

        /// <summary>
        /// The server's GetMap image (WMS 1.1.1, transparent PNG) of the extent at that pixel size, in
        /// the coordinate system's EPSG code (EPSG:4326 when there is none).
        /// </summary>
        internal System.Drawing.Image GetMap(Rectangle extent, int width, int height, CoordSystem coordSystem)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            StringBuilder url = new StringBuilder(m_serviceUrl);
            if (m_serviceUrl.IndexOf('?') < 0)
                url.Append('?');
            else if (!m_serviceUrl.EndsWith("?") && !m_serviceUrl.EndsWith("&"))
                url.Append('&');
            url.AppendFormat(ci, "SERVICE=WMS&VERSION=1.1.1&REQUEST=GetMap&SRS=EPSG:{4}&BBOX={0:R},{1:R},{2:R},{3:R}",
                extent.MinX, extent.MinY, extent.MaxX, extent.MaxY, coordSystem == null ? (int)CoordSystemCode.GCS_WGS84 : (int)coordSystem.m_code);
            url.AppendFormat(ci, "&WIDTH={0}&HEIGHT={1}&FORMAT=image/png&TRANSPARENT=TRUE", width, height);
            url.Append("&LAYERS=" + Uri.EscapeDataString(LayerNames) + "&STYLES=" + Uri.EscapeDataString(string.Join(",", m_styles)));

            using (WebResponse response = WebRequest.Create(url.ToString()).GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                MemoryStream data = new MemoryStream();
                stream.CopyTo(data);
                // A server error comes back as a service exception document instead of an image.
                if (!response.ContentType.StartsWith("image/"))
                    throw new Exception("The WMS server sent no image: " + Encoding.UTF8.GetString(data.ToArray()));
                data.Position = 0;
                return System.Drawing.Image.FromStream(data);
            }
        }
    }
}
