/*
 * Wraps a native ICallouts pointer and acts as its own enumerator. GetEnumerator and Reset
 * therefore share the one m_nIndex cursor.
 */
using System.Runtime;

namespace MireVo
{
    public partial class Callouts : System.Collections.IEnumerable,  System.Collections.IEnumerator
    {
    /// <summary>
    /// Enumeration cursor, where -1 means before the first item; both GetEnumerator and Reset set
    /// it back to -1.
    /// </summary>
    private int m_nIndex;

    internal unsafe ICallouts *m_pIntObj;
        internal unsafe Callouts (ICallouts* pIntObj)
        {
            m_pIntObj = pIntObj;
        }
        public Callouts()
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
            // The object returns itself, so starting a new enumeration rewinds any other loop
            // running over the same instance.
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
    }
}
