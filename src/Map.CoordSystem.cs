using System;

namespace MireVo
{
    internal partial class Map
    {
        public CoordSystem CoordinateSystem
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>The layer's shape in the map's coordinate system, for drawing and identifying.</summary>
        internal Shape ProjectForView(Layer layer, Shape shape)
        {
            return shape;
        }
    }
}
