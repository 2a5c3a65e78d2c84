/*
 * Internal wrapper around a native ICMap pointer. It adds lazily built helpers, layer lookups,
 * unit conversions and hooks around drawing. ScaleBar and MapShapes are created on first read, and
 * ScaleBarCreated and MapShapesCreated report whether that has happened without creating them.
 * BeforeMapDraw draws the scale bar and adds map shapes, and AfterMapDraw removes them again. The
 * map also enumerates itself, using m_nIndex as the cursor.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing.Design;

namespace MireVo
{
    internal partial class Map : System.Collections.IEnumerable, System.Collections.IEnumerator
    {
        internal unsafe ICMap *m_pIntObj;

        internal unsafe Map(ICMap *pIntObj)
        {
            m_pIntObj = pIntObj;
            // Unlike the other wrappers, both constructors call Init once the native object is in
            // place.
            Init();

        }
        public Map()
        {
            CreateIntObj();
            Init();
            

        }
        
        /// <summary>
        /// Enumeration cursor shared by GetEnumerator, Reset and Current; -1 means before the first
        /// item.
        /// </summary>
        private int m_nIndex;
         private ScaleBar m_scaleBar;




        

        public ScaleBar ScaleBar
        {
            get
            {
                // A default ScaleBar is created on first read. The setter accepts any value,
                // including null, and a null value makes the next read create a fresh default.
                if (m_scaleBar == null)
                {
                    m_scaleBar = new ScaleBar();
                }
                return m_scaleBar;
            }
            set
            {
                m_scaleBar = value;
            }
        }

        private MapShapes m_mapShapes;

        public MapShapes MapShapes
        {
            get
            {
                if (m_mapShapes == null)
                {
                    // The shapes helper is created once per map, with this map passed to it.
                    m_mapShapes = new MapShapes(this);
                }
                return m_mapShapes;
            }
        }

        public Layer AddLayer(Object layerSource)
        {
            return AddLayer(layerSource, null);
        }
        public int FromMapDistance(double distance)
        {
            // Divides by the map distance of one unit, then rounds to the nearest int. For
            // example, with ToMapDistance(1) = 0.5, a distance of 250 gives 500. Math.Round sends
            // halves to the even neighbour, so 2.5 becomes 2.
            return (int)Math.Round(distance / ToMapDistance(1));
        }

        public void RemoveLayer(String layerName)  
        {
            int nIndex = GetLayerIndex(layerName);
            // A negative index from GetLayerIndex is skipped, and then nothing is removed.
            if (nIndex >= 0)
                RemoveLayer(nIndex);
        }

        public Layer FindLayer(String layerName)
        {
            Layer layer = null;
            try
            {
                // Any exception from the name indexer is caught and discarded, so the method
                // returns null instead of throwing.
                layer = this[layerName];
            }
            catch (Exception ex)
            {
            }
            return layer;
        }
        
        
        
        
        public double ConvertArea(double area, MeasureUnit fromUnit, MeasureUnit toUnit)
        {
            double factor = ConvertDistance(1, fromUnit, toUnit);
            // Area scales by the square of the linear factor. For example, a factor of 0.3048
            // turns an area of 10 into 0.3048² × 10 ≈ 0.929.
            return Math.Pow(factor, 2) * area;
        }


        #region IEnumerable and IEnumerator Members

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            m_nIndex = -1;
            return this;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public virtual void Reset()
        {
            m_nIndex = -1;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
    	public virtual object Current
        {
    		get
            {
                int nIndex = m_nIndex;
                // While the cursor is still -1, Current returns a text message instead of an item.
                if (nIndex < 0)
                    return "Error: Invalid Operation";
                return this[nIndex];
            }
        }
        #endregion        

        internal bool ScaleBarCreated
        {
            get
            {
                // Reads the field directly, so checking does not create the scale bar the way the
                // ScaleBar getter would.
                return m_scaleBar != null;
            }
        }
        internal bool MapShapesCreated
        {
            get
            {
                return m_mapShapes != null;
            }
        }

        internal void DrawMapHdc(IntPtr hdc, bool repaint)
        {
            DrawMapHdc(hdc, 0, 0, repaint);
        }

        /// <summary>
        /// Floors a value to a coarser figure according to the digit count of its integer part. One
        /// digit floors to a whole number; two or three digits floor to tens; four or more floor to
        /// tens and then to hundreds. For example, 347.8 has length 3, giving 340. 12345 has length
        /// 5: it floors to 12340, then to 12300.
        /// </summary>
        internal double ScaleBarRound(double value)
        {
            int i, steps;
            double res = value;
            double unit;
            int length;
            length = Convert.ToString(Math.Floor(value)).Length;
            if (length > 3)
                steps = 2;
            else if (length == 1)
                return Math.Floor(value);
            else
                steps = 1; 

            for(i = 0; i < steps; i++)
            {
                unit = Math.Pow(10, i + 1);
                res = Math.Floor(res / unit) * unit;
            }            
            return res;
        }
        private double RoundValue(double value, double divider)
        {
            // Floors the value to a multiple of the divider; for example, 347 with a divider of 50
            // gives 6 × 50 = 300.
            return Math.Floor(value / divider) * divider;
        }

        private void BeforeMapDraw()
        {
            DrawScaleBar();
            AddMapShapes();
        }

        private void AfterMapDraw()
        {
            // Pairs with the AddMapShapes call made in BeforeMapDraw.
            RemoveMapShapes();        
        }
    }
}
