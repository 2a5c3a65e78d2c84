/*
 * Wraps a native IDynamicPoints pointer. The short Add overloads fill the omitted label and last
 * text argument with empty strings and call the full Add.
 */
using System;
using System.Runtime;

namespace MireVo
{
    public partial class DynamicPoints
    {
        internal unsafe IDynamicPoints *m_pIntObj;
        internal unsafe DynamicPoints (IDynamicPoints *pIntObj)
        {
            m_pIntObj = pIntObj;
        }
        public DynamicPoints()
        {
            CreateIntObj();
        }
        private void Init()
        {
        }
        
        public void Add(double x, double y, String label)
        {
            Add(x, y, label, "");
        }

        public void Add(double x, double y)
        {
            Add(x, y, "", "");
        }
    }
}
