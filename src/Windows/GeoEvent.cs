using System;
using System.Runtime.InteropServices;

namespace MireVo.Windows
{
    /// <summary>
    /// Represents a geographical event in a map
    /// </summary>
    public class GeoEvent
    {
        private Shape m_shape;
        private Symbol m_symbol;
        private Font m_font;
        private string m_label;
        private string m_tag;
        private MapShape m_mapShape;

        /// <summary>
        /// Wraps a shape already on a layer; every property then reads and writes through to that
        /// shape, so changes take effect on the layer directly.
        /// </summary>
        internal GeoEvent(MapShape ms)
        {
            m_mapShape = ms;
        }

        /// <summary>
        /// Creates an animation event for displaying a point.
        /// </summary>
        /// <param name="location">Point by which the event is defined</param>
        public GeoEvent(Point location)
        {
            // Init must run before the shape is assigned, because it resets m_shape to null.
            Init();
            Shape shape = new Shape(ShapeType.Point);
            Points points = new Points(ShapeType.Point);
            points.Add(location.X, location.Y);
            shape.Add(points);
            m_shape = shape;
        }

        /// <summary>
        /// Creates an animation event for displaying a custom shape.
        /// </summary>
        /// <param name="shape">Shape by which to define the event</param>
        public GeoEvent(Shape shape)
        {
            // Init must run before the shape is assigned, because it resets m_shape to null.
            Init();
            m_shape = shape;
        }

        /// <summary>
        /// Defines the outline shape for the event on the animation layer.
        /// </summary>
        public Shape Shape
        {
            get
            {
                // An event bound to a layer shape takes its value from there; a detached event
                // keeps its own copy in the fields.
                if (m_mapShape != null)
                    return m_mapShape.Shape;
                else
                    return m_shape;
            }
            set
            {
                if (m_mapShape != null)
                    m_mapShape.Shape = value;
                else
                    m_shape = value;
            }
        }

        /// <summary>
        /// The text label displayed for the event on the animation layer.
        /// </summary>
        public string Label
        {
            get
            {
                if (m_mapShape != null)
                    return m_mapShape.Label;
                else
                    return m_label;
            }
            set
            {
                if (m_mapShape != null)
                    m_mapShape.Label = value;
                else
                    m_label = value;
            }
        }

        /// <summary>
        /// The application-defined identification tag for the event.
        /// </summary>
        /// <exclude />
        public string Tag
        {
            get
            {
                // The layer shape's tag is cast to string, so a tag of another type set elsewhere
                // throws here.
                if (m_mapShape != null)
                    return (string)m_mapShape.Tag;
                else
                    return m_tag;
            }
            set
            {
                if (m_mapShape != null)
                    m_mapShape.Tag = value;
                else
                    m_tag = value;
            }
        }

        /// <summary>
        /// Font for displaying a label for the event.
        /// </summary>
        public Font Font
        {
            get
            {
                if (m_mapShape != null)
                    return m_mapShape.Font;
                else
                    return m_font;
            }
            set
            {
                if (m_mapShape != null)
                    m_mapShape.Font = value;
                else
                    m_font = value;
            }
        }

        /// <summary>
        /// Symbol used for displaying the event on the animation layer.
        /// </summary>
        public Symbol Symbol
        {
            get
            {
                if (m_mapShape != null)
                    return m_mapShape.Symbol;
                else
                    return m_symbol;
            }
            set
            {
                if (m_mapShape != null)
                    m_mapShape.Symbol = value;
                else
                    m_symbol = value;
            }
        }

        /// <summary>
        /// Gives a detached event a default symbol and font and empty label and tag, so adding it
        /// to a layer never passes null for these.
        /// </summary>
        private void Init()
        {
            m_mapShape = null;
            m_shape = null;
            m_symbol = new Symbol();
            m_font = new Font();
            m_label = String.Empty;
            m_tag = String.Empty;
        }

        /// <summary>
        /// Only a detached event can report a set shape; an event wrapping a layer shape always
        /// returns false here, since m_shape stays null.
        /// </summary>
        internal bool IsShapeSet()
        {
            return m_shape != null;
        }
    }
}
