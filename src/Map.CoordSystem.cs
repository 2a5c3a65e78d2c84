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
    }
}
