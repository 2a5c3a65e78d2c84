/*
 * Wraps a native ICoordSystem pointer and adds convenience transforms on top of its own
 * TransformShape and FromWgs84 members. Each constructor, and Init, sets the m_wgs84 field to
 * null.
 */
using System.Runtime;
using System.Drawing;
namespace MireVo
{
    public partial class CoordSystem
    {
        private CoordSystem m_wgs84;
        internal unsafe ICoordSystem *m_pIntObj;
        private void Init()
        {
            m_wgs84 = null;
        }
    internal unsafe CoordSystem(ICoordSystem* pIntObj)
        {
            m_pIntObj = pIntObj;
            m_wgs84 = null;
        }
    public CoordSystem()
        {
            CreateIntObj();
            m_wgs84 = null;
        }
            
        public  Rectangle TransformRectangle(CoordSystem fromCoordSystem, Rectangle rect)
        {
            // A null source system means no transform, and the rectangle is returned unchanged.
            if (fromCoordSystem == null)
            {
                return rect;
            }
            // The rectangle is passed through TransformShape, and the extent of the resulting
            // shape is returned as the new rectangle.
            return TransformShape(fromCoordSystem, rect).Extent;
        }
        
        public  Point FromWgs84(Point point)
        {
            // Splits the point into its X and Y values for the coordinate overload.
            return FromWgs84(point.X, point.Y);
        }        
    }
}
