/*
 * Wraps a native ITools pointer. BuildIndex without a second argument calls the full overload with
 * 8.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;

namespace MireVo
{
    public partial class Tools
    {

        internal unsafe ITools *m_pIntObj;

        internal unsafe Tools(ITools *pIntObj)
        {
            m_pIntObj = pIntObj;
        }
        public Tools()
        {
            CreateIntObj();
        }

        private void Init()
        {
        }

        public bool BuildIndex(String filename)
        {
            return BuildIndex(filename, 8);
        }
    }
}
