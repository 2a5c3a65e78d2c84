/*
 * Fetches a WMS GetCapabilities document over HTTP and turns it into a service title, GetMap and
 * GetFeatureInfo urls and a flat list of leaf layers. The constructor builds the request url,
 * GetXml downloads and loads the XML, ParseXml checks the root and Service element, and ParseCaps
 * reads the request urls. ParseLayers then walks nested Layer elements recursively and hands each
 * leaf to ParseSingleLayer. Each group passes its own extent, or the one it inherited, down to its
 * children, so a leaf without a bounding box takes its nearest ancestor's. Layers and styles that
 * throw while being read are left out.
 */
using System;
using System.IO;
using System.Xml;
using System.Net;
using System.Text;
using System.Collections.Generic;

namespace MireVo.Web
{
	public class WmsLayerInfo
	{
		private string		m_name;
		private string		m_title;
		private string		m_abstract;
		private Rectangle	m_geoExtent;
		private List<WmsStyleInfo>
					m_styles;
		private bool		m_queryable;

		public string Name
		{
			get { return m_name; }
		}

		public string Title
		{
			get { return m_title; }
		}

		public string Abstract
		{
			get { return m_abstract; }
		}

		public Rectangle GeoExtent
		{
			get { return m_geoExtent; }
		}

		public List<WmsStyleInfo> Styles
		{
			get { return m_styles; }
		}

		public bool Queryable
		{
			get { return m_queryable; }
		}

		/// <summary>
		/// The same Elem variable is reused for each lookup; a field stays null when its element is
		/// absent.
		/// </summary>
		internal WmsLayerInfo(Elem layer, Rectangle parentExtent)
		{
			Elem elem = null;

			m_queryable = false;

			layer.Element(ref elem, "Name");
			if (elem.node != null)
			    m_name = elem.Text;

			layer.Element(ref elem, "Title");
			if (elem.node != null)
			    m_title = elem.Text;

			layer.Element(ref elem, "Abstract");
			if (elem.node != null)
			    m_abstract = elem.Text;

			m_geoExtent = WmsCapabilities.ParseExtent(layer);
			// The inherited extent is null for a top-level layer with no bounding box of its own.
			if (m_geoExtent == null)
				m_geoExtent = parentExtent;

			m_styles = new List<WmsStyleInfo>();
                        foreach (XmlNode node in layer.Elements("Style"))
                        {
				var styleElem = new Elem(layer, node);
				// A style that fails to parse is dropped, and the rest of the layer is still read.
				try
				{
					var styleInfo = new WmsStyleInfo(styleElem);
					m_styles.Add(styleInfo);
				}
				catch (Exception)
				{
				}
                        }

			string attr = layer.AttrText("queryable");
			// Only the exact text "1" makes the layer queryable; any other value or no attribute
			// leaves it false.
			if (attr == "1")
				m_queryable = true;
		}

		internal WmsLayerInfo()
		{
		}
	}

	public class WmsCapabilities
	{
		private string		m_serviceTitle;
		private string		m_mapServiceUrl;
		private string		m_featureInfoUrl;
		private List<WmsLayerInfo>
					m_layers;

		/// <summary>
		/// The request and parse run synchronously, so HTTP, content-type and format failures all
		/// surface as exceptions from this constructor.
		/// </summary>
		public WmsCapabilities(string url)
		{
			if (url == null)
			{
				throw new ArgumentException("The 'url' parameter is null.");
			}

			m_serviceTitle    = string.Empty;
			m_mapServiceUrl   = string.Empty;
			m_featureInfoUrl  = string.Empty;
			m_layers          = new List<WmsLayerInfo>();

			// Appends the request parameters, after "?" when the url has no query yet, or after "&"
			// when its query ends in a parameter.
			if (url.IndexOf("?") < 0)
				url += "?";
			else if (!url.EndsWith("?") && !url.EndsWith("&"))
				url += "&";

			// A url already ending in "?" or "&" is used as is, so "wms?" becomes
			// "wms?SERVICE=WMS&REQUEST=GetCapabilities".
			url += "SERVICE=WMS&REQUEST=GetCapabilities";

			XmlDocument xml = GetXml(url);

			ParseXml(xml);
		}

		public string ServiceTitle
		{
			get { return m_serviceTitle; }
		}

		public string MapUrl
		{
			get { return m_mapServiceUrl; }
		}

		public string FeatureInfoUrl
		{
			get { return m_featureInfoUrl; }
		}

		public List<WmsLayerInfo> Layers
		{
			get { return m_layers; }
		}

		internal void ParseXml(XmlDocument xml)
		{
			string rootName = xml.DocumentElement.Name;
			// A server error report becomes an exception whose message is the report's text.
			if (rootName == "ServiceExceptionReport")
			{
				throw new Exception(xml.DocumentElement.InnerText);
			}

			// Both root names are accepted; any other root is rejected.
			if ((rootName != "WMT_MS_Capabilities") && (rootName != "WMS_Capabilities"))
				throw new Exception("Element not found: WMS_Capabilities or WMT_MS_Capabilities");

			var capElem = new Elem(xml);
			Elem serviceElem = null;
			capElem.Element(ref serviceElem, "Service");
			if (serviceElem.node == null)
				throw new Exception("Element not found: Service");

			Elem titleElem = null;
			serviceElem.Element(ref titleElem, "Title");
			if (titleElem.node != null)
				m_serviceTitle = titleElem.Text;

			Elem capabilityElem = null;
			capElem.Element(ref capabilityElem, "Capability");
			if (capabilityElem.node == null)
				throw new Exception("Element not found: Capability");

			ParseCaps(capabilityElem);
		}

