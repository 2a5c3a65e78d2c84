/*
 * Wraps a native IMyDataSource pointer, either taken from a caller or created by the public
 * constructor through CreateIntObj.
 */
using System.Runtime;

namespace MireVo
{
    public partial class DataSource
    {
        internal unsafe IMyDataSource *m_pIntObj;
        internal unsafe DataSource(IMyDataSource *pIntObj)
        {
            m_pIntObj = pIntObj;
        }
        public DataSource()
        {
            CreateIntObj();
        }
        private void Init()
        {
        }
    }
}
