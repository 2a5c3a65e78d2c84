/*
 * Finds the features near a screen point on the topmost eligible layer. Layers are scanned from
 * the end of m_layers, skipping image and invisible layers, and the first layer with any hit is
 * returned. If none has one, an empty Recordset on a new Layer comes back.
 */
using System;
using System.Collections.Generic;
using NetTopologySuite.Geometries;

namespace MireVo
{
    internal partial class Map
    {
        /// <summary>The features within that many pixels of the point, from the topmost visible layer that has any.</summary>
        public Recordset Identify(Point point, int distance)
        {
            Geometry center = Shape.Factory.CreatePoint(new Coordinate(point.X, point.Y));
            // The pixel tolerance is converted to map units so it can be compared with geometry
            // distances.
            double mapDistance = ToMapDistance(distance);
            for (int i = m_layers.Count - 1; i >= 0; i--)
            {
                Layer layer = m_layers[i];
                if (layer.m_layerType == LayerType.Image || !IsLayerVisible(layer))
                    continue;
                // Shapes pass through ProjectForView, so each is tested in the same coordinates as
                // center.
                List<int> rows = layer.Find(g => g.IsWithinDistance(center, mapDistance), "", s => ProjectForView(layer, s));
                if (rows.Count > 0)
                    return new Recordset(layer, rows);
            }
            return new Recordset(new Layer(), new List<int>());
        }
    }
}
