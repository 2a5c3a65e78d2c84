using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MireVo.Windows
{
	/// <summary>
    /// Animation layer object
	/// </summary>
	public class AnimationLayer: IEnumerable, IEnumerator
	{
        /// <summary>
        /// The layer's events live in this list; GeoEvent objects handed out are fresh wrappers
        /// over its entries, not stored instances.
        /// </summary>
        private MapShapes m_list;
        private Map m_map;
        /// <summary>
        /// Enumeration cursor; -1 means before the first item. The layer is its own enumerator, so
        /// two loops over it at once share this cursor.
        /// </summary>
        private int m_nIndex;

        /// <summary>
        /// Leaves every field unset; any member that uses the list or map will throw on an instance
        /// built this way.
        /// </summary>
        internal AnimationLayer()
        {
        }

        internal AnimationLayer(Map map)
        {
            m_list = new MapShapes(map.GetMapObj());
            m_map = map;
            m_nIndex = -1;
        }
        
        /// <summary>
        /// Adds an event (geographical shape) to the animation layer.
        /// </summary>
        /// <param name="geoEvent">The geographical event object to add to the animation layer.</param>
        public void Add(GeoEvent geoEvent)  
        {
            // The shape goes in first and the other values are copied onto the returned entry; the
            // passed event stays detached and later edits to it do not reach the layer.
            MapShape ms = m_list.Add(geoEvent.Shape);
            ms.Tag = geoEvent.Tag;
            ms.Label = geoEvent.Label;
            ms.Symbol = geoEvent.Symbol;
            ms.Font = geoEvent.Font;
        }

        /// <summary>
        /// Returns the event (geographical shape) at the specified 0-based index.
        /// </summary>
        /// <param name="index">0-based index of the event in the animation layer to return.</param>
        public GeoEvent this[int index] 
        {
            get
            {
                // Each read builds a new wrapper, so two reads of one index give distinct objects
                // that edit the same layer shape.
                return new GeoEvent(m_list.get_Item(index));
            }
            set
            {
                // Copies the values onto the existing entry rather than replacing it, keeping its
                // position in the list.
                MapShape ms = m_list.get_Item(index);
                ms.Shape = value.Shape;
                ms.Tag = value.Tag;
                ms.Label = value.Label;
                ms.Symbol = value.Symbol;
                ms.Font = value.Font;
            }
        }

		/// <summary>
		/// Number of events (geographical shapes) in the animation layer.
		/// </summary>
		public int Count 
		{
			get 
            {
                return m_list.Count;
            }
        }

		/// <summary>
		/// Clears the animation layer.
		/// </summary>
        public void Clear()
        {
            m_list.Clear();
        }

		/// <summary>
		/// Removes the specified event from the animation layer.
		/// </summary>
        /// <param name="index">0-based index of the event in the animation layer to remove.</param>
		public void Remove(int index)
		{
            m_list.Remove(index);
        }

		/// <summary>
		/// Gets an event (geographical shape) in the animation layer with the specified tag.
		/// </summary>
        /// <param name="tag">The tag identifier of the event to retrieve.</param>
		/// <returns>The event object.</returns>
		public GeoEvent FindEvent(string tag)
		{
            int nCount = m_list.Count;
            for (int i = 0; i < nCount; ++i)
            {
                // Tags are compared ignoring case, and the first match in index order wins, so
                // duplicate tags hide later events. A null tag matches only a null stored tag.
                if (String.Compare(tag, (string)m_list.get_Tag(i), true) == 0)
                {
                    return new GeoEvent(m_list.get_Item(i));
                }
            }
            return null;
		}

		/// <summary>
		/// Forces a refresh of the map window
		/// </summary>
		public void Refresh()
		{
            m_map.RefreshMapFromBuffer();
		}

		/// <summary>
		/// Overall opacity (transparency) of the animation layer (from 0.0 to 1.0).
		/// </summary>
		public double Opacity
		{
            get
            {
                return m_list.Opacity;
            }
            set
            {
                m_list.Opacity = value;
            }
		}

		/// <summary>
		/// Visibility property for the animation layer.
		/// </summary>
		public bool Visible
		{
 			get 
            {
                return m_list.Visible;
            }
            set
            {
                m_list.Visible = value;
            }
        }

        /// <summary>
        /// Returns the event whose index the list reports for the point within the given distance,
        /// or null when it reports a negative index.
        /// </summary>
        public GeoEvent Identify(Point point, int distance)
        {
            int index = m_list.IdentifyIndex(point, distance);
            if (index >= 0)
                return new GeoEvent(m_list.get_Item(index));
            return null;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual IEnumerator GetEnumerator()
        {
            // Resetting here means each foreach restarts from the beginning, but also rewinds any
            // loop already running.
            Reset();
            return this;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public virtual void Reset()
        {
			m_nIndex = -1;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool MoveNext()
		{
			++m_nIndex;
			// Count is read on every step, so removing items while iterating shortens the loop
			// instead of throwing.
            return m_nIndex < m_list.Count;
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
		public virtual object Current 
		{
			get
			{
                int nIndex = m_nIndex;
                // Before the first MoveNext this returns a string, not a GeoEvent, so a cast to
                // GeoEvent would fail.
                if (nIndex < 0)
					return "Error: Invalid Operation";

				return new GeoEvent(m_list.get_Item(nIndex));
			}
		}

        internal DynamicLayer GetDynamicLayer()
        {
            return m_list;
        }
	}
}
