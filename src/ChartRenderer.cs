/*
 * Wraps a native ICChartRenderer pointer and exposes its entries as ChartItem handles, through
 * get_Item and through enumeration. The renderer is its own enumerator, so GetEnumerator, Reset
 * and Current all share the single m_nIndex cursor.
 */
using System.Runtime;

namespace MireVo
{
    public partial class ChartRenderer : System.Collections.IEnumerable,  System.Collections.IEnumerator
    {
    /// <summary>
    /// Shared cursor, where -1 means no current item.
    /// </summary>
    private int m_nIndex;

    internal unsafe ICChartRenderer *m_pIntObj;

    [System.Runtime.CompilerServices.SpecialName]
    public ChartItem get_Item(int index)
    {
      // Each call builds a new handle, so two calls with the same index give distinct objects that
      // read and write the same entry.
      return new ChartItem(this, index);
    }

    internal unsafe ChartRenderer (ICChartRenderer* pIntObj)
        {
            m_pIntObj = pIntObj;
        }
        /// <summary>
        /// This constructor is private, so outside code cannot create a renderer directly and gets
        /// one from the internal pointer constructor instead.
        /// </summary>
        private ChartRenderer()
        {
            CreateIntObj();
        }
    private void Init()
        {
        }

    /// <summary>Enumerator</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public virtual System.Collections.IEnumerator GetEnumerator()
        {
            m_nIndex = -1;
            return this;
        }

    /// <summary>Enumerator</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public virtual void Reset()
        {
            m_nIndex = -1;
        }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public virtual object Current
        {
    		get
            {
                int nIndex = m_nIndex;
                // While the cursor is still -1, Current returns a text message rather than a
                // ChartItem, so code that casts the result has to allow for a string.
                if (nIndex < 0)
                    return "Error: Invalid Operation";
                return new ChartItem(this, nIndex);
            }
        }
    }
}
