/*
 * Wraps a native IFeatureRenderer pointer and acts as its own enumerator. GetEnumerator and Reset
 * both set the shared m_nIndex cursor back to -1.
 */
using System.Runtime;
using System.Xml;

namespace MireVo
{
    public partial class FeatureRenderer : System.Collections.IEnumerable,  System.Collections.IEnumerator
    {
        private int m_nIndex;
        internal unsafe IFeatureRenderer *m_pIntObj;
        internal unsafe FeatureRenderer (IFeatureRenderer *pIntObj)
        {
            m_pIntObj = pIntObj;
        }
        /// <summary>
        /// This constructor is private, so renderers come only from the internal pointer
        /// constructor.
        /// </summary>
        private FeatureRenderer()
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
             // The object returns itself, so nested or concurrent loops over one renderer move the
             // same cursor.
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
        
        internal void Read(System.Xml.XmlReader reader)
        {
        }
    };
}
