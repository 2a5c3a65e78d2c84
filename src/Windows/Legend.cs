using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.Resources;

namespace MireVo.Windows
{
    /// <summary>
    /// Wraps legend object used for adding a legend to the map
    /// </summary>
    [ToolboxBitmap(typeof(Legend))]
    public class Legend : UserControl, IEnumerable, IEnumerator, ILegendNotifier
    {
        /// <summary>
        /// Created lazily by DelayLoad; stays null if creation throws, and the members that use it
        /// then throw.
        /// </summary>
        private MireVo.Legend m_legend;
        private int m_index;
        private System.Windows.Forms.Timer m_populateTimer;
        /// <summary>
        /// Whether the pending populate includes hidden layers and out-of-scale features.
        /// </summary>
        private bool m_all;
        /// <summary>
        /// A map waiting to be loaded by the timer; cleared after each attempt, so a non-null value
        /// means a populate is pending.
        /// </summary>
        private Map m_map;
        private TreeView tree;
        private ImageList images;
        private IContainer components;

        public Legend()
        {
            InitializeComponent();
            m_legend = null;
            m_index = -1;
            m_all = false;
            m_map = null;

            // The timer keeps running for the life of the control and polls for a pending map
            // every 50 ms; components disposes it with the control.
            m_populateTimer = new System.Windows.Forms.Timer(components);
            m_populateTimer.Interval = 50;        //we use timers to give time for the control to initialize
            m_populateTimer.Tick += new EventHandler(OnPopulateTimer);
            m_populateTimer.Enabled = true;
        }

        private void Populate(Map map, bool all)
        {
            DelayLoad();
            // Drops all entries, including any added by hand, before the map's layers are listed.
            Clear();
            if (map != null)
            {
                int nCount = map.LayerCount;
                for (int i = 0; i < nCount; ++i)
                {
                    if (all || map.IsLayerVisible(i))
                    {
                        Layer layer = map[i];
                        string strLayerDesc = layer.Description;
                        // A layer with no description is listed by name, and features with no
                        // description fall back to the layer text.
                        if(strLayerDesc.Length == 0)
                            strLayerDesc = layer.Name;
                        bool bHasScaleBasedFeature = false;
                        FeatureRenderer fr = layer.Renderer;
                        int nFeatureCount = fr.Count;
                        for (int j = 0; j < nFeatureCount; ++j)
                        {
                            Feature f = fr.get_Item(j);
                            if (all || IsFeatureVisible(f, map.MapScale))
                            {
                                string strDesc = f.Description;
                                if(strDesc.Length == 0)
                                    strDesc = strLayerDesc;
                                m_legend.Add(strDesc, layer.LayerType, f.Symbol);
                                // Any listed scale-based feature sets this flag.
                                bHasScaleBasedFeature |= f.IsScaleBased;
                            }
                        }
                        // Adds a separate entry for the layer's own symbol when it uses the
                        // default symbol and no scale-based feature was listed.
                        if(layer.UseDefaultSymbol && !bHasScaleBasedFeature)
                            Add(strLayerDesc, layer.LayerType, layer.Symbol);
                    }
                }
                // The feature entries above went straight into the legend object, so the tree is
                // rebuilt once here.
                ReloadViewControl();
            }
        }

        /// <summary>
        /// Populates legen with symbols from the specified map object
        /// </summary>
        /// <param name="map">Map that should be used for filling in the symbols</param>
        /// <remarks>Only visible layers are used to fill in the legend</remarks>
        public void Populate(Map map)
        {
            // Only records the request; the timer fills the legend on a later tick, so the entries
            // are not there yet when this call returns.
            m_map = map;
            m_all = false;
        }

        /// <summary>
        /// Populates legend with symbols from the specified map object
        /// </summary>
        /// <param name="map">Map that should be used for filling in the symbols</param>
        /// <remarks>All layers are used to fill in the legend</remarks>
        public void PopulateAll(Map map)
        {
            m_map = map;
            m_all = true;
        }

        /// <summary>
        /// Height of the image that stores a symbol in the legend
        /// </summary>
        [Description("The height of the symbol icons in pixels.")]
        [Category("Appearance")]
        public int IconHeight
        {
            get 
            {
                DelayLoad();
                return m_legend.IconHeight;
            }
            set
            {
                DelayLoad();
                m_legend.IconHeight = value;
                // The getters are read back so the image list is sized with the legend's stored
                // values. Changing the image size empties the list, so the tree is rebuilt.
                images.ImageSize = new Size(IconWidth, IconHeight);
                ReloadViewControl();
            }
        }

