/*
 * Wraps a native IRoute pointer and hands out Segment, Street and collection objects that hold
 * only this route and an index. All of their data is therefore read back through the route.
 */
using System.Runtime;
namespace MireVo
{
    public partial class Route
    {
        internal unsafe IRoute *m_pIntObj;

        internal unsafe Route(IRoute *pIntObj)
        {
            m_pIntObj = pIntObj;
        }

        /// <summary>
        /// This constructor is private, so routes come only from the internal pointer constructor.
        /// </summary>
        private Route()
        {
            CreateIntObj();
        }
        
        private void Init()
        {
        }
        
        #region Direct properties
        
        public Segments Segments
        {
            get
            {
                // Every read builds a new collection with its own cursor at -1, so separate reads
                // never share enumeration state.
                return new Segments(this);
            }
        }
       
        public Streets Streets
        {
            get
            {
                return new Streets(this);
            }
        }
        #endregion

        internal Segment GetSegment(int segment)
        {
            return new Segment(this, segment);
        }

        internal Street GetStreet(int street)
        {
            return new Street(this, street);
        }
    }
}
