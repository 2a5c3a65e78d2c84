using System;
using System.Data;

namespace MireVo
{
    internal partial class Map
    {
        public Layer AddPointDataLayer(DataTable dataTable, string xField, string yField)
        {
            throw new NotImplementedException();
        }

        public Layer AddShapeDataLayer(DataTable dataTable, string shapeField)
        {
            throw new NotImplementedException();
        }

        public Layer AddSpatialDataLayer(DataTable dataTable, string geometryField)
        {
            throw new NotImplementedException();
        }
    }
}