        /// <summary>
        /// Width of the image that stores a symbol in the legend
        /// </summary>
        [Description("The width of the symbol icons in pixels.")]
        [Category("Appearance")]
        public int IconWidth
        {
            get 
            {
                DelayLoad();
                return m_legend.IconWidth;
            }
            set
            {
                DelayLoad();
                m_legend.IconWidth = value;
                
                images.ImageSize = new Size(IconWidth, IconHeight);
                ReloadViewControl();
            }
        }

        /// <summary>
        /// Number of entries in the legend
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Count
        {
            get 
            {
                DelayLoad();
                return m_legend.Count;
            }
        }

        /// <summary>
        /// Appends a textual entry with a polygon symbol to the end of the legend
        /// </summary>
        /// <param name="text">The text for the new legend entry</param>
        /// <param name="lineColor">Line color for the symbol at the new legend entry</param>
        /// <param name="fillColor">Fill color for the symbol at the new legend entry</param>
        /// <returns>Legend entry object</returns>
        public LegendItem Add(string text, System.Drawing.Color lineColor, System.Drawing.Color fillColor)
        {
            DelayLoad();
            Symbol symbol = new Symbol();
            // Polygon entries get a line width of 1 so the outline shows in the icon.
            symbol.Size = 1;
            symbol.LineColor = lineColor;
            symbol.FillColor = fillColor;
            return Add(text, MireVo.LayerType.Polygon, symbol);
        }

        /// <summary>
        /// Appends an entry to the end of the legend
        /// </summary>
        /// <param name="text">The text for the new legend entry</param>
        /// <param name="type">Layer type for the symbol at the new legend entry</param>
        /// <param name="symbol">Symbol for the new legend entry</param>
        /// <returns>Legend entry object</returns>
        /// <remarks>
        /// Symbol is ignored if layer type is pushpin or text. In those cases symbol is taken from the  
        /// corresponding features on the map.
        /// You should call the Populate or PopulateAll methods of the legend to refill the legend.
        /// The Add method is useful if you would like to add something to the legend before or
        /// after the map's legend items.
        /// </remarks>
        public LegendItem Add(string text, LayerType type, Symbol symbol)
        {
            DelayLoad();
            int nItem = m_legend.Add(text, type, symbol);
            ReloadViewControl();
            return new LegendItem(m_legend, nItem, this);
        }

        /// <summary>
        /// Appends an text entry to the end of the legend
        /// </summary>
        /// <param name="text">The text for the new legend entry</param>
        /// <returns>Legend entry object</returns>
        /// <remarks>
        /// You should call the Populate or PopulateAll methods of the legend to refill the legend.
        /// The Add method is useful if you would like to add something to the legend before or
        /// after the map's legend items.
        /// </remarks>
        public LegendItem Add(string text)
        {
            DelayLoad();
            int nItem = m_legend.Add(text);
            ReloadViewControl();
            return new LegendItem(m_legend, nItem, this);
        }

        /// <summary>
        /// Inserts an entry to the legend at the specified index
        /// </summary>
        /// <param name="index">Index where a new entry should be added</param>
        /// <returns>Legend entry object</returns>
        /// <remarks>
        /// You should call the Populate or PopulateAll methods of the legend to refill the legend.
        /// The Insert method is useful if you would like to add something to the legend before or
        /// after the map's legend items.
        /// </remarks>
        public LegendItem Insert(int index)
        {
            DelayLoad();
            // No tree reload here, unlike Add and Remove, so the new entry shows only after the
            // next change that rebuilds the tree.
            return new LegendItem(m_legend, m_legend.Insert(index), this);
        }

        /// <summary>
        /// Clears legend entries
        /// </summary>
        public void Clear()
        {
            DelayLoad();
            m_legend.Clear();
            ReloadViewControl();
        }

        /// <summary>
        /// Removes an entry at specified index
        /// </summary>
        /// <param name="index">0-based index of a legend entry to remove</param>
        public void Remove(int index)
        {
            DelayLoad();
            m_legend.Remove(index);
            ReloadViewControl();
        }

