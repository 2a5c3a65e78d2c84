using System;
using System.Data;

namespace MireVo.Data
{
    public abstract partial class SpatialDatabaseLayer
    {
        internal unsafe void SetHeaderColumns(DataTable dt, int xIndex, int yIndex, int spatialIndex, EShapeFieldType type)
        {
            throw new NotImplementedException();
        }

        internal unsafe string GetFilterCode(SExtent* ext)
        {
            throw new NotImplementedException();
        }

        internal unsafe void FreeColumns()
        {
            throw new NotImplementedException();
        }

        internal virtual unsafe DataTable NewRecord(int* spatialFieldIndex)
        {
            throw new NotImplementedException();
        }
    }
}