		internal void ParseCaps(Elem caps)
		{
                        Elem getMapElem = null;

			// The GetMap Get resource is required, but a missing xlink:href attribute still leaves
			// MapUrl empty.
			caps.Element(ref getMapElem, "Request/GetMap/DCPType/HTTP/Get/OnlineResource");
			if (getMapElem.node == null)
				throw new Exception("Element not found: GetMap");

			string url = getMapElem.AttrText("xlink:href");
			if (url != null)
        			m_mapServiceUrl = url;

			Elem featureInfoElem = null;
			caps.Element(ref featureInfoElem, "Request/GetFeatureInfo/DCPType/HTTP/Get/OnlineResource");
			// GetFeatureInfo is optional: without it the feature info url stays empty.
			if (featureInfoElem.node != null)
			{
				url = featureInfoElem.AttrText("xlink:href");
				if (url != null)
        				m_featureInfoUrl = url;
			}

			// Top-level layers start with no inherited extent.
			ParseLayers(caps, null);
		}

		internal void ParseLayers(Elem parent, Rectangle parentExtent)
		{
			var layers = parent.Elements("Layer");
			if (layers != null)
			{
				foreach (XmlNode node in layers)
				{
					var layer = new Elem(parent, node);
					var childLayers = layer.Elements("Layer");
					// A Layer with child Layers is a group: its leaves are added, never the group
					// itself.
					if ((childLayers != null) && (childLayers.Count > 0))
					{
						Rectangle ext = ParseExtent(layer) ?? parentExtent;
						ParseLayers(layer, ext);
					}
					else
					{
						ParseSingleLayer(layer, parentExtent);
					}
				}
			}
		}

		/// <summary>
		/// Rectangle takes west, north, east, south; for example, minx=-10 miny=35 maxx=5 maxy=60
		/// gives Rectangle(-10, 60, 5, 35). LatLonBoundingBox wins when both boxes are present;
		/// null means neither was found.
		/// </summary>
		internal static Rectangle ParseExtent(Elem layer)
		{
			Elem latLonBoxElem   = null;
			Elem geoBoxElem  = null;

			layer.Element(ref latLonBoxElem, "LatLonBoundingBox");
			if (latLonBoxElem.node != null)
			{
				return new Rectangle(latLonBoxElem.AttrDouble("minx"),
						     latLonBoxElem.AttrDouble("maxy"),
						     latLonBoxElem.AttrDouble("maxx"),
						     latLonBoxElem.AttrDouble("miny"));
			}

			layer.Element(ref geoBoxElem, "EX_GeographicBoundingBox");
			if (geoBoxElem.node != null)
			{
				Elem westElem     = null;
				Elem northElem    = null;
				Elem eastElem     = null;
				Elem southElem    = null;

				geoBoxElem.Element(ref westElem, "westBoundLongitude");
				double     west = westElem.Double;
				geoBoxElem.Element(ref northElem, "northBoundLatitude");
				double     north = northElem.Double;
				geoBoxElem.Element(ref eastElem, "eastBoundLongitude");
				double     east = eastElem.Double;
				geoBoxElem.Element(ref southElem, "southBoundLatitude");
				double     south = southElem.Double;
				return new Rectangle(west, north, east, south);
			}

			return null;
		}

		internal void ParseSingleLayer(Elem layer, Rectangle parentExtent)
		{
			try
			{
				// A layer whose constructor throws is skipped, so Layers can hold fewer entries
				// than the document has leaf layers.
				m_layers.Add(new WmsLayerInfo(layer, parentExtent));
			}
			catch(Exception)
			{
			}
		}

		internal XmlDocument GetXml(string url)
		{
			HttpWebResponse	response = null;
			StreamReader	reader = null;
			XmlDocument	xmlResult = null;

			try {
				// Besides the status check, a content type not containing "xml" is rejected; the
				// finally block closes the response and reader on success or failure.
				response = (HttpWebResponse) ((HttpWebRequest) WebRequest.Create(url)).GetResponse();
				if (response.StatusCode != HttpStatusCode.OK)
				{
					throw new Exception("Error: " + response.StatusDescription);
				}

				if (response.ContentType.IndexOf("xml") < 0)
				{
					throw new Exception("Invalid content type: " + response.ContentType);
				}

				var stream = response.GetResponseStream();
				// The body is decoded as UTF-8 whatever charset the response declares.
				reader = new StreamReader(stream, Encoding.UTF8);
				xmlResult = new XmlDocument();
				// With no resolver, loading does not fetch external DTDs or entities.
				xmlResult.XmlResolver = null;
				xmlResult.Load(reader);
			} finally {
				if (response != null)
				    response.Close();
				if (reader != null)
				    reader.Close();
			}

			return xmlResult;
		}
	}
}