        /// <summary>
        /// Legend entry at specified index
        /// </summary>
        /// <param name="index">0-based index of a legend entry</param>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public LegendItem this[int index]
        {
            get
            {
                DelayLoad();
                // No range check; the index goes to the legend object on first use of the item.
                return new LegendItem(m_legend, index, this);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public virtual IEnumerator GetEnumerator()
        {
            Reset();
            return this;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Reset()
        {
            m_index = -1;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public virtual bool MoveNext()
        {
            ++m_index;
            // Count calls DelayLoad, so enumerating can create the underlying legend.
            return m_index < Count;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual object Current
        {
            get
            {
                int nIndex = m_index;
                // Before the first MoveNext this returns a string, not a LegendItem.
                if (nIndex < 0)
                    return "Error: Invalid Operation";

                return this[nIndex];
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public virtual void ItemUpdated()
        {
            ReloadViewControl();
        }

        private void DelayLoad()
        {
            if (m_legend == null)
            {
                // In the designer the project folder is set from the site first so the legend
                // object can be created at design time.
                if (this.DesignMode)
                    MapEnv.SetProjectDir(this.Site);
                try
                {
                    // Creation failures are swallowed; m_legend stays null and the next call
                    // retries.
                    m_legend = new MireVo.Legend();
                }
                catch (Exception)
                {
                }
            }
        }

        private bool IsFeatureVisible(Feature f, double scale)
        {
            // A scale of zero or less shows every feature. A limit of zero or less on either side
            // means that side has no limit. For example, with limits 1000 and 50000, scale 500
            // hides the feature and 20000 shows it.
            if (scale > 0.0)
            {
                if (f.MinScale > 0.0 && scale < f.MinScale)
                    return false;
                if (f.MaxScale > 0.0 && scale > f.MaxScale)
                    return false;
            }
            return true;
        }

        private void ReloadViewControl()
        {
            try
            {
                // The finally makes sure EndUpdate always runs, so a failure partway through does
                // not leave the tree frozen.
                tree.BeginUpdate();
                // Nodes and images are cleared together so each node's image index matches its
                // position in the image list.
                ClearItems();

                int nCount = Count;
                for (int i = 0; i < nCount; ++i)
                    AddItem(this[i]);
            }
            finally
            {
                tree.EndUpdate();
            }
        }

        private void AddItem(LegendItem item)
        {
            // Entries with no symbol, or whose icon cannot be drawn, are shown as text only.
            if (!item.IsSymbolSet() || !AddItemImage(item))
                tree.Nodes.Add(item.Text);
        }

        private bool AddItemImage(LegendItem item)
        {
            // Icons are drawn on the control's back colour so they blend into the tree.
            Image img = item.Symbol.CreateIcon(item.LayerType, IconWidth, IconHeight, this.BackColor);
            if (img == null)
                return false;
            images.Images.Add(img);
            // The image just added is the last in the list; it serves as both the normal and the
            // selected image.
            tree.Nodes.Add(new TreeNode(item.Text, images.Images.Count - 1, images.Images.Count - 1));
            return true;
        }


        private void ClearItems()
        {
            tree.Nodes.Clear();
            images.Images.Clear();
        }

        private void OnPopulateTimer(object source, EventArgs e)
        {
            if (m_map != null)
            {
                try
                {
                    // Errors are swallowed so a failing map cannot stop the timer. The request is
                    // dropped either way, so a failed populate is not retried.
                    Populate(m_map, m_all);
                }
                catch (Exception)
                {
                }
                m_map = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tree = new System.Windows.Forms.TreeView();
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // tree
            // 
            this.tree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tree.ImageIndex = -1;
            this.tree.Location = new System.Drawing.Point(0, 0);
            this.tree.Name = "tree";
            this.tree.SelectedImageIndex = -1;
            this.tree.ShowLines = false;
            this.tree.ShowPlusMinus = false;
            this.tree.ShowRootLines = false;
            this.tree.Size = new System.Drawing.Size(150, 150);
            this.tree.TabIndex = 0;
            tree.ImageList = images;
            this.tree.BackColor = this.BackColor;

            this.images.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.images.ImageSize = new System.Drawing.Size(20, 16);
            this.images.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // Legend
            // 
            this.Controls.Add(this.tree);
            this.Name = "Legend";
            this.ForeColorChanged += new System.EventHandler(this.Legend_ForeColorChanged);
            this.BackColorChanged += new System.EventHandler(this.Legend_BackColorChanged);
            this.ResumeLayout(false);
        }

        private void Legend_BackColorChanged(object sender, EventArgs e)
        {
            this.tree.BackColor = this.BackColor;
        }

        private void Legend_ForeColorChanged(object sender, EventArgs e)
        {
            this.tree.ForeColor = this.ForeColor;
        }
    }

}
