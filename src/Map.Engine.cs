/*
 * Keeps the map's layer list and view, and converts between map units, pixels, screen scale and
 * distances. The view is stored as a center and a resolution. SetView derives both from an
 * envelope, ViewEnvelope and Extent derive the shown rectangle back, and MapScale ties the
 * resolution to the map unit and screen density through MetresPerUnit. Until something sets the
 * view, m_extentSet stays false and every added layer refits the view to all layers. ToPixel and
 * ToMap are inverse rotations used for every point conversion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NetTopologySuite.Geometries;
using MireVo.Data;

namespace MireVo
{
    /// <summary>
    /// The engine map's layers and view. The view is a center, a resolution (map units per pixel)
    /// and a rotation over a Width x Height pixel area; Extent is the unrotated rectangle it shows.
    /// Layer 0 is drawn first, so the last layer added lies on top. The map is its own layer
    /// enumerator, so it is not IDisposable: a foreach over it would dispose it.
    /// </summary>
    internal partial class Map
    {
        private List<Layer> m_layers;
        private int m_width;
        private int m_height;
        private double m_centerX;
        private double m_centerY;
        private double m_resolution;
        private double m_rotation;
        /// <summary>
        /// A full extent fixed by the caller; null means it is computed from the layers.
        /// </summary>
        private Rectangle m_fullExtent;
        /// <summary>
        /// False until the view is set explicitly; the zoom, pan, center, scale and extent setters
        /// set it.
        /// </summary>
        private bool m_extentSet;
        private MeasureUnit m_mapUnit;
        /// <summary>
        /// The screen density that turns pixels into a length on the screen for the scale.
        /// </summary>
        private int m_pixelPerInch;
        private Callouts m_callouts;

        // Metres in one unit for the linear units; radians in one unit for the angular ones.
        private static readonly Dictionary<MeasureUnit, double> s_metres = new Dictionary<MeasureUnit, double>
        {
            { MeasureUnit.Meter, 1 }, { MeasureUnit.Foot, 0.3048 }, { MeasureUnit.SurveyFoot, 1200.0 / 3937 },
            { MeasureUnit.AmericanFoot, 1200.0 / 3937 }, { MeasureUnit.ClarkeFoot, 0.3047972654 },
            { MeasureUnit.IndianFoot, 0.30479951 }, { MeasureUnit.Link, 0.201168 },
            { MeasureUnit.BenoitLink, 0.201166195164 }, { MeasureUnit.SearsLink, 0.20116765 },
            { MeasureUnit.BenoitChain, 20.1166195164 }, { MeasureUnit.SearsChain, 20.1167651215526 },
            { MeasureUnit.SearsYard, 0.914398414616029 }, { MeasureUnit.IndianYard, 0.91439853074444 },
            { MeasureUnit.Fathom, 1.8288 }, { MeasureUnit.NauticalMile, 1852 },
            { MeasureUnit.GermanMeter, 1.0000135965 }, { MeasureUnit.SearsFoot, 0.304799471538676 },
            { MeasureUnit.ChainUS, 20.1168402336805 }, { MeasureUnit.LinkUS, 0.201168402336805 },
            { MeasureUnit.MileUS, 1609.34721869444 }, { MeasureUnit.Kilometer, 1000 },
            { MeasureUnit.YardClarke, 0.9143917962 }, { MeasureUnit.ChainClarke, 20.1166195164 },
            { MeasureUnit.YardBenoit1895A, 0.9143992 }, { MeasureUnit.FootBenoit1895A, 0.3047997333 },
            { MeasureUnit.ChainBenoit1895A, 20.1167824 }, { MeasureUnit.LinkBenoit1895A, 0.201167824 },
            { MeasureUnit.YardBenoit1895B, 0.914399204289812 }, { MeasureUnit.FootBenoit1895B, 0.304799734763271 },
            { MeasureUnit.Foot1865, 0.30480083333 }, { MeasureUnit.FootIndian1937, 0.30479841 },
            { MeasureUnit.FootIndian1962, 0.3047996 }, { MeasureUnit.FootIndian1975, 0.3047995 },
            { MeasureUnit.YardIndian1937, 0.91439523 }, { MeasureUnit.YardIndian1962, 0.9143988 },
            { MeasureUnit.YardIndian1975, 0.9143985 }, { MeasureUnit.Mile, 1609.344 },
            { MeasureUnit.FootGoldCoast, 0.304799710181509 },
        };
        private static readonly Dictionary<MeasureUnit, double> s_radians = new Dictionary<MeasureUnit, double>
        {
            { MeasureUnit.Radian, 1 }, { MeasureUnit.Degree, Math.PI / 180 }, { MeasureUnit.ArcMinute, Math.PI / 10800 },
            { MeasureUnit.ArcSecond, Math.PI / 648000 }, { MeasureUnit.Grad, Math.PI / 200 }, { MeasureUnit.Gon, Math.PI / 200 },
            { MeasureUnit.Microradian, 1e-6 }, { MeasureUnit.MinuteCentesimal, Math.PI / 20000 },
            { MeasureUnit.SecondCentesimal, Math.PI / 2000000 }, { MeasureUnit.Mil6400, 2 * Math.PI / 6400 },
        };
        // The length of a degree at the equator (WGS 84), which turns angles into lengths.
        private const double MetresPerDegree = 111319.490793274;
        /// <summary>
        /// The radius in metres used by ConvertDegrees.
        /// </summary>
        private const double EarthRadius = 6371008.8;

        private void CreateIntObj()
        {
            m_layers = new List<Layer>();
            m_callouts = new Callouts();
        }

        private void Init()
        {
            m_width = 100;
            m_height = 100;
            m_rotation = 0;
            m_fullExtent = null;
            m_extentSet = false;
            m_mapUnit = MeasureUnit.Degree;
            m_pixelPerInch = 96;
            // With the default 100 by 100 size, the world envelope gives resolution max(360/100,
            // 180/100) = 3.6 centred on (0, 0). Because pixels are square, the view then shows y
            // from -180 to 180.
            SetView(new Envelope(-180, 180, -90, 90));
            InitDrawing();
        }

        public void Dispose()
        {
            // Layers are cleared first, then the drawing resources are freed.
            RemoveAllLayers();
            FreeDrawing();
            GC.SuppressFinalize(this);
        }

        #region Layers

        public Layer AddLayer(object layerSource, string password)
        {
            Layer layer;
            // A string is always taken as a shapefile path; the other sources go to their own
            // Layer factories.
            if (layerSource is string)
                layer = Layer.FromShapefile((string)layerSource);
            else if (layerSource is WmsLayer)
                layer = Layer.FromWms((WmsLayer)layerSource);
            else if (layerSource is SpatialDatabaseLayer)
                layer = Layer.FromDatabase((SpatialDatabaseLayer)layerSource);
            else
                throw new ArgumentException("The layer source is not a shapefile path, a WmsLayer or a database layer.");
            return Add(layer);
        }

        /// <summary>Adds the layer on top; the first layers of a map that had no extent set show in full.</summary>
        internal Layer Add(Layer layer)
        {
            m_layers.Add(layer);
            // ZoomFullView does not set m_extentSet, so each further Add refits again until the
            // view is set.
            if (!m_extentSet)
                ZoomFullView();
            return layer;
        }

        public Layer this[object index]
        {
            get
            {
                // Names match case-insensitively. Any other value goes through Convert.ToInt32,
                // which rounds, so 1.6 selects layer 2 and so does 2.5.
                if (index is string)
                {
                    int i = GetLayerIndex((string)index);
                    if (i < 0)
                        throw new ArgumentException("No layer is named " + index + ".");
                    return m_layers[i];
                }
                int n = Convert.ToInt32(index);
                if (n < 0 || n >= m_layers.Count)
                    throw new ArgumentOutOfRangeException("index", "The layer index " + n + " is out of range.");
                return m_layers[n];
            }
        }

        public int GetLayerIndex(string layerName)
        {
            // Uses the current culture's case rules and returns the first match, or -1 when no
            // layer has that name.
            return m_layers.FindIndex(l => string.Compare(l.Name, layerName, true) == 0);
        }

        public int LayerCount
        {
            get { return m_layers.Count; }
        }

        public void RemoveLayer(int index)
        {
            if (index < 0 || index >= m_layers.Count)
                throw new ArgumentOutOfRangeException("index", "The layer index " + index + " is out of range.");
            m_layers.RemoveAt(index);
        }

        public void RemoveLayer(Layer layer)
        {
            // A layer that is not in this map is ignored.
            m_layers.Remove(layer);
        }

        public void MoveLayer(int from, int to)
        {
            // The indexer checks from. The value of to is checked against the count before
            // removal, so MoveLayer(0, 2) with three layers puts layer 0 last, on top.
            Layer layer = this[from];
            if (to < 0 || to >= m_layers.Count)
                throw new ArgumentOutOfRangeException("to", "The layer index " + to + " is out of range.");
            m_layers.RemoveAt(from);
            m_layers.Insert(to, layer);
        }

        public void RemoveAllLayers()
        {
            // The view and m_extentSet are left as they are.
            m_layers.Clear();
        }

        /// <summary>A layer (by index, name or itself) is visible when some of it lies in the view.</summary>
        public bool IsLayerVisible(object layer)
        {
            Layer l = layer as Layer ?? this[layer];
            // Returns false for a layer of another map, which can happen only when a Layer object
            // is passed.
            if (!m_layers.Contains(l))
                return false;
            Envelope env = ProjectedEnvelope(l);
            // A layer with no extent, such as one without features, counts as visible. The view
            // envelope used here ignores rotation.
            return env.IsNull || env.Intersects(ViewEnvelope());
        }

        public virtual bool MoveNext()
        {
            m_nIndex += 1;
            return m_nIndex < m_layers.Count;
        }

        internal List<Layer> Layers
        {
            get { return m_layers; }
        }

        public Callouts Callouts
        {
            get { return m_callouts; }
        }

        #endregion

        #region View

        public int Width
        {
            get { return m_width; }
            // Kept at 1 or more so that SetView never divides by zero.
            set { m_width = Math.Max(1, value); }
        }

        public int Height
        {
            get { return m_height; }
            set { m_height = Math.Max(1, value); }
        }

        private Envelope ViewEnvelope()
        {
            // Half the view's size in map units: 100 pixels at resolution 3.6 gives 180 on each
            // side of the center.
            double hw = m_width * m_resolution / 2, hh = m_height * m_resolution / 2;
            return new Envelope(m_centerX - hw, m_centerX + hw, m_centerY - hh, m_centerY + hh);
        }

        /// <summary>Centers the view on the envelope and fits it into the pixel size.</summary>
        private void SetView(Envelope env)
        {
            m_centerX = env.Centre.X;
            m_centerY = env.Centre.Y;
            // The larger ratio makes the whole envelope fit: 1000 by 500 units on 200 by 200
            // pixels gives max(5, 2.5) = 5.
            double res = Math.Max(env.Width / m_width, env.Height / m_height);
            // A zero, NaN or infinite ratio, as from an envelope of one point, keeps the previous
            // resolution, or sets 1 when there is none yet.
            if (res > 0 && !double.IsInfinity(res) && !double.IsNaN(res))
                m_resolution = res;
            else if (m_resolution <= 0)
                m_resolution = 1;
        }

        private static Envelope ToEnvelope(Rectangle rect)
        {
            // Envelope orders its corners itself, so Top and Bottom may come in either order.
            return new Envelope(rect.Left, rect.Right, rect.Top, rect.Bottom);
        }

        public Rectangle Extent
        {
            get
            {
                Envelope env = ViewEnvelope();
                // Top is the larger y, so map y grows upward.
                return new Rectangle(env.MinX, env.MaxY, env.MaxX, env.MinY);
            }
            set
            {
                SetView(ToEnvelope(value));
                m_extentSet = true;
            }
        }

        /// <summary>The union of the layers' extents, unless one was set.</summary>
        public Rectangle FullExtent
        {
            get
            {
                // A caller-set full extent wins; setting null goes back to the computed union.
                if (m_fullExtent != null)
                    return m_fullExtent;
                Envelope env = new Envelope();
                foreach (Layer layer in m_layers)
                    env.ExpandToInclude(ProjectedEnvelope(layer));
                // With no layer extents the current view is returned, so zooming full on an empty
                // map leaves the view where it is.
                if (env.IsNull)
                    return Extent;
                return new Rectangle(env.MinX, env.MaxY, env.MaxX, env.MinY);
            }
            set
            {
                m_fullExtent = value;
            }
        }

        private void ZoomFullView()
        {
            SetView(ToEnvelope(FullExtent));
        }

        public void ZoomFull()
        {
            ZoomFullView();
            m_extentSet = true;
        }

        public void ZoomIn(Point point)
        {
            CenterAt(point);
            // Halving the resolution shows half the width and height around the point; ZoomOut
            // doubles it instead.
            m_resolution /= 2;
        }

        public void ZoomOut(Point point)
        {
            CenterAt(point);
            m_resolution *= 2;
        }

        public void ZoomScale(Point point, double scale)
        {
            CenterAt(point);
            MapScale = scale;
        }

        public void CenterAt(Point point)
        {
            m_centerX = point.X;
            m_centerY = point.Y;
            m_extentSet = true;
        }

        /// <summary>Moves the view by a percentage of its width or height toward the compass direction.</summary>
        public void Pan(CompassDirection direction, int percentage)
        {
            // The direction's value times 45 is taken as a clockwise bearing from +y, so value 2
            // gives 90° and only x changes. Rounding to 10 digits makes cos 90° exactly 0. At
            // resolution 2, 25 percent of 100 pixels moves the view 50 map units.
            double bearing = (int)direction * 45 * Math.PI / 180;
            m_centerX += Math.Round(Math.Sin(bearing), 10) * m_width * m_resolution * percentage / 100;
            m_centerY += Math.Round(Math.Cos(bearing), 10) * m_height * m_resolution * percentage / 100;
            m_extentSet = true;
        }

        /// <summary>The ratio of a length on the map to the same length on the screen.</summary>
        public double MapScale
        {
            // Map units per pixel times metres per unit gives metres per pixel. Multiplying by
            // pixels per metre of screen (ppi / 0.0254) gives the ratio, so resolution 1 in metres
            // at 96 ppi is about 3779.5.
            get { return m_resolution * MetresPerUnit(m_mapUnit) * m_pixelPerInch / 0.0254; }
            set
            {
                // Non-positive scales leave the resolution alone, but the view still counts as
                // set.
                if (value > 0)
                    m_resolution = value / (MetresPerUnit(m_mapUnit) * m_pixelPerInch / 0.0254);
                m_extentSet = true;
            }
        }

        public MeasureUnit MapUnit
        {
            get { return m_mapUnit; }
            // Changing the unit keeps the resolution, so MapScale changes with it.
            set { m_mapUnit = value; }
        }

        public int PixelPerInch
        {
            get { return m_pixelPerInch; }
            set { m_pixelPerInch = value; }
        }

        /// <summary>The angle in degrees, clockwise, by which the map is turned on the screen.</summary>
        public double Rotation
        {
            get { return m_rotation; }
            set { m_rotation = value; }
        }

        #endregion

        #region Conversions

        /// <summary>The pixel position of a map point, with the view's rotation.</summary>
        internal PointF ToPixel(double x, double y)
        {
            // Turning by minus the rotation undoes the map's turn, and screen y grows downward,
            // hence the subtraction. With rotation 0, center (0, 0), resolution 2 and 100 by 100
            // pixels, map point (10, 10) lands at pixel (55, 45).
            double a = -m_rotation * Math.PI / 180;
            double dx = x - m_centerX, dy = y - m_centerY;
            double rx = dx * Math.Cos(a) - dy * Math.Sin(a);
            double ry = dx * Math.Sin(a) + dy * Math.Cos(a);
            return new PointF((float)(m_width / 2.0 + rx / m_resolution), (float)(m_height / 2.0 - ry / m_resolution));
        }

        internal Coordinate ToMap(double px, double py)
        {
            double a = m_rotation * Math.PI / 180;
            // The inverse of ToPixel: pixel (55, 45) in the same view gives rx = 10 and ry = 10,
            // which is map point (10, 10).
            double rx = (px - m_width / 2.0) * m_resolution, ry = (m_height / 2.0 - py) * m_resolution;
            return new Coordinate(m_centerX + rx * Math.Cos(a) - ry * Math.Sin(a), m_centerY + rx * Math.Sin(a) + ry * Math.Cos(a));
        }

        public Point ToMapPoint(int x, int y)
        {
            Coordinate c = ToMap(x, y);
            return new Point(c.X, c.Y);
        }

        public Point FromMapPoint(Point mapPoint)
        {
            PointF p = ToPixel(mapPoint.X, mapPoint.Y);
            // The pixel position comes back as a Point that carries the float coordinates.
            return new Point(p.X, p.Y);
        }

        public double ToMapDistance(int distance)
        {
            // One resolution per pixel in every direction, since rotation keeps lengths.
            return distance * m_resolution;
        }

        /// <summary>The straight distance between two points in map units.</summary>
        public double MeasureDistance(Point point1, Point point2)
        {
            // Planar and in map units, so with a Degree map unit the result is in degrees rather
            // than a length.
            double dx = point2.X - point1.X, dy = point2.Y - point1.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private static double MetresPerUnit(MeasureUnit unit)
        {
            double factor;
            if (s_metres.TryGetValue(unit, out factor))
                return factor;
            // Angular units are turned into degrees and then into metres at the equator, so one
            // Degree gives 111319.49 metres.
            if (s_radians.TryGetValue(unit, out factor))
                return factor * 180 / Math.PI * MetresPerDegree;
            throw new ArgumentException("Unknown measure unit " + unit + ".");
        }

        public double ConvertDistance(double distance, MeasureUnit fromUnit, MeasureUnit toUnit)
        {
            // Both units go through metres: 1 Mile to Kilometer is 1609.344 / 1000 = 1.609344.
            return distance * MetresPerUnit(fromUnit) / MetresPerUnit(toUnit);
        }

        /// <summary>The great-circle distance in metres between two longitude/latitude points.</summary>
        public double ConvertDegrees(Point p1, Point p2)
        {
            double lat1 = p1.Y * Math.PI / 180, lat2 = p2.Y * Math.PI / 180;
            double dLat = lat2 - lat1, dLon = (p2.X - p1.X) * Math.PI / 180;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            // The haversine form; Min keeps rounding from pushing Asin's argument above 1. One
            // degree of latitude along a meridian gives about 111195 metres.
            return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        /// <summary>The scale at which a map width in the unit fills an image of that many pixels.</summary>
        public double CalculateScale(double mapWidth, MeasureUnit unit, int imageWidth)
        {
            // The image width in metres is pixels / ppi × 0.0254, so 1000 metres on 96 pixels at
            // 96 ppi gives 1000 / 0.0254 ≈ 39370.
            return mapWidth * MetresPerUnit(unit) / (imageWidth / (double)m_pixelPerInch * 0.0254);
        }

        #endregion
    }
}
