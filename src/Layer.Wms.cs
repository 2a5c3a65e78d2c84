using System;

namespace MireVo
{
    public partial class Layer
    {
        /// <summary>An image layer that shows a WMS server's GetMap answer.</summary>
        internal static Layer FromWms(WmsLayer wmsLayer)
        {
            throw new NotImplementedException();
        }
    }
}
