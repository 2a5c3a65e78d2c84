/*
 * Wraps a native INetworkBuilder pointer, taken from a caller or created by the public constructor
 * through CreateIntObj.
 */
using System.Runtime;

namespace MireVo
{
    public partial class NetworkBuilder
    {
        internal unsafe INetworkBuilder *m_pIntObj;
        internal unsafe NetworkBuilder(INetworkBuilder *pIntObj)
        {
            m_pIntObj = pIntObj;
        }
        public NetworkBuilder()
        {
            CreateIntObj();
        }
    private void Init()
        {
        }
    }
}
