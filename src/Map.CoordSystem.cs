using System;
using System.Runtime.CompilerServices;
using NetTopologySuite.Geometries;

namespace MireVo
{
    internal partial class Map
    {
        /// <summary>A layer's shapes in the map's system, made once for the layer's own system.</summary>
        private sealed class ProjectedShapes
        {
            internal CoordSystem From;
            internal ConditionalWeakTable<Shape, Shape> Shapes = new ConditionalWeakTable<Shape, Shape>();
        }

        private CoordSystem m_coordSystem;
        private ConditionalWeakTable<Layer, ProjectedShapes> m_projected = new ConditionalWeakTable<Layer, ProjectedShapes>();

        /// <summary>
        /// The system the map is shown in (null: none, each layer as it is). Setting it takes the
        /// system's unit as MapUnit and carries the view over, or shows the layers in full when no
        /// extent was set.
        /// </summary>
        public CoordSystem CoordinateSystem
        {
            get { return m_coordSystem; }
            set
            {
                CoordSystem old = m_coordSystem;
                Rectangle extent = Extent;
                m_coordSystem = value;
                m_projected = new ConditionalWeakTable<Layer, ProjectedShapes>();
                if (value == null)
                    return;
                if (Enum.IsDefined(typeof(MeasureUnit), value.Unit))
                    m_mapUnit = value.Unit;
                if (!m_extentSet)
                    ZoomFullView();
                else if (old != null)
                    SetView(ToEnvelope(value.TransformRectangle(old, extent)));
            }
        }

        /// <summary>The layer's shape in the map's coordinate system, for drawing and identifying.</summary>
        internal Shape ProjectForView(Layer layer, Shape shape)
        {
            CoordSystem from = layer.m_coordSystem;
            if (m_coordSystem == null || from == null || from.m_definition == m_coordSystem.m_definition)
                return shape;
            ProjectedShapes projected = m_projected.GetValue(layer, l => new ProjectedShapes { From = from });
            if (projected.From != from)
            {
                m_projected.Remove(layer);
                projected = m_projected.GetValue(layer, l => new ProjectedShapes { From = from });
            }
            CoordSystem to = m_coordSystem;
            return projected.Shapes.GetValue(shape, s => to.TransformShape(from, s));
        }

        /// <summary>The envelope of the layer's shapes in the map's coordinate system.</summary>
        internal Envelope ProjectedEnvelope(Layer layer)
        {
            Envelope env = new Envelope();
            foreach (Shape shape in layer.m_shapes)
                env.ExpandToInclude(ProjectForView(layer, shape).GetEnvelope());
            return env;
        }
    }
}
