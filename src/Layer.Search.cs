using System;

namespace MireVo
{
    public partial class Layer
    {
        public Recordset SearchShape(object shape, SearchMethod searchMethod, string expr)
        {
            throw new NotImplementedException();
        }

        public Recordset SearchByDistance(Point center, double distance, SearchMethod searchMethod, string expr, bool sort)
        {
            throw new NotImplementedException();
        }

        public Recordset SearchBuffer(object shape, double distance, SearchMethod searchMethod, string expr)
        {
            throw new NotImplementedException();
        }
    }
}
