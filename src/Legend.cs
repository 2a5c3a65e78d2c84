/*
 * Internal wrapper around a native ILegend pointer, taken from a caller or created through
 * CreateIntObj.
 */
using System.Runtime;
namespace MireVo
{
    internal partial class Legend
    {
        private int m_nIndex;

        internal unsafe ILegend *m_pIntObj;

    internal unsafe Legend(ILegend* pIntObj)
        {
            m_pIntObj = pIntObj;
        }
    public Legend()
        {
            CreateIntObj();
        }
    private void Init()
        {
        }
    }
}
