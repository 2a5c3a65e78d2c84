using System;

namespace MireVo
{
    internal partial class Map
    {
        /// <summary>The features within that many pixels of the point, from the topmost visible layer that has any.</summary>
        public Recordset Identify(Point point, int distance)
        {
            throw new NotImplementedException();
        }
    }
}
