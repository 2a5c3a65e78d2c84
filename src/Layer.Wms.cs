using System;

namespace MireVo
{
    public partial class Layer
    {
        /// <summary>An image layer that shows a WMS server's GetMap answer.</summary>
        internal static Layer FromWms(WmsLayer wmsLayer)
        {
            Layer layer = new Layer();
            layer.m_wmsLayer = wmsLayer;
            layer.m_layerType = LayerType.Image;
            layer.m_name = wmsLayer.LayerNames;
            return layer;
        }
    }
}
