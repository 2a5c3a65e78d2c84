using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace    MireVo.Windows
{
    /// <threadsafety static="true" instance="false"/>	
    /// <devdoc>    
    ///    <para>A Windows control that displays map data.
    ///         </para>
    /// </devdoc>
    [ToolboxBitmap(typeof(Map))]
    public partial class Map : System.Windows.Forms.Control, System.Collections.IEnumerable
    {
        #region Events
        
        /// <include file='Doc/Map.xml' path='doc/event[@name="PointTool"]'/>
        [
        Description("Occurs when the map is clicked."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.PointToolEventHandler PointTool;

        /// <include file='Doc/Map.xml' path='doc/event[@name="InfoTool"]'/>
        [
        Description("Occurs when the user clicks the map to request information about a map feature."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.InfoToolEventHandler InfoTool;

        /// <include file='Doc/Map.xml' path='doc/event[@name="LineToolMove"]'/>
        [
        Description("Occurs when the user draws a line on the map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.LineToolEventHandler LineToolMove;

        /// <include file='Doc/Map.xml' path='doc/event[@name="LineToolFinished"]'/>
        [
        Description("Occurs when the user draws a line on the map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.LineToolEventHandler LineToolFinished;

        /// <include file='Doc/Map.xml' path='doc/event[@name="PolylineToolMove"]'/>
        [
        Description("Occurs when the user draws a polyline on the map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.PolylineToolEventHandler PolylineToolMove;

        /// <include file='Doc/Map.xml' path='doc/event[@name="PolylineToolFinished"]'/>
        [
        Description("Occurs when the user has finished drawing a polyline on the map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.PolylineToolEventHandler PolylineToolFinished;

        /// <include file='Doc/Map.xml' path='doc/event[@name="DistanceToolMove"]'/>
        [
        Description("Occurs when the user measures a distance on the Map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.DistanceToolEventHandler DistanceToolMove;

        /// <include file='Doc/Map.xml' path='doc/event[@name="DistanceToolFinished"]'/>
        [
        Description("Occurs when the user has finished measuring a distance on the Map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.DistanceToolEventHandler DistanceToolFinished;

        /// <include file='Doc/Map.xml' path='doc/event[@name="RectangleToolMove"]'/>
        [
        Description("Occurs when the user draws a rectangle on the map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.RectangleToolEventHandler RectangleToolMove;

        /// <include file='Doc/Map.xml' path='doc/event[@name="RectangleToolFinished"]'/>
        [
        Description("Occurs when the user has finished drawing a rectangle on the map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.RectangleToolEventHandler RectangleToolFinished;

        /// <include file='Doc/Map.xml' path='doc/event[@name="CircleToolMove"]'/>
        [
        Description("Occurs when the user draws a circle on the map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.CircleToolEventHandler CircleToolMove;

        /// <include file='Doc/Map.xml' path='doc/event[@name="CircleToolFinished"]'/>
        [
        Description("Occurs when the user has finished drawing a circle on the map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.CircleToolEventHandler CircleToolFinished;

        /// <include file='Doc/Map.xml' path='doc/event[@name="PolygonToolMove"]'/>
        [
        Description("Occurs when the user draws a polygon on the map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.PolygonToolEventHandler PolygonToolMove;

        /// <include file='Doc/Map.xml' path='doc/event[@name="PolygonToolFinished"]'/>
        [
        Description("Occurs when the user has finished drawing a polygon on the map."),
        Category("Map Tools")
        ]
        public event MireVo.Windows.PolygonToolEventHandler PolygonToolFinished;

        /// <include file='Doc/Map.xml' path='doc/event[@name="BeforeMapDraw"]'/>
        [
        Description("Occurs when the Map starts to draw itself.")
        ]
        public event MireVo.Windows.MapDrawEventHandler BeforeMapDraw;

        /// <include file='Doc/Map.xml' path='doc/event[@name="PanToolClick"]'/>
        [
        Description("Occurs when the user clicks on the map.")
        ]
        public event MireVo.Windows.PanToolClickEventHandler PanToolClick;

        /// <include file='Doc/Map.xml' path='doc/event[@name="AfterMapDraw"]'/>
        [
        Description("Occurs when the Map ends to draw itself.")
        ]
        public event MireVo.Windows.MapDrawEventHandler AfterMapDraw;

        /// <include file='Doc/Map.xml' path='doc/event[@name="RefreshAnimationLayer"]'/>
        [
        Description("Occurs when the AnimationLayer needs to be refreshed."),
        Category("Appearance")
        ]
        public event MireVo.Windows.RefreshAnimationLayerHandler RefreshAnimationLayer;

        /// <include file='Doc/Map.xml' path='doc/event[@name="MapScaleChanged"]'/>
        [
        Description("Occurs when the current scale of the Map has been changed.")
        ]
        public event MireVo.Windows.MapScaleChangedEventHandler MapScaleChanged;

        #endregion

        #region Event raising methods

        /// <summary>
        /// Raises the <see cref="PointTool"/> event.
        /// </summary>
        /// <param name="e">A <see cref="PointToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnPointTool(PointToolEventArgs e) 
        {
            if (this.PointTool != null)
                this.PointTool(this, e);
        }

        /// <summary>
        /// Raises the <see cref="InfoTool"/> event.
        /// </summary>
        /// <param name="e">A <see cref="InfoToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnInfoTool(InfoToolEventArgs e) 
        {
            if (this.InfoTool != null)
                this.InfoTool(this, e);
        }

        /// <summary>
        /// Raises the <see cref="LineToolMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="LineToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnLineToolMove(LineToolEventArgs e) 
        {
            if (this.LineToolMove != null)
                this.LineToolMove(this, e);
        }

        /// <summary>
        /// Raises the <see cref="LineToolFinished"/> event.
        /// </summary>
        /// <param name="e">A <see cref="LineToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnLineToolFinished(LineToolEventArgs e) 
        {
            if (this.LineToolFinished != null)
                this.LineToolFinished(this, e);
        }

        /// <summary>
        /// Raises the <see cref="PolylineToolMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="PolylineToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnPolylineToolMove(PolylineToolEventArgs e) 
        {
            if (this.PolylineToolMove != null)
                this.PolylineToolMove(this, e);
        }

        /// <summary>
        /// Raises the <see cref="PolylineToolFinished"/> event.
        /// </summary>
        /// <param name="e">A <see cref="PolylineToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnPolylineToolFinished(PolylineToolEventArgs e) 
        {
            if (this.PolylineToolFinished != null)
                this.PolylineToolFinished(this, e);
        }

        /// <summary>
        /// Raises the <see cref="DistanceToolMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="DistanceToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnDistanceToolMove(DistanceToolEventArgs e) 
        {
            if (this.DistanceToolMove != null)
                this.DistanceToolMove(this, e);
        }

        /// <summary>
        /// Raises the <see cref="DistanceToolFinished"/> event.
        /// </summary>
        /// <param name="e">A <see cref="DistanceToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnDistanceToolFinished(DistanceToolEventArgs e) 
        {
            if (this.DistanceToolFinished != null)
                this.DistanceToolFinished(this, e);
        }

        /// <summary>
        /// Raises the <see cref="RectangleToolMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="RectangleToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnRectangleToolMove(RectangleToolEventArgs e) 
        {
            if (this.RectangleToolMove != null)
                this.RectangleToolMove(this, e);
        }

        /// <summary>
        /// Raises the <see cref="RectangleToolFinished"/> event.
        /// </summary>
        /// <param name="e">A <see cref="RectangleToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnRectangleToolFinished(RectangleToolEventArgs e) 
        {
            if (this.RectangleToolFinished != null)
                this.RectangleToolFinished(this, e);
        }

        /// <summary>
        /// Raises the <see cref="CircleToolMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="CircleToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnCircleToolMove(CircleToolEventArgs e) 
        {
            if (this.CircleToolMove != null)
                this.CircleToolMove(this, e);
        }

        /// <summary>
        /// Raises the <see cref="CircleToolFinished"/> event.
        /// </summary>
        /// <param name="e">A <see cref="CircleToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnCircleToolFinished(CircleToolEventArgs e) 
        {
            if (this.CircleToolFinished != null)
                this.CircleToolFinished(this, e);
        }

        /// <summary>
        /// Raises the <see cref="PolygonToolMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="PolygonToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnPolygonToolMove(PolygonToolEventArgs e) 
        {
            if (this.PolygonToolMove != null)
                this.PolygonToolMove(this, e);
        }

        /// <summary>
        /// Raises the <see cref="PolygonToolFinished"/> event.
        /// </summary>
        /// <param name="e">A <see cref="PolygonToolEventArgs"/> that contains the event data.</param>
        protected virtual void OnPolygonToolFinished(PolygonToolEventArgs e) 
        {
            if (this.PolygonToolFinished != null)
                this.PolygonToolFinished(this, e);
        }

        /// <summary>
        /// Raises the <see cref="BeforeMapDraw"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MapDrawEventArgs"/> that contains the event data.</param>
        protected virtual void OnBeforeMapDraw(MapDrawEventArgs e) 
        {
            if (this.BeforeMapDraw != null)
                this.BeforeMapDraw(this, e);
        }

        /// <summary>
        /// Raises the <see cref="PanToolClick"/> event.
        /// </summary>
        /// <param name="e">A <see cref="PanToolClickEventArgs"/> that contains the event data.</param>
        protected virtual void OnPanToolClick(PanToolClickEventArgs e) 
        {
            if (this.PanToolClick != null)
                this.PanToolClick(this, e);
        }

        /// <summary>
        /// Raises the <see cref="AfterMapDraw"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MapDrawEventArgs"/> that contains the event data.</param>
        protected virtual void OnAfterMapDraw(MapDrawEventArgs e) 
        {
            if (this.AfterMapDraw != null)
                this.AfterMapDraw(this, e);
        }

        /// <summary>
        /// Raises the <see cref="RefreshAnimationLayer"/> event.
        /// </summary>
        /// <param name="e">A <see cref="RefreshAnimationLayerArgs"/> that contains the event data.</param>
        protected virtual void OnRefreshAnimationLayer(RefreshAnimationLayerArgs e) 
        {
            if (this.RefreshAnimationLayer != null)
                this.RefreshAnimationLayer(this, e);
        }

        /// <summary>
        /// Raises the <see cref="MapScaleChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MapScaleChangedEventArgs"/> that contains the event data.</param>
        protected virtual void OnMapScaleChanged(MapScaleChangedEventArgs e) 
        {
            if (this.MapScaleChanged != null)
                this.MapScaleChanged(this, e);
        }

        #endregion

        #region Private Fields

        private System.Windows.Forms.Timer m_repaintTimer  = null;
        private bool m_firstTimeDraw = true;
        //Back map repaint flag
        private bool m_bRepaintBackMap = false;
        
        //Map tool symbol
        private Symbol m_toolSymbol = null;

        //Draw tool properties
        private System.Collections.ArrayList m_toolPoints = null;

        //Draw tool flag
        private bool m_isDragging = false;
        private System.Drawing.Point m_dragStart;
        private System.Drawing.Point m_dragEnd;
        private int m_rectRight;
        private int m_rectLeft;
        private int m_rectTop;
        private int m_rectBottom;

        //Animation properties
        private MireVo.Windows.AnimationLayer m_AnimationLayer = null;
        private System.Timers.Timer m_animationTimer = null;
        private bool m_restartAnimationTimer = false;
        private bool m_animationMode = false;

        //Map buffer for tool drawing
        private MireVo.Map m_mapBuffer = null;
        private bool m_invalidateMapBuffer = true;        	

        #endregion


        #region Private variablies

        private MireVo.Map m_map = null;
        private MapTool m_mapTool  = MapTool.ZoomIn;
        private MapToolShape m_toolShape = new MapToolShape();
        private BorderStyle m_borderStyle = BorderStyle.Fixed3D;

        private bool m_MapScaleChangedProcessed = false;
        private bool m_enableMouseWheel = true;

        #endregion // Private variablies

        #region Constructor

        /// <summary>
        /// Constructor Map
        /// </summary>
        public Map()
        {
            //events
            PointTool = null;
            InfoTool = null;
            LineToolMove = null;
            LineToolFinished = null;
            PolylineToolMove = null;
            PolylineToolFinished = null;
            DistanceToolMove = null;
            DistanceToolFinished = null;
            RectangleToolMove = null;
            RectangleToolFinished = null;
            CircleToolMove = null;
            CircleToolFinished = null;
            PolygonToolMove = null;
            PolygonToolFinished = null;
            BeforeMapDraw = null;
            PanToolClick = null;
            AfterMapDraw = null;
            RefreshAnimationLayer = null;
            MapScaleChanged = null;

            //encapsulated class
            m_map = null ;
            m_mapTool = MapTool.ZoomIn;
            m_toolShape = new MapToolShape();
            m_AnimationLayer = null;
            m_borderStyle = BorderStyle.Fixed3D;
            
            //control color and style
            BackColor = System.Drawing.Color.White;
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.Selectable, true);

            //backmap control
            RepaintBackMap(true);
            m_repaintTimer = new System.Windows.Forms.Timer();
            m_repaintTimer.Interval = 56;
            m_repaintTimer.Tick +=new EventHandler(OnTimerResize);

            //Tool flags	
            m_isDragging = false;
            
            // Animation
            m_animationTimer = new System.Timers.Timer();
            m_animationTimer.AutoReset = false;
            m_animationTimer.Interval = 2000;
            m_animationTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnAnimationTimer);
            m_animationTimer.SynchronizingObject = this;
            m_restartAnimationTimer = false;
            m_animationMode = false;

            m_mapBuffer = null;
            m_invalidateMapBuffer = true;

            m_toolSymbol = null;		    

            m_firstTimeDraw = true;

            m_MapScaleChangedProcessed = false;
            m_enableMouseWheel = true;
        }

        #endregion // Constructor


        #region Public properties

        /// <summary>
        /// The current <see cref="MapTool"/>.
        /// </summary>
        [
        DefaultValue(MapTool.ZoomIn),
        Description("The current map tool.")
        ]
        public MapTool  MapTool 
        {
            get
            {
                return m_mapTool;
            }
            set
            {
                if (m_mapTool != value)
                {
                    // Switching tools cancels any drag in progress so a half-drawn shape does not
                    // carry over to the new tool.
                    m_mapTool = value;					
                    CancelTool();	
                }
            }
        }

        
        /// <summary>
        /// Controls the appearance of the map tool shape.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Category("Appearance"),
        Description("Controls the appearance of the map tool shape.")
        ]
        public MapToolShape ToolShape
        {
            get
            {
                return m_toolShape;
            }
        }     

        


        #endregion // Public properties

        #region Public methods
        
        /// <include file='Doc/Map.xml' path='doc/ShowMethod[@name="Extent"]/*' />
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public MireVo.Rectangle Extent
        {
            get
            {
                DelayLoad() ;
                return m_map.Extent;
            }
            set
            {
                DelayLoad() ;
                // The old scale is read before the change so that MapScaleChanged fires only if
                // this assignment altered it.
                double oldScale = MapScale;
                m_map.Extent = value;
                FireMapScaleChangedEvent(oldScale);
            }

        }

        /// <summary>
        /// Gets or sets the full <see cref="Rectangle"/> of the Map.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public MireVo.Rectangle FullExtent
        {
            get
            {
                DelayLoad() ;
                return m_map.FullExtent;
            }
            set
            {
                DelayLoad() ;
                double oldScale = MapScale;
                m_map.FullExtent = value;
                FireMapScaleChangedEvent(oldScale);
            }

        }


        /// <include file='Doc/Map.xml' path='doc/ShowProperty[@name="LayerCount"]/*' />
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public int LayerCount
        {
            get
            {
                DelayLoad() ;
                return m_map.LayerCount;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="Callout"/> in a Map.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public MireVo.Callouts Callouts
        {
            get
            {
                DelayLoad() ;
                return m_map.Callouts;
            }
        }

        /// <include file='Doc/Map.xml' path='doc/ShowProperty[@name="MapUnit"]/*' />
        [
        DefaultValue(MeasureUnit.Degree),
        Description("The measure unit of the map.")
        ]
        public MeasureUnit MapUnit
        {
            get
            {
                DelayLoad() ;
                return m_map.MapUnit;
            }
            set
            {
                DelayLoad() ;
                m_map.MapUnit = value;
            }
        }

        /// <include file='Doc/Map.xml' path='doc/ShowProperty[@name="MapScale"]/*' />
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public double MapScale
        {
            get
            {
                DelayLoad() ;
                return m_map.MapScale;
            }
            set
            {
                DelayLoad() ;
                double oldScale = MapScale;
                m_map.MapScale = value;
                FireMapScaleChangedEvent(oldScale);
            }
        }

        /// <summary>
        /// Gets a <see cref="MapShapes"/> collection.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public MireVo.MapShapes MapShapes
        {
            get
            {
                DelayLoad() ;
                return m_map.MapShapes;
            }
        }

        /// <summary>
        /// Gets the coordinate system of a Map.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public MireVo.CoordSystem CoordinateSystem
        {
            get
            {
                DelayLoad() ;
                return m_map.CoordinateSystem;
            }
            set
            {
                DelayLoad() ;
                double oldScale = MapScale;
                m_map.CoordinateSystem = value;
                FireMapScaleChangedEvent(oldScale);
            }
        }

        /// <include file='Doc/Map.xml' path='doc/ShowProperty[@name="Item"]/*' />
        [
        System.Runtime.CompilerServices.IndexerName("Layer"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public MireVo.Layer this[object layer]
        {
            get
            {
                DelayLoad() ;
                return m_map[layer];
            }
        }

        /// <include file='Doc/Map.xml' path='doc/ShowProperty[@name="SmoothingMode"]/*' />
        [
        Category("Appearance"),
        DefaultValue(SmoothingMode.None),
        Description("The line rendering quality.")
        ]
        public MireVo.SmoothingMode SmoothingMode
        {
            get
            {
                DelayLoad() ;
                return m_map.SmoothingMode;
            }
            set
            {
                DelayLoad() ;
                // The buffer copies the smoothing mode only when it is created, so a change must
                // force it to be rebuilt.
                if (m_map.SmoothingMode != value)
                {
                    m_invalidateMapBuffer = true;
                }
                m_map.SmoothingMode = value;
            }
        }

        /// <summary>
        /// The font rendering quality.
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(FontQuality.Default),
        Description("The font rendering quality.")
        ]
        public MireVo.FontQuality FontQuality
        {
            get
            {
                DelayLoad() ;
                return m_map.FontQuality;
            }
            set
            {
                DelayLoad() ;
                m_map.FontQuality = value;
            }
        }

        /// <summary>
        /// Represents the <see cref="MireVo.ScaleBar"/> object associated with the Map.  
        /// </summary>
        [
        Category("Appearance"),
        Description("Represents the ScaleBar object associated with the Map."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public MireVo.ScaleBar ScaleBar
        {
            get
            {
                DelayLoad() ;
                return m_map.ScaleBar;
            }
        }

        /// <summary>
        /// Gets the <see cref="MireVo.Windows.AnimationLayer"/> of the <see cref="Map"/>.  
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public MireVo.Windows.AnimationLayer AnimationLayer
        {
            get
            {
                DelayLoad() ;
                // Created lazily on first access. AnimationLayerCreated can test for it without
                // forcing creation.
                if (m_AnimationLayer==null)
                {
                    m_AnimationLayer=new AnimationLayer(this);
                }
                return m_AnimationLayer;
            }
        }

        /// <include file='Doc/Map.xml' path='doc/ShowProperty[@name="PixelPerInch"]/*' />
        [
        Description("The number of pixels per inch to calculate the map scale.")
        ]
        public int PixelPerInch
        {
            get
            {
                DelayLoad() ;
                return m_map.PixelPerInch;
            }
            set
            {
                DelayLoad() ;
                m_map.PixelPerInch = value;
            }
        }

        /// <summary>
        /// Specifies the style of the border.
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(BorderStyle.Fixed3D),
        Description("Specifies the style of the border.")
        ]
        public BorderStyle BorderStyle
        {
            get
            {
                return m_borderStyle;
            }
            set
            {
                if (m_borderStyle != value)
                {
                    m_borderStyle = value;
                    RecreateHandle();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines the rate at which the features of the Map draw.
        /// </summary>
        [
        DefaultValue(10000),
        Description("Gets or sets a value that determines the rate at which the features of the Map draw."),
        ]
        public int RefreshCount
        {
            get
            {
                DelayLoad() ;
                return m_map.RefreshCount;
            }
            set
            {
                DelayLoad() ;
                m_map.RefreshCount = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that sets the angle at which features are drawn on a Map.
        /// </summary>
        /// <value>The angle of rotation, expressed in degrees, to draw features on a Map; values from -360 to 360.
        /// Positive Rotation values rotate the Map clockwise; negative values rotate the Map counterclockwise.</value>
        [
        DefaultValue(0.0),
        Description("Gets or sets a value that sets the angle at which features are drawn on a Map.")
        ]
        public double RotationAngle
        {
            get
            {
                DelayLoad() ;
                return m_map.Rotation;
            }
            set
            {
                DelayLoad() ;
                m_map.Rotation = value;
            }
        }

        /// <summary>
		/// Gets or sets a value that controls the behavior of the mouse wheel with respect to zooming.
		/// </summary>
		/// <value>Determines whether zooming responds to movement of the mouse wheel; the default value is <b>true</b>.</value>
		[
		DefaultValue(true),
		Description("Enables or disables zooming using a mouse's scroll wheel.")
		]
		public bool EnableScrollWheelZoom
		{
			get
			{
				return m_enableMouseWheel;
			}
			set
			{
				m_enableMouseWheel = value;
			}
		}

        /// <summary>
        /// This property is hidden.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override System.Drawing.Color ForeColor 
        {
            get 
            {
                return base.ForeColor;
            }
            // Setters of the hidden inherited properties ignore the value assigned.
            set 
            {
            }
        }

        /// <summary>
        /// This property is hidden.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override System.Drawing.Font Font 
        {
            get 
            {
                return base.Font;
            }
            set 
            {
            }
        }

        /// <summary>
        /// This property is hidden.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override System.Drawing.Image BackgroundImage 
        {
            get 
            {
                return base.BackgroundImage;
            }
            set 
            {
            }
        }

        public virtual void get_BackgroundImageLayout(System.Windows.Forms.ImageLayout v)
        {
        }

        /// <summary>
        /// This property is hidden.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override System.Windows.Forms.ImageLayout BackgroundImageLayout 
        {
            get 
            {
                return base.BackgroundImageLayout;
            }
        }

        /// <summary>
        /// This property is hidden.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
            }
        }
        
        /// <include file='doc/Map.xml' path='doc/Method[@name="AddLayer"][@id="3"]/*'/>
        public MireVo.Layer  AddLayer(System.Object   layerSource,System.String          password)
        {
            DelayLoad() ;
            return  m_map.AddLayer(layerSource,password);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="AddLayer"][@id="0"]/*'/>
        public MireVo.Layer  AddLayer(System.Object   layerSource)
        {
            DelayLoad() ;
            return  m_map.AddLayer(layerSource);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="AddPointDataLayer"]/*'/>
        public MireVo.Layer  AddPointDataLayer(System.Data.DataTable   dataTable,System.String    xField,System.String    yField)
        {
            DelayLoad() ;
            return  m_map.AddPointDataLayer(dataTable,xField,yField);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="AddShapeDataLayer"]/*'/>
        public MireVo.Layer  AddShapeDataLayer(System.Data.DataTable   dataTable,System.String    shapeField)
        {
            DelayLoad() ;
            return  m_map.AddShapeDataLayer(dataTable,shapeField);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="AddSpatialDataLayer"]/*'/>
        public MireVo.Layer  AddSpatialDataLayer(System.Data.DataTable   dataTable,System.String    geometryField)
        {
            DelayLoad() ;
            return  m_map.AddSpatialDataLayer(dataTable,geometryField);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="CenterAt"]/*'/>
        public void CenterAt(Point point)
        {
            DelayLoad() ;
             m_map.CenterAt(point);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="Pan"]/*'/>
        public void Pan(MireVo.CompassDirection direction,System.Int32 percentage)
        {
            DelayLoad() ;
             m_map.Pan(direction,percentage);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="ZoomIn"]/*'/>
        public void  ZoomIn(MireVo.Point   point)
        {
            DelayLoad() ;
            double oldScale = MapScale;
             m_map.ZoomIn(point);
            FireMapScaleChangedEvent(oldScale);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="ZoomOut"]/*'/>
        public void ZoomOut(Point point)
        {
            DelayLoad() ;
            double oldScale = MapScale;
             m_map.ZoomOut(point);
            FireMapScaleChangedEvent(oldScale);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="ZoomFull"]/*'/>
        public void  ZoomFull()
        {
            DelayLoad() ;
            double oldScale = MapScale;
             m_map.ZoomFull();
            FireMapScaleChangedEvent(oldScale);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="ToMapPoint"]/*'/>
        public Point ToMapPoint(System.Int32 x,System.Int32 y)
        {
            DelayLoad() ;
            return  m_map.ToMapPoint(x,y);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="FromMapPoint"]/*'/>
        public Point FromMapPoint(Point mapPoint)
        {
            DelayLoad() ;
            return  m_map.FromMapPoint(mapPoint);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="MeasureDistance"]/*'/>
        public System.Double MeasureDistance(MireVo.Point   point1,Point   point2)
        {
            DelayLoad() ;
            return  m_map.MeasureDistance(point1,point2);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="ToMapDistance"]/*'/>
        public System.Double ToMapDistance(System.Int32   distance)
        {
            DelayLoad() ;
            return  m_map.ToMapDistance(distance);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="FromMapDistance"]/*'/>
        public System.Int32 FromMapDistance(System.Double   distance)
        {
            DelayLoad() ;
            return  m_map.FromMapDistance(distance);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="RemoveLayer"][@id="0"]/*'/>
        public void  RemoveLayer(MireVo.Layer   layer)
        {
            DelayLoad() ;
             m_map.RemoveLayer(layer);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="RemoveLayer"][@id="1"]/*'/>
        public void  RemoveLayer(System.String    layerName)
        {
            DelayLoad() ;
             m_map.RemoveLayer(layerName);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="RemoveLayer"][@id="2"]/*'/>
        public void  RemoveLayer(System.Int32 index)
        {
            DelayLoad() ;
             m_map.RemoveLayer(index);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="MoveLayer"]/*'/>
        public void  MoveLayer(System.Int32 from,System.Int32 to)
        {
            DelayLoad() ;
             m_map.MoveLayer(from,to);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="RemoveAllLayers"]/*'/>
        public void  RemoveAllLayers()
        {
            DelayLoad() ;
             m_map.RemoveAllLayers();
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="CalculateScale"]/*'/>
        public double CalculateScale(System.Double   mapWidth,MireVo.MeasureUnit   unit,System.Int32 imageWidth)
        {
            DelayLoad() ;
            return  m_map.CalculateScale(mapWidth,unit,imageWidth);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="DrawPoint"][@id="0"]/*'/>
        public void  DrawPoint(System.Double   x,System.Double   y,MireVo.Symbol   symbol)
        {
            DelayLoad() ;
            // The Draw* methods only draw during a full repaint, that is from BeforeMapDraw or
            // AfterMapDraw handlers. Calls at other times are ignored silently.
            if ( m_bRepaintBackMap )
                 m_map.DrawPoint(x,y,symbol);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="DrawPoint"][@id="1"]/*'/>
        public void  DrawPoint(Point  point,MireVo.Symbol   symbol)
        {
            if (m_bRepaintBackMap)
                DrawPoint(point.X,point.Y,symbol);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="DrawRectangle"][@id="0"]/*'/>
        public void  DrawRectangle(MireVo.Rectangle   rectangle,MireVo.Symbol   symbol)
        {
            if (m_bRepaintBackMap)
                DrawRectangle(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom,symbol);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="DrawRectangle"][@id="1"]/*'/>
        public void  DrawRectangle(System.Double   left,System.Double   top,double    right,System.Double   bottom,Symbol   symbol)
        {
            DelayLoad() ;
            if (m_bRepaintBackMap)
                m_map.DrawRectangle(left,top,right,bottom,symbol);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="DrawLine"][@id="0"]/*'/>
        public void  DrawLine(Point  p1,Point  p2,MireVo.Symbol   symbol)
        {
            if (m_bRepaintBackMap)
                DrawLine(p1.X,p1.Y,p2.X,p2.Y,symbol);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="DrawLine"][@id="1"]/*'/>
        public void  DrawLine(System.Double   x1,System.Double   y1,System.Double   x2,System.Double   y2,MireVo.Symbol   symbol)
        {
            DelayLoad() ;
            if (m_bRepaintBackMap)
                m_map.DrawLine(x1,y1,x2,y2,symbol);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="DrawEllipse"]/*'/>
        public void  DrawEllipse(System.Double   left,System.Double   top,System.Double   right,System.Double   bottom,MireVo.Symbol   symbol)
        {
            DelayLoad() ;
            if (m_bRepaintBackMap)
                 m_map.DrawEllipse(left,top,right,bottom,symbol);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="DrawString"]/*'/>
        public void DrawString(System.Double x,System.Double y,System.String strText,Font   font)
        {
            DelayLoad() ;
            if (m_bRepaintBackMap)
                 m_map.DrawString(x,y,strText,font);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="DrawShape"]/*'/>
        public void  DrawShape(object  shape,Symbol   symbol)
        {

            DelayLoad() ;
            if (m_bRepaintBackMap)
                 m_map.DrawShape(shape,symbol);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="DrawLabel"]/*'/>
        public void  DrawLabel(System.String    text,object    shape,Font font)
        {
            DelayLoad() ;
            if (m_bRepaintBackMap)
                 m_map.DrawLabel(text,shape,font);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="ZoomScale"]/*'/>
        public void ZoomScale(MireVo.Point point,System.Double scale)
        {
            DelayLoad() ;
            double oldScale = MapScale;
             m_map.ZoomScale(point,scale);
            FireMapScaleChangedEvent(oldScale);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="IsLayerVisible"]/*'/>
        public System.Boolean   IsLayerVisible(object  layer)
        {
            DelayLoad() ;
            return   m_map.IsLayerVisible(layer);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="ConvertDistance"]/*'/>
        public System.Double   ConvertDistance(System.Double   distance,MireVo.MeasureUnit   fromUnit,MireVo.MeasureUnit   toUnit)
        {
            DelayLoad() ;
            return  m_map.ConvertDistance(distance,fromUnit,toUnit);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="ConvertArea"]/*'/>
        public System.Double   ConvertArea(System.Double   area,MireVo.MeasureUnit   fromUnit,MeasureUnit toUnit)
        {
            DelayLoad() ;
            return  m_map.ConvertArea(area,fromUnit,toUnit);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="Identify"]/*'/>
        public Recordset Identify(Point point,System.Int32  distance)
        {
            DelayLoad() ;
            return  m_map.Identify(point,distance);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="FindLayer"]/*'/>
        public MireVo.Layer FindLayer(System.String layerName)
        {
            DelayLoad() ;
            return  m_map.FindLayer(layerName);
        }

        /// <include file='doc/Map.xml' path='doc/Method[@name="GetLayerIndex"]/*'/>
        public System.Int32   GetLayerIndex(System.String layerName)
        {
            DelayLoad() ;
            return  m_map.GetLayerIndex(layerName);
        }

        /// <summary>
        ///		
        /// Refreshes the display of the <b>Map</b> control. 
        /// Call this method to refresh the display of the <b>Map</b> control 
        /// after calling any method affecting the display, such as a drawing method 
        /// or the view-related methods of Map.
        ///     
        /// </summary>
        public override void Refresh()
        {
            // Only starts a full repaint if one is not already pending. Calling it repeatedly
            // before the next paint does not queue extra work.
            if (!m_bRepaintBackMap)
            {
                RepaintBackMap(true);
                base.Refresh();
            }
        }

        /// <summary>
        ///		
        /// Starts animating the layers of the AnimationLayer using the specified time interval.
        ///     
        /// </summary>
        /// <param name="interval">
        /// The time, in milliseconds, between animation frames.
        /// </param>
        public void StartAnimation(int interval)
        {
            // Stopping first discards any pending tick from an earlier interval. A negative
            // interval leaves animation stopped without changing the mode flags.
            m_animationTimer.Stop();
            if (interval >= 0)
            {	
                m_animationTimer.Interval = Math.Max(interval, 1);
                m_animationMode = true;
                // Shows the first frame immediately rather than after one full interval.
                OnAnimationTimer(null, null);
            }
        }

        /// <summary>
        ///		
        /// Stops animating the layers of the AnimationLayer.
        ///     
        /// </summary>
        public void StopAnimation()
        {
            m_animationMode = false;
            // Clearing the restart flag keeps a paint that is already queued from starting the
            // timer again after the stop.
            m_restartAnimationTimer = false;
            m_animationTimer.Stop();
        }

        /// <summary>
        ///		
        /// Gets a bitmap of the current map using the specified width and height.
        ///     
        /// </summary>
        /// <param name="width">
        /// The width for the map when converted into a bitmap.
        /// </param>
        /// <param name="height">
        /// The height for the map when converted into a bitmap.
        /// </param>
        /// <returns>
        /// The bitmap the map converted into using the specifed width and height.
        /// </returns>
        public System.Drawing.Bitmap GetBitmap(int width, int height)
        {
            DelayLoad() ;
            System.Drawing.Graphics gBmp = null ;
            System.Drawing.Bitmap bmp = null ;
            // The extent is captured before resizing, because changing Width and Height of m_map
            // can alter it. It is reassigned after each resize so the bitmap shows the same area
            // as the screen.
            MireVo.Rectangle aMapExtent = this.Extent;
            try
            {
                // m_map is temporarily sized to the bitmap. The finally block restores the client
                // size, so on-screen drawing is unaffected afterwards.
                m_map.Width = width ;
                m_map.Height = height ;					
                m_map.Extent = aMapExtent ;

                bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                gBmp = System.Drawing.Graphics.FromImage(bmp);	
                // The buffer must be rebuilt at the bitmap size and rebuilt again at the client
                // size afterwards, because SetupMapBuffer copies the size only when it creates the
                // buffer.
                m_invalidateMapBuffer = true ;
                this.RepaintBackMap(true);
                DrawMap(gBmp);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (gBmp != null)
                            gBmp.Dispose();
                m_map.Width = ClientSize.Width ;
                m_map.Height = ClientSize.Height ;
                m_map.Extent = aMapExtent ;
                m_invalidateMapBuffer = true ;
                this.RepaintBackMap(true);
            }
            return bmp	;		
        }

        #region IEnumerable Interface Implementation.
        /// <summary>
        ///
        /// Get an enumerator for this Map Control. That iterates through the Layers of the Map.
        /// 
        /// </summary>
        /// <returns>
        /// An enumerator for this Map Control. That iterates through the Layers of the Map.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public virtual System.Collections.IEnumerator  GetEnumerator()
        {
            DelayLoad() ;
            return m_map.GetEnumerator();
        }
        #endregion

        #endregion // Public methods

        #region Control  OnPaint, OnPaintBackground methods override

        ///<summary>
        ///
        /// Suppresses default painting of the background of a control.
        ///
        /// You will never need to do an explicit call to this method in your Map code.
        ///</summary>
        /// <param name="e">
        /// The event data arguments.
        /// </param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        ///<summary>
        ///
        /// Overridden OnPaint method of the Map Control.
        ///
        /// You will never need to do an explicit call to this method in your Map code.
        ///</summary>
        /// <param name="e">
        /// The event data arguments.
        /// </param>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (IsDesignMode)
            {
                using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(BackColor))
                    e.Graphics.FillRectangle(brush, ClientRectangle) ;
                return;
            }            

            // A failed map paint falls back to the base painting so the Paint event still fires.
            if (!DrawMap(e.Graphics))
            {
                //GDI + Draw Fail              
                base.OnPaint(e);
            }
        }

        #endregion // Control  OnPaint, OnPaintBackground method override

        #region Control Event Handling Overrides

        ///<summary>
        ///
        /// Performs the work of setting the specified bounds of the Map Control.
        ///
        /// You will never need to do an explicit call to this method in your Map code.
        ///             
        ///</summary>
        /// <param name="e">
        /// The event data arguments.
        /// </param>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            // The engine map takes the new size at once; the repaint waits for the timer, so a
            // drag of the window's edge redraws once it rests.
            DelayLoad();
            m_map.Width = ClientSize.Width;
            m_map.Height = ClientSize.Height;
            m_invalidateMapBuffer = true;
            m_repaintTimer.Stop();
            m_repaintTimer.Start();
        }

        /// <summary>
        ///
        /// Overridden MouseDown Event handling method.
        ///
        /// You will never need to do an explicit call to this method in your Map code.
        ///
        /// </summary>
        /// <param name="e">
        /// The event data arguments.
        /// </param>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) 
        {
            // A left click on a complex tool (polyline, distance, polygon) while dragging adds
            // another vertex, since StartTool is called again.
            if(e.Button == MouseButtons.Left)
            {                
                StartTool(e.X, e.Y);
            }
            else
            {
                // The right button cancels a drag in progress; with no drag it passes through
                // unchanged.
                if(e.Button == MouseButtons.Right && IsDragging)
                {
                    CancelTool();
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        ///
        /// Overridden MouseMove Event handling method.
        ///
        /// You will never need to do an explicit call to this method in your Map code. 
        ///
        /// </summary>
        /// <param name="e">
        /// The event data arguments.
        /// </param>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) 
        {
            if(IsDragging)
            {
                DragTool(e.X, e.Y);		 
            }	
            base.OnMouseMove(e);
        }        

        /// <summary>
        ///
        /// Overridden MouseUp Event handling method.
        ///
        /// You will never need to do an explicit call to this method in your Map code.
        /// </summary>
        /// <param name="e">
        /// The event data arguments.
        /// </param>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) 
        {
            // StopTool ends only the simple drag tools. The Polyline, Distance and Polygon
            // tools stay in the dragging state after mouse-up and are finished by a double click.
            if(IsDragging)
            {
                StopTool();
            }
            base.OnMouseUp(e);
        }        

        /// <summary>
        ///
        /// Overridden DoubleClick Event handling method.
        ///
        /// You will never need to do an explicit call to this method in your Map code.
        ///
        /// </summary>
        /// <param name="e">
        /// The event data arguments.
        /// </param>
        protected override void OnDoubleClick(System.EventArgs e) 
        {
            if(IsDragging)
            {
                StopComplexTool();
            }
			base.OnDoubleClick(e);
		}
        
        /// <summary>
        ///
        /// Overridden MouseWheel handling method.
        /// This method allows to Zoom In and Zoom Out using the mouse wheel.
        ///
        /// You will never need to do an explicit call to this method in your Map code.
        /// </summary>
        /// <param name="e">
        /// The event data arguments.
        /// </param>
        protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e) 
        {            
            // The wheel is ignored during a drag, so the view cannot change under a rubber-band
            // shape.
            if (!IsDragging && m_enableMouseWheel)
            {
                // Delta is in units of 120 per wheel notch. At least one full notch forward zooms
                // in; any backward movement zooms out.
                if (e.Delta / 120 >= 1)
                {                    
                    // The zoom point is halfway between the client center and the cursor, so
                    // repeated zooms drift toward the cursor gradually. Example: width 400, cursor
                    // x 300: centerX 200, hMouse 50, newX 250.
                    int centerX = this.ClientRectangle.Width / 2;
                    int hMouse = (e.X - centerX) / 2; 
                    int newX = this.ClientRectangle.Width / 2 + hMouse;

                    int centerY = this.ClientRectangle.Height / 2;
                    int vMouse = (e.Y - centerY) / 2; 
                    int newY = this.ClientRectangle.Height / 2 + vMouse;

                    Point p = ToMapPoint(newX,newY);

                    ZoomIn(p);
                    RefreshMap();
                }
                else if (e.Delta <= -1)
                {					
                    int centerY = this.ClientRectangle.Height / 2;
                    int centerX = this.ClientRectangle.Width / 2;

                    // The cursor offset from the center is rotated 180 degrees, mirroring the
                    // cursor through the center. Zooming out then pulls away from the cursor.
                    // Example: width 400, cursor x 300: offset 100 becomes -100, point x 100.
                    System.Drawing.Point p = Rotate(this.ClientRectangle.Width / 2, this.ClientRectangle.Height / 2,
                        e.X - centerX, e.Y - centerY, 180);
                    
                    Point mp = ToMapPoint(p.X, p.Y);

                    ZoomOut(mp);
                    RefreshMap();
                }
                base.OnMouseWheel(e);
            }
            else
            {
                base.OnMouseWheel(e);
            }
        }

        /// <summary>
        ///
        /// Overridden IsInputKey handling method.
        /// This method allows to cancel the actual toll using the escape key.
        ///
        /// You will never need to do an explicit call to this method in your Map code.
        /// </summary>
        /// <param name="keyData">
        /// The key of the keyboard.
        /// </param>
        protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
        {
            // Escape is handled here, not in a KeyDown override, because the control may not
            // otherwise receive the key. The base result is still returned, so key routing is
            // unchanged.
            if(IsDragging && keyData == Keys.Escape)
            {
                CancelTool();
            }
			return base.IsInputKey (keyData);
		}

        /// <summary>
        ///
        /// Overridden MouseEnter handling method.
        /// This method allows to get focus when mouse enter in Map rectangle.
        ///
        /// You will never need to do an explicit call to this method in your Map code.
        /// </summary>
        /// <param name="e">
        /// The event data arguments.
        /// </param>
        protected override void OnMouseEnter(EventArgs e)
        {
            // Grabbing focus on enter lets wheel messages reach the control without a click first.
            // It is done only when wheel zoom is enabled.
            if (m_enableMouseWheel)
                this.Focus();
            base.OnMouseEnter (e);
        }

        #endregion // Control Event Handling Overrides
        
        #region Overriden Methods

        /// <summary>
        ///
        /// Creates the handle for the Map Control
        ///
        /// You will never need to do an explicit call to this method in your Map code.
        ///
        /// </summary>
        protected override CreateParams CreateParams
        {
            // Read when the window handle is created. The BorderStyle setter calls RecreateHandle
            // so a new style takes effect here.
            get
            {
                //create the base param and modify it.
                CreateParams cp = base.CreateParams;
                switch (m_borderStyle)
                {
                    case BorderStyle.FixedSingle:
                        cp.Style |= 0x800000;//WS_BORDER
                        break;
                    case BorderStyle.Fixed3D:
                        cp.ExStyle |= 0x0200;//WS_EX_CLIENTEDGE
                        break;
                }
                return cp;
            }
        }	   

        /// <summary>
        ///
        /// Releases the unmanaged resources used by the <see cref="Map"/>
        /// and optionally releases the managed resources.
        ///
        /// This method is called by the public <see cref="Dispose"/> method and the 
        /// Finalize method. 
        /// <see cref="Dispose"/> invokes this method with the 
        /// disposing parameter set to <b>true</b>. 
        /// Finalize invokes this method with <paramref name="disposing"/> set to false.
        /// 
        /// You will typically need to call this method in your Map code 
        /// when you are finished using a Map instance to free all its allocated resources.
        ///
        /// </summary>
        /// 
        /// <param name="disposing">
        /// <b>true</b> to release both managed and unmanaged resources.
        /// <b>false</b> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Releases the underlying map, the buffer map and both timers.
            if(disposing)
            {
                if (this.m_map != null)
                {
                    this.m_map.Dispose();
                    this.m_map = null;
                }
                if (this.m_mapBuffer != null)
                {
                    this.m_mapBuffer.Dispose();
                    this.m_mapBuffer = null;
                }
                m_animationTimer.Dispose();
                m_repaintTimer.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion // Overriden Methods    

        #region Internal/Private methods

        /// <summary>
        /// Repaints without redrawing the layers: only the buffer (tool shapes, animation layer,
        /// scale bar) is recomposed over the existing back map. Drag feedback uses this so moving
        /// the mouse stays cheap.
        /// </summary>
        internal void RefreshMapFromBuffer()
        {
            RepaintBackMap(false);
            this.Invalidate();	 
        }

        internal MireVo.Map GetMapObj()
        {
            return m_map ;
        }					
        
        #endregion // Internal/Private methods    

        #region Private methods

        /// <summary>
        /// Creates the underlying map on first use. Every public member calls this first, so m_map
        /// is never null after any of them runs, until Dispose. In the designer, the project
        /// directory is taken from the control's Site before the map is created.
        /// </summary>
        private void DelayLoad()
        {
            if ( m_map == null )
            {
                if ( IsDesignMode )
                {                        
                    MapEnv.SetProjectDir(this.Site) ;
                }

                m_map = new MireVo.Map() ;
            }
        }

        private bool IsDesignMode
        {
            get { return this.DesignMode; }
        }

        /// <summary>
        /// One-shot: the timer stops itself before requesting a full repaint.
        /// </summary>
        private void OnTimerResize(Object source, EventArgs e)
        {
            m_repaintTimer.Stop();
            RefreshMap();
        }

        /// <summary>
        /// Paints one frame in a fixed order: back map into m_map, then tool shapes and animation
        /// layer into m_mapBuffer, then the buffer onto g. Returns false when any step throws, so
        /// OnPaint can fall back to the base painting.
        /// </summary>
        private bool DrawMap(System.Drawing.Graphics g)
        {
            DelayLoad() ;				

            bool bDrawOk = true ;
            System.IntPtr pHdcPaint = IntPtr.Zero;

            // Fill the background during the first paint
            if(m_firstTimeDraw)
            {
                using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(BackColor))
                    g.FillRectangle(brush, ClientRectangle) ;
                m_firstTimeDraw = false ;
            }

            IntPtr finalHdc = IntPtr.Zero;

            // The scale bar is detached from m_map for the duration of the paint and drawn by the
            // buffer instead (SetupMapBuffer assigns it there). It must be restored in finally, or
            // the property would read null after a failed paint.
            MireVo.ScaleBar oldScaleBar = this.ScaleBar ;

            //apply the back color of the control		
            m_map.BackColor = this.BackColor ;

            try
            {
                // The HDC stays acquired until finally. No Graphics drawing calls on g may happen
                // while it is held, except through BufferPaint's own Graphics created from the
                // buffer HDC.
                pHdcPaint = g.GetHdc() ;
                SetupMapBuffer() ;
                m_map.ScaleBar = null ;


                // The BeforeMapDraw and AfterMapDraw handlers run only on full repaints. They are
                // where the public Draw* methods take effect, since those methods do nothing
                // unless m_bRepaintBackMap is set.
                if (m_bRepaintBackMap)
                    OnBeforeMapDraw( new MapDrawEventArgs() );

                if (m_bRepaintBackMap)
                    OnAfterMapDraw( new MapDrawEventArgs() );


                // While a tool is dragged, m_map draws to its own HDC (null target), never
                // straight to the screen. The visible frame then always comes from the buffer,
                // which adds the rubber-band shape on top.
                if(IsDragging)
                {
                    m_map.DrawMapHdc(IntPtr.Zero, m_bRepaintBackMap); 				
                }
                else
                {
                    if(m_bRepaintBackMap)
                    {
                        // With a positive RefreshCount the back map is drawn straight to the paint
                        // HDC, so features appear progressively. Otherwise it is drawn off-screen
                        // only.
                        if (RefreshCount > 0) 
                            m_map.DrawMapHdc(pHdcPaint,true);
                        else
                        {
                            m_map.DrawMapHdc(IntPtr.Zero, true);
                        }
                    }
                    else
                    {
                        m_map.DrawMapHdc(IntPtr.Zero, false); 				
                    }
                }				
                DrawTools();		   

                UpdateAnimationLayer();

                // During a pan the buffer already holds the shifted copy of m_map drawn by
                // DrawTools. Setting BackMap here would paint the unshifted map over it.
                if (!IsPanning) m_mapBuffer.BackMap = m_map;
                m_mapBuffer.DrawMapHdc(IntPtr.Zero, true);
                finalHdc = m_mapBuffer.GetMapHdc();	
                // Lets the base Control paint, including user Paint handlers, draw onto the
                // buffer's HDC. Custom drawing therefore lands above the map and under the final
                // blit.
                BufferPaint(g, finalHdc);
                

                // Copies the composed buffer to the screen. The false argument blits the existing
                // buffer image without re-rendering its contents.
                m_mapBuffer.DrawMapHdc(pHdcPaint ,false);
            }
            catch (System.Exception ex)
            {                    
                System.Diagnostics.Debug.WriteLine(ex.Message) ;
                bDrawOk = false;

            }
            finally
            {
                m_map.ScaleBar = oldScaleBar ;
                // Clearing the flag here, even on failure, means the next paint reuses the back
                // map unless someone calls Refresh or RefreshMap.
                RepaintBackMap(false);

                // Tool shapes and the animation layer are re-added on every paint. Clearing them
                // here keeps them from piling up across frames.
                if (m_mapBuffer != null)
                {
                    m_mapBuffer.RemoveAllLayers();
                    m_mapBuffer.MapShapes.Clear();
                }

                // Only release an HDC that GetHdc actually returned; if GetHdc threw, pHdcPaint is
                // still zero.
                if (pHdcPaint != IntPtr.Zero)
                    g.ReleaseHdc(pHdcPaint);                
                
                // The animation timer is one-shot (AutoReset false) and is restarted only after a
                // frame has been painted. The interval is therefore measured from the end of one
                // paint to the next frame, and frames never queue up behind a slow paint.
                if (m_restartAnimationTimer)
                {
                    m_restartAnimationTimer = false;
                    m_animationTimer.Start();
                }
            }
            return bDrawOk ;
        }

        /// <summary>
        /// Every full layer redraw is gated on this flag. DrawMap clears it after each paint, so a
        /// plain Invalidate afterwards only recomposes from the buffered back map.
        /// </summary>
        private void RepaintBackMap(bool repaint)
        {
            m_bRepaintBackMap = repaint ;
        }

        /// <summary>
        /// Forces the next paint to redraw all layers, not just recompose the tool overlay from the
        /// buffer.
        /// </summary>
        private void RefreshMap()
        {
            RepaintBackMap(true);
            Invalidate();
        }

        private void StartTool(int x, int y)
        {
            switch (this.MapTool)
            {
                case MapTool.ZoomIn:
                case MapTool.Rectangle:
                    StartRect(x, y);
                    break;
                case MapTool.ZoomOut:
                    StartZoomOut(x, y);
                    break;
                case MapTool.Center:
                    StartCenter(x, y);
                    break;
                case MapTool.Pan:
                    StartPan(x, y);
                    break;
                case MapTool.Info:
                    StartInfo(x, y);
                    break;
                case MapTool.Distance:
                case MapTool.Polyline:
                    StartPolyline(x, y);
                    break;
                case MapTool.Point:
                    StartPoint(x, y);
                    break;
                case MapTool.Line:
                    StartLine(x, y);
                    break;
                case MapTool.Circle:
                    StartCircle(x, y);
                    break;
                case MapTool.Polygon:
                    StartPolygon(x, y);
                    break;
            }
        }

        private void DragTool(int x, int y)
        {	
            switch (this.MapTool)
            {
                case MapTool.ZoomIn:
                case MapTool.Rectangle:                    
                    DragRect(x, y);
                    break;
                case MapTool.ZoomOut:
                    break;
                case MapTool.Center:
                    break;
                case MapTool.Pan:
                    DragPan(x, y);
                    break;
                case MapTool.Info:
                    break;
                case MapTool.Distance:
                    DragDistance(x, y);
                    break;
                case MapTool.Point:
                    break;
                case MapTool.Line:
                    DragLine(x, y);
                    break;
                case MapTool.Polyline:
                    DragPolyline(x, y);
                    break;
                case MapTool.Circle:
                    DragCircle(x, y);
                    break;
                case MapTool.Polygon:
                    DragPolygon(x, y);
                    break;
            }
        }

        private void StopTool()
        {	
            switch (this.MapTool)
            {
                case MapTool.ZoomIn:
                    StopZoomIn();
                    break;
                case MapTool.ZoomOut:
                    break;
                case MapTool.Center:
                    break;
                case MapTool.Pan:
                    StopPan();
                    break;
                case MapTool.Info:
                    break;
                case MapTool.Distance:
                    break;
                case MapTool.Polygon:
                    break;
                case MapTool.Point:
                    break;
                case MapTool.Line:
                    StopLine();
                    break;
                case MapTool.Polyline:
                    break;
                case MapTool.Rectangle:
                    StopRect();
                    break;
                case MapTool.Circle:
                    StopCircle();
                    break;
            }
        }

        private void CancelTool()
        {
            if(IsDragging)
            {				
                StopDrag();
                ClearToolDraw();
            }
        }

        private void StopComplexTool()
        {
            switch (this.MapTool)
            {
                case MapTool.ZoomIn:
                    break;
                case MapTool.ZoomOut:
                    break;
                case MapTool.Center:
                    break;
                case MapTool.Pan:
                    break;
                case MapTool.Info:
                    break;

                case MapTool.Distance:
                    StopDistance();
                    break;
                case MapTool.Polyline:
                    StopPolyline();
                    break;
                case MapTool.Polygon:
                    StopPolygon();
                    break;
                case MapTool.Point:
                    break;
                case MapTool.Line:
                    break;
                case MapTool.Rectangle:
                    break;
                case MapTool.Circle:
                    break; 
            }
        }

        private void ClearToolDraw()
        {
            RefreshMapFromBuffer();
        }

        /// <summary>
        /// Adds the shape of the active tool to the buffer, styled from ToolShape. Errors are
        /// swallowed so that a bad shape cannot break the paint.
        /// </summary>
        private unsafe void DrawTools()
        {
            if(IsDragging && m_mapBuffer != null)
            {
                try
                {
                    MapShape newShape = null;	            
                    switch (this.MapTool)
                    {
                        case MapTool.ZoomIn:
                            newShape = m_mapBuffer.MapShapes.Add(GetZoomShape());
                            break;
                        case MapTool.ZoomOut: 
                            break;
                        case MapTool.Center: 
                            break;
                        case MapTool.Pan:
                        case MapTool.Info:
                            {
                                int offsetX, offsetY;

                                offsetX = m_dragEnd.X - m_dragStart.X;
                                offsetY = m_dragEnd.Y - m_dragStart.Y;

                                // Pan and Info draw m_map shifted by the drag offset into the
                                // cleared buffer. This gives the live pan image without redrawing
                                // the layers.
                                m_mapBuffer.FillBackColor();
                                m_map.DrawMapHdc(m_mapBuffer.GetMapHdc(),offsetX,offsetY,false);                            
                            }
                            break;
                        case MapTool.Distance:
                        case MapTool.Polyline: 
                            newShape = m_mapBuffer.MapShapes.Add(GetPolylineShape(true));
                            break;
                        case MapTool.Point: 
                            break;
                        case MapTool.Line: 
                            newShape = m_mapBuffer.MapShapes.Add(GetLineShape());
                            break;
                        case MapTool.Rectangle: 
                            newShape = m_mapBuffer.MapShapes.Add(GetRectShape());
                            break;
                        case MapTool.Circle:
                            newShape = m_mapBuffer.MapShapes.Add(GetCircleShape(null));
                            break;
                        case MapTool.Polygon:
                            newShape = m_mapBuffer.MapShapes.Add(GetPolygonShape(true));
                            break;
                    }

                    if (m_toolSymbol == null)
                        m_toolSymbol = new Symbol();

                    m_toolSymbol.FillColor = m_toolShape.FillColor;
                    m_toolSymbol.LineColor = m_toolShape.LineColor;
                    m_toolSymbol.Size = m_toolShape.LineWidth;
                    m_toolSymbol.FillStyle = FillStyle.Solid;

                    // A transparent fill color switches the fill off entirely, rather than relying
                    // on alpha.
                    if (m_toolShape.FillColor == System.Drawing.Color.Transparent)
                        m_toolSymbol.FillStyle = FillStyle.Invisible;

                    if (newShape != null)
                        newShape.Symbol = m_toolSymbol;

                    m_mapBuffer.MapShapes.Opacity = this.ToolShape.Opacity;
                }
                catch (System.Exception)
                {
                }
            }			
        }

        private void DrawTool()
        {
            RefreshMapFromBuffer();
        }

        /// <summary>
        /// The start and end are set to the same point, so IsDragMoved is false until the mouse
        /// moves.
        /// </summary>
        private void StartDrag(int x, int y)
        {
            m_dragStart.X = x;
            m_dragStart.Y = y;
            m_dragEnd.X = x;
            m_dragEnd.Y = y;
            m_isDragging = true;	
        }

        private void UpdateDrag(int x, int y)
        {
            m_dragEnd.X = x;
            m_dragEnd.Y = y;
        }

        private void StopDrag()
        {
            m_isDragging = false;
        }

        private bool IsDragging
        {
            get { return m_isDragging; }
        }

        private bool IsDragMoved()
        {
            // Movement of at most one pixel on both axes counts as a click, not a drag.
            if ( ( Math.Abs(m_dragStart.X - m_dragEnd.X) <= 1) && (Math.Abs(m_dragStart.Y - m_dragEnd.Y) <= 1 ))					 
            {
                return false;
            }
            else				 
            {
                return true;
            }
        }

        /// <summary>
        /// The Point tool is not a drag: the event fires on mouse-down with the map coordinate of
        /// the press.
        /// </summary>
        private void StartPoint(int x, int y)
        {
            OnPointTool(new PointToolEventArgs(ToMapPoint(x, y)));
        }

        private void StartZoomOut(int x, int y)
        {
            ZoomOut(ToMapPoint(x, y));
            RefreshMap();
        }

        private void StartCenter(int x, int y)
        {
            CenterAt(ToMapPoint(x, y));
            RefreshMap();
        }

        private void StartInfo(int x, int y)
        {
            OnInfoTool(new InfoToolEventArgs(ToMapPoint(x, y)));
        }

        private void DragInfo(int x, int y)
        {
        }

        private void StopInfo()
        {

        }

        /// <summary>
        /// A rectangle wider than one pixel becomes the new extent. Anything smaller is treated as
        /// a click and zooms in one step around the press point.
        /// </summary>
        private void StopZoomIn()
        {		
            StopDrag();
            UpdateRect();

            if( ((m_rectRight - m_rectLeft)>1))
            {
                Point lefttop = ToMapPoint(m_rectLeft, m_rectTop);
                Point rightbottom = ToMapPoint(m_rectRight, m_rectBottom);	
                this.Extent = new MireVo.Rectangle(lefttop.X, lefttop.Y, rightbottom.X, rightbottom.Y);                
            }
            else
            {
                ZoomIn(ToMapPoint(m_dragStart.X, m_dragStart.Y));
            }
            RefreshMap();
        }

        private void StartRect(int x, int y)
        {
            StartDrag(x, y);
            UpdateRect();
        }

        private void DragRect(int x, int y)
        {
            UpdateDrag(x, y);
            UpdateRect();
            DrawTool();

            if( (RectangleToolMove != null) && IsRectMoved())
                OnRectangleToolMove(new RectangleToolEventArgs(GetRectShape()));
        }

        /// <summary>
        /// The drag is cancelled before the event, so handlers see the map without the rubber-band
        /// shape.
        /// </summary>
        private void StopRect()
        {
            CancelTool();
            UpdateRect();

            if(IsRectMoved())
                OnRectangleToolFinished(new RectangleToolEventArgs(GetRectShape()));
        }

        /// <summary>
        /// Normalizes the drag corners so left is at most right and top is at most bottom,
        /// whichever direction the mouse moved.
        /// </summary>
        private void UpdateRect()
        {				
            if(m_dragStart.X > m_dragEnd.X)
            {
                m_rectRight = m_dragStart.X;
                m_rectLeft = m_dragEnd.X;
            }
            else
            {
                m_rectLeft = m_dragStart.X;
                m_rectRight = m_dragEnd.X;
            }

            if(m_dragStart.Y > m_dragEnd.Y)
            {
                m_rectBottom = m_dragStart.Y;
                m_rectTop = m_dragEnd.Y;
            }
            else
            {
                m_rectTop = m_dragStart.Y;
                m_rectBottom = m_dragEnd.Y;
            }
        }

        private MireVo.Rectangle GetRectShape()
        {
            Point lefttop = ToMapPoint(m_rectLeft, m_rectTop);
            Point rightbottom = ToMapPoint(m_rectRight, m_rectBottom);	
            return new MireVo.Rectangle(lefttop.X, lefttop.Y, rightbottom.X, rightbottom.Y);
        }

        private Points GetZoomShape()
        {	            			
            Points pts ;			
            Point lefttop = ToMapPoint(m_rectLeft, m_rectTop);
            Point rightbottom = ToMapPoint(m_rectRight, m_rectBottom);
            pts = new Points(ShapeType.Box);
            pts.Add(lefttop.X, lefttop.Y);
            pts.Add(rightbottom.X, rightbottom.Y);			
            return pts;
        }

        private bool IsRectMoved()
        {            
            // Only the width is tested: a rectangle counts as drawn once it is more than one pixel
            // wide, whatever its height.
            return m_rectRight - m_rectLeft > 1;
 
        }

        private void StartLine(int x, int y)
        {
            StartDrag(x, y);
        }

        private void DragLine(int x, int y)
        {
            UpdateDrag(x, y);
            DrawTool();
            if( (LineToolMove != null) && (IsDragMoved() ))
                OnLineToolMove(new LineToolEventArgs(GetLineShape()));
        }

        private void StopLine()
        {
            CancelTool();
            if(IsDragMoved())
                OnLineToolFinished (new LineToolEventArgs(GetLineShape()));
        }

        private Points  GetLineShape()
        {
            Points pts = new Points(ShapeType.Line);

            Point p = ToMapPoint(m_dragStart.X, m_dragStart.Y);            

            pts.Add(p.X, p.Y);
            p = ToMapPoint(m_dragEnd.X, m_dragEnd.Y);
            pts.Add(p.X, p.Y);

            return pts;
        }

        private void StartPan(int x, int y)
        {
            StartDrag(x, y);
        }

        private void DragPan(int x, int y)
        {
            UpdateDrag(x, y);
            DrawTool();
        }

        /// <summary>
        /// A press and release at exactly the same pixel is a click and raises PanToolClick; any
        /// movement pans. The center shifts by the map-space difference from end point to start
        /// point, so the content follows the mouse. Example: dragging from map x 10 to map x 12
        /// moves the center by -2.
        /// </summary>
        private void StopPan()
        {
            StopDrag();
                
            if (m_dragStart == m_dragEnd)
            {
                FirePanToolClickEvent(ToMapPoint(m_dragStart.X, m_dragStart.Y));
            }
            else 
            {                
                Point prev = ToMapPoint(m_dragStart.X, m_dragStart.Y);
                Point next = ToMapPoint(m_dragEnd.X, m_dragEnd.Y);	

                Point center = this.Extent.Center;

                center.X += prev.X - next.X;
                center.Y += prev.Y - next.Y;

                CenterAt(center);
                RefreshMap();	
            }
        }

        private bool IsPanning
        {           
            get { return IsDragging && this.MapTool == MapTool.Pan; }
        }

        private void StartCircle(int x, int y)
        {
            StartDrag(x, y);
        }

        /// <summary>
        /// Example: offsets 3 and 4 give 5. CalcHypot truncates the square root to an int before
        /// rounding.
        /// </summary>
        private int CalcDistance(int x1, int y1, int x2, int y2)
        {
            return (int) Math.Round((float)Math.Abs(CalcHypot(x1 - x2, y1 - y2)));
        }

        private int CalcHypot(int a, int b)
        {	            			            
            return (int) Math.Sqrt(a*a + b*b);            
        }

        /// <summary>
        /// The radius is the map distance from the press point to the current point. When radius is
        /// not null, it also receives that value.
        /// </summary>
        unsafe private Shape GetCircleShape(double* radius)
        {            
            Point center = ToMapPoint(m_dragStart.X, m_dragStart.Y);

            Point p2 = ToMapPoint(m_dragEnd.X, m_dragEnd.Y);
            double r = MeasureDistance(center, p2);
            Shape shape = new Shape();
            shape.MakeCircle(center.X, center.Y, r);

            if (radius != null)
                *radius = r;

            return shape;
        }

        /// <summary>
        /// A new vertex list is started only when no drag is active; later clicks append to it.
        /// StartDrag resets the drag origin to each new vertex.
        /// </summary>
        private void StartPolygon(int x, int y)
        {
            if(!IsDragging)            
                m_toolPoints = new System.Collections.ArrayList();
            m_toolPoints.Add(new System.Drawing.Point(x, y));
            StartDrag(x, y);
        }

        private void DragPolygon(int x, int y)
        {
            UpdateDrag(x, y);
            DrawTool();
            if( (PolygonToolMove != null) && (m_toolPoints.Count >= 1))
                OnPolygonToolMove(new PolygonToolEventArgs(GetPolygonShape(true)));
        }

        private void StopPolygon()
        {
            CancelTool();

            // At least three clicked vertices are needed to finish a polygon. The drag end is not
            // included in the final shape.
            if(m_toolPoints.Count > 2)
                OnPolygonToolFinished(new PolygonToolEventArgs(GetPolygonShape(false)));
        }

        /// <summary>
        /// The ring is closed by repeating the first vertex. addDragEnd inserts the current mouse
        /// position as a provisional vertex before the closing point. m_toolPoints must hold at
        /// least one point.
        /// </summary>
        private Polygon  GetPolygonShape(bool addDragEnd)
        {            
            Points pts = new Points(ShapeType.Polygon);

			for (int i = 0; i < m_toolPoints.Count; i++)
			{
                System.Drawing.Point toolPoint = DrawingPoint(m_toolPoints[i]);
				Point mapPoint = ToMapPoint(toolPoint.X, toolPoint.Y) ;
                pts.Add(mapPoint.X, mapPoint.Y);
            }

			if(addDragEnd)
            {
                Point lastPoint  = ToMapPoint(m_dragEnd.X, m_dragEnd.Y);            
                pts.Add(lastPoint.X, lastPoint.Y);
            }

            System.Drawing.Point firstPoint = DrawingPoint(m_toolPoints[0]);
			Point firstMapPoint = ToMapPoint(firstPoint.X, firstPoint.Y);
            pts.Add(firstMapPoint.X, firstMapPoint.Y);

            Polygon polygon = new Polygon();
            polygon.Add(pts);

            return polygon;
        }

        /// <summary>
        /// Shared by the Polyline and Distance tools. The same list handling applies as for
        /// polygons.
        /// </summary>
        private void StartPolyline(int x, int y)
        {
            if(!IsDragging)            
                m_toolPoints = new System.Collections.ArrayList();            
            m_toolPoints.Add(new System.Drawing.Point(x, y));
            StartDrag(x, y);
        }    

        private void DragPolyline(int x, int y)
        {
            UpdateDrag(x, y);
            DrawTool();
            if ( (PolylineToolMove != null) && (m_toolPoints.Count >= 1))
                OnPolylineToolMove(new PolylineToolEventArgs(GetPolylineShape(true)));
        }

        private void StopPolyline()
        {
            CancelTool();
            // At least two clicked vertices are needed to finish a polyline.
            if(m_toolPoints.Count > 1)
                OnPolylineToolFinished(new PolylineToolEventArgs(GetPolylineShape(false)));
        }

        private Polyline  GetPolylineShape(bool addDragEnd)
        {
            Points pts = new Points(ShapeType.Line);

			for (int i = 0; i < m_toolPoints.Count; i++)
            {
                System.Drawing.Point toolPoint = DrawingPoint(m_toolPoints[i]);
                Point mapPoint = ToMapPoint(toolPoint.X, toolPoint.Y) ;
                pts.Add(mapPoint.X, mapPoint.Y);
            }

            if(addDragEnd)
            {
                Point lastPoint  = ToMapPoint(m_dragEnd.X, m_dragEnd.Y);
                pts.Add(lastPoint.X, lastPoint.Y);
            }
            Polyline polyline = new Polyline();
            polyline.Add(pts);
            return  polyline;

        }
        private void DragDistance(int x, int y)
        {
            UpdateDrag(x, y);
            DrawTool();

            if( (DistanceToolMove != null) && (m_toolPoints.Count >= 1))
                OnDistanceToolMove(new DistanceToolEventArgs(GetDistanceShape(true)));
        }

        private void StopDistance()
        {
            CancelTool();
            // The finished distance shape includes the last mouse position as well as the clicked
            // vertices.
            if(m_toolPoints.Count > 1)
                OnDistanceToolFinished(new DistanceToolEventArgs(GetDistanceShape(true)));
        }	

        private Points  GetDistanceShape(bool addDragEnd)
        {
            Points pts = new Points(ShapeType.Line);

			for (int i = 0; i < m_toolPoints.Count; i++)
			{
                System.Drawing.Point toolPoint = DrawingPoint(m_toolPoints[i]);
                Point mapPoint = ToMapPoint(toolPoint.X, toolPoint.Y) ;
                pts.Add(mapPoint.X, mapPoint.Y);
            }

            if(addDragEnd)
            {
                Point lastPoint  = ToMapPoint(m_dragEnd.X, m_dragEnd.Y);            
                pts.Add(lastPoint.X, lastPoint.Y);
            }            

            return pts;
        }

        private bool AnimationLayerCreated
        {
            get
            {
                if (m_AnimationLayer == null)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// The buffer's view is re-synchronized after the animation layer is added, in the same
        /// order as SetupMapBuffer. Failures are ignored so the paint continues.
        /// </summary>
        private void UpdateAnimationLayer()
        {
            try
            {
                AddAnimationLayer(m_mapBuffer);
                m_mapBuffer.FullExtent = this.FullExtent;
                m_mapBuffer.ZoomFull();
                m_mapBuffer.Extent = this.Extent;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the control's thread when raised by the System.Timers.Timer, through its
        /// SynchronizingObject (on a thread-pool thread while the control has no handle). It is also called
        /// directly by StartAnimation, with null arguments, to show the first frame at once. It
        /// only flags the restart, and only while animation mode is on, so that a handler's
        /// StopAnimation ends the events; the actual restart happens in DrawMap's finally block.
        /// </summary>
        private void OnAnimationTimer(Object source, System.Timers.ElapsedEventArgs e)
        {
            FireRefreshAnimationLayerEvent();
            m_restartAnimationTimer = m_animationMode;
            this.Invalidate();
        }

        /// <summary>
        /// Handler exceptions are swallowed here so they cannot escape from the timer's event.
        /// </summary>
        private void FireRefreshAnimationLayerEvent()
        {
            try
            {
                OnRefreshAnimationLayer( new RefreshAnimationLayerArgs() );
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the buffer map only when invalidated (smoothing change, bitmap export) or on
        /// first use. Properties copied at creation time — size, smoothing, font quality — do not
        /// follow later changes until the buffer is invalidated again.
        /// </summary>
        private void SetupMapBuffer()
        {
            if (m_invalidateMapBuffer || m_mapBuffer == null)
            {
                DisposeMapBuffer();

                // create map buffer
                MireVo.Map mapBuffer = new MireVo.Map();
                
                mapBuffer.BackColor = m_map.BackColor;
                // The buffer must not paint a background, or it would hide the back map it is
                // layered over.
                mapBuffer.DrawBackColor = false;
            
                mapBuffer.Width = m_map.Width;
                mapBuffer.Height = m_map.Height;
                mapBuffer.SmoothingMode = this.SmoothingMode;
                mapBuffer.FontQuality = this.FontQuality;
                m_mapBuffer = mapBuffer;

                m_invalidateMapBuffer = false;
            }

            // Order matters: the full extent is set and zoomed to first, so that the following
            // Extent assignment is interpreted inside the same bounds as the main map. The two
            // maps then share the same view.
            m_mapBuffer.FullExtent = this.FullExtent;
            m_mapBuffer.ZoomFull();
            m_mapBuffer.Extent = this.Extent;

            // BackMap is reset each frame. DrawMap sets it again only when not panning.
            m_mapBuffer.BackMap = null;
            m_mapBuffer.Rotation = RotationAngle;
            m_mapBuffer.MapUnit = this.MapUnit;
            m_mapBuffer.ScaleBar = this.ScaleBar;
        }

        private void BufferPaint(System.Drawing.Graphics g, IntPtr bufferHdc)
        {
            if (m_mapBuffer != null)
            {                
                System.Drawing.Graphics bufferGraphics = null;
                try
                {
                    bufferGraphics = System.Drawing.Graphics.FromHdc(bufferHdc);
                    base.OnPaint(new PaintEventArgs(bufferGraphics, new System.Drawing.Rectangle(0, 0, m_map.Width, m_map.Height)));
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    if (bufferGraphics != null) bufferGraphics.Dispose();
                }
            }
        }

        /// <summary>
        /// Handler exceptions are swallowed so a failing handler cannot break mouse-up processing.
        /// </summary>
        private void FirePanToolClickEvent(Point p)
        {
            try
            {
                OnPanToolClick( new PanToolClickEventArgs( p) );
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Rotates the offset (x, y) by angle degrees around (centerX, centerY) and rounds to whole
        /// pixels. x and y are offsets relative to the center, not absolute positions. Example:
        /// center (200,150), offset (100,0), angle 180 gives (100,150).
        /// </summary>
        private System.Drawing.Point Rotate(int centerX, int centerY, int x, int y,double angle)
        {
            angle = angle * System.Math.PI / 180; 
            double dx = x;
            double dy = y;
            int rx = (int)Math.Round(Math.Cos(angle) * dx - Math.Sin(angle) * dy + centerX);
            int ry = (int)Math.Round(Math.Sin(angle) * dx + Math.Cos(angle) * dy + centerY);
            return new System.Drawing.Point(rx, ry);
        }

        /// <summary>
        /// Raises MapScaleChanged only when the scale actually differs from oldScale. The flag
        /// blocks re-entry, so a handler that changes the scale itself does not trigger a nested
        /// event. The flag is reset in finally, so an exception in a handler does not silence later
        /// changes.
        /// </summary>
        private void FireMapScaleChangedEvent(double oldScale)
        {
            if (oldScale != MapScale)
            {
                if (!m_MapScaleChangedProcessed)
                {
                    try
                    {
                        m_MapScaleChangedProcessed = true;
                        OnMapScaleChanged(new MapScaleChangedEventArgs());
                    }
                    finally
                    {
                        m_MapScaleChangedProcessed = false;
                    }
                }
            }
        }
        #endregion // Private methods
       
    }

}
