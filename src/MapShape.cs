using System;
using System.Runtime;
using System.Drawing;

namespace MireVo
{
    /// <summary>
    /// Handle to one item of a dynamic layer by id. It stores no shape data itself, so every
    /// property reads or writes through the layer.
    /// </summary>
    public class MapShape
    {
    private DynamicLayer m_dynLayer;
    private int m_id;

    public Symbol Symbol
        {
            get
            {
                return m_dynLayer.get_SymbolID(m_id);
            }
            set
            {
                m_dynLayer.set_SymbolID(m_id, value);
            }
        }
    public Shape Shape
        {
	    get
            {
                return m_dynLayer.get_ShapeID(m_id);
            }
            set
            {
                m_dynLayer.set_ShapeID(m_id, value);
            }
        }
    public Font Font
        {
            get
            {
                return m_dynLayer.get_FontID(m_id);
            }
            set
            {
                m_dynLayer.set_FontID(m_id, value);
            }
        }
    public String Label
        {
	    get
            {
                // The label is read through the layer's indexer with this item's id.
                return m_dynLayer[m_id];
            }
            set
            {
                m_dynLayer[m_id] = value;
            }
        }
    public string Tag
        {
    	    get
            {
                // The cast throws InvalidCastException if the stored tag is not a string; a null
                // tag comes back as null.
                return (string)m_dynLayer.get_TagID(m_id);
            }
            set
            {
                m_dynLayer.set_TagID(m_id, value);
            }
        }

    internal MapShape(DynamicLayer dynLayer, int id)
        {
            m_dynLayer = dynLayer;
            m_id = id;
        }
    internal int GetID()
        {
            return m_id;
        }
    }
}
