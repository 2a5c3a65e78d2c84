/*
 * Wraps a native ICallout pointer. The internal constructor takes an existing pointer, and the
 * public constructor gets its own through CreateIntObj.
 */
using System.Runtime;

namespace MireVo
{
    public partial class Callout
    {
        internal unsafe ICallout* m_pIntObj;
        internal unsafe Callout(ICallout* pIntObj)
        {
            m_pIntObj = pIntObj;
        }
        public Callout()
        {
            CreateIntObj();
        }
        private void Init()
        {
        }
    }
}
