/*
 * Per-item and collection views over a Route's segments and streets. Segment and Street pair a
 * route with an index, and each property calls the matching get_ accessor on the route. Nothing is
 * cached, so values reflect the route at the moment of reading. Segments and Streets index and
 * enumerate these handles. Each is its own enumerator, with a cursor that starts at -1 and is
 * bounded by the route's SegmentCount or StreetCount.
 */
using System;
using System.Runtime;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections;

namespace MireVo
{
    /// <summary>
    /// Handle to one segment of a route. The index is not checked when the handle is built.
    /// </summary>
    public class Segment
    {
        /// <summary>
        /// Route that every property reads through.
        /// </summary>
        Route m_route;
        /// <summary>
        /// Position of this segment in the route, fixed at construction.
        /// </summary>
        private int m_nSegment;

        internal Segment(Route route, int nSegment)
        {
            m_route = route;
            m_nSegment = nSegment;
        }

        #region indirect Properties
        public object SegmentID 
        {
    	    get
            {
                return m_route.get_SegmentID(m_nSegment); 
            }
        }
        /// <summary>
        /// IndexerName makes this indexer appear as FieldValue, instead of the default Item, to
        /// languages that use named indexed properties.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("FieldValue")]
        public object this[object field]
        {
            get
            {
                // The field key is passed through unchanged, together with this segment's index.
                return m_route.get_SegmentFieldValue(m_nSegment, field);
            }
        }
        public int TurnAngle
        {
            get
            {
                return m_route.get_SegmentTurnAngle(m_nSegment);
            }
        }
        public int Time
        {
            get
            {
                return m_route.get_SegmentTime(m_nSegment);
            }
        }
        public double Distance
        {
            get
            {
                return m_route.get_SegmentDistance(m_nSegment);
            }
        }

        public CompassDirection Direction
        {
            get
            {
                return m_route.get_SegmentDirection(m_nSegment);
            }
        }
        public Point Start
        {
            get
            {
                return m_route.get_SegmentStart(m_nSegment);
            }
        }
        public Point End
        {
            get
            {
                return m_route.get_SegmentEnd(m_nSegment);
            }
        }
        public Shape Shape
        {
            get
            {
                return m_route.get_SegmentShape(m_nSegment);
            }
        }
        #endregion
    }

    /// <summary>
    /// Handle to one street of a route, built the same way as Segment and likewise not checked when
    /// it is built.
    /// </summary>
    public class Street
    {
        Route m_route;
        /// <summary>
        /// Position of this street in the route, fixed at construction.
        /// </summary>
        private int m_nStreet;

        internal Street(Route route, int nStreet)
        {
            m_route = route;
            m_nStreet = nStreet;
        }

        #region indirect Properties
        public int TurnAngle
        {
            get
            {
                return m_route.get_StreetTurnAngle(m_nStreet);
            }
        }
        public int Time
        {
            get
            {
                return m_route.get_StreetTime(m_nStreet);
            }
        }
        public double Distance
        {
            get
            {
                return m_route.get_StreetDistance(m_nStreet);
            }
        }
        public CompassDirection Direction
        {
            get
            {
                return m_route.get_StreetDirection(m_nStreet);
            }
        }
        public String Name
        {
            get
            {
                // Read from the route on every access, like the street's other properties.
                return m_route.get_StreetName(m_nStreet);    
            }
        }
        public Point Start
        {
            get
            {
                return m_route.get_StreetStart(m_nStreet);
            }
        }
        public Point End
        {
            get
            {
                return m_route.get_StreetEnd(m_nStreet);
            }
        }
        public Shape Shape
        {
            get
            {
                return m_route.get_StreetAsShape(m_nStreet);
            }
        }
        public int StartSegment
        {
            get
            {
                return m_route.get_StreetStartSegment(m_nStreet);
            }
        }
        public int EndSegment
        {
            get
            {
                return m_route.get_StreetEndSegment(m_nStreet);
            }
        }
        #endregion
    }

    /// <summary>
    /// Enumerates a route's segments in index order, from 0 to SegmentCount minus 1, and acts as
    /// its own enumerator.
    /// </summary>
    public class Segments : System.Collections.IEnumerable, System.Collections.IEnumerator
    {
        Route m_route;
        private int m_nIndex;

        internal Segments(Route route)
        {
            // Reset sets only the cursor to -1, so running it before m_route is assigned is
            // harmless.
            Reset();
            m_route = route;
        }
        public Segment this[int index]
        {
            get
            {
                // Builds a fresh handle on each call; the index is not checked here.
                return new Segment(m_route, index);
            }
        }
        public int Count
        {
            get
            {
                // Asked from the route on each read, so the count follows the route.
                return m_route.SegmentCount;
            }
        }

    /// <summary>Enumerator</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public virtual System.Collections.IEnumerator GetEnumerator()
        {
            // Returns this same object and leaves the cursor where it is; only the constructor and
            // Reset set it back to -1.
            return this;
        }

    /// <summary>Enumerator</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public virtual void Reset()
        {
            m_nIndex = -1;
        }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public virtual bool MoveNext()
        {
	        // Advances first and then compares. With SegmentCount 3, the cursor moves to 0, 1 and
	        // 2, returning true each time, then reaches 3 and returns false. Further calls keep
	        // increasing it.
	        m_nIndex = m_nIndex + 1;
            return m_nIndex < m_route.SegmentCount;
        }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public virtual object Current
        {
    		get
            {
                int nIndex = m_nIndex;
                // Before the first MoveNext the cursor is -1, and a text message is returned in
                // place of a Segment.
                if (nIndex < 0)
                    return "Error: Invalid Operation";
                return new Segment(m_route, nIndex);
            }
        }
    }

    /// <summary>
    /// Enumerates a route's streets in index order, from 0 to StreetCount minus 1, using the same
    /// self-enumerator pattern as Segments.
    /// </summary>
    public class Streets : System.Collections.IEnumerable, System.Collections.IEnumerator
    {
        Route m_route;
        private int m_nIndex;

        internal Streets(Route route)
        {
            // Puts the cursor at -1 so that the first MoveNext lands on index 0.
            Reset();
            m_route = route;
        }
        public  Street this[int index]
        {
            get
            {
                // Builds a fresh Street handle on each call; the index is not checked here.
                return new Street(m_route, index);
            }
        }
        public int Count
        {
            get
            {
                return m_route.StreetCount;
            }
        }

    /// <summary>Enumerator</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public virtual System.Collections.IEnumerator GetEnumerator()
        {
            // Returns this same object without moving the cursor.
            return this;
        }

    /// <summary>Enumerator</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public virtual void Reset()
        {
            m_nIndex = -1;
        }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public virtual bool MoveNext()
        {
	        m_nIndex = m_nIndex + 1;
            // Works like Segments.MoveNext, bounded by StreetCount. With 2 streets, the first
            // three calls return true, true, then false.
            return m_nIndex < m_route.StreetCount;
        }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public virtual object Current
        {
            get
            {
                int nIndex = m_nIndex;
                // A cursor of -1 yields a text message instead of a Street.
                if (nIndex < 0)
                    return "Error: Invalid Operation";
                return new Street(m_route, nIndex);
            }
        }
    }
}
