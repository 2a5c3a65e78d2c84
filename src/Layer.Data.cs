using System;
using MireVo.Data;

namespace MireVo
{
    public partial class Layer
    {
        /// <summary>A layer over a database layer's table.</summary>
        internal static Layer FromDatabase(SpatialDatabaseLayer dbLayer, Map map)
        {
            throw new NotImplementedException();
        }

        /// <summary>Called before the layer is drawn in the map's view, so a database layer can read the view's rows.</summary>
        internal void PrepareDraw(Map map)
        {
        }
    }
}
