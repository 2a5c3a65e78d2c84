/*
 * A ChartItem pairs a ChartRenderer with an index and holds no chart data, so every read and write
 * goes through the renderer for that index.
 */
using System.Runtime;
using System.Drawing;

namespace MireVo
{
    public class ChartItem
    {
    private protected ChartRenderer m_chart;
    private protected int m_index;

    internal ChartItem(ChartRenderer chart, int index)
        {
            m_chart = chart;
            m_index = index;
        }

        public string Field
        {
            get
            {
                return m_chart.get_Field(m_index);
            }
            set
            {
                m_chart.set_Field(m_index, value);
            }
        }
        public System.Drawing.Color FillColor
        {
            get
            {
                // The color comes from the renderer's indexer, called with this item's index.
                return m_chart[m_index];
            }
        }
    }
}
