/*
 * Holds a position in a MireVo.Legend rather than copies of its values, so every getter reads that
 * entry live and every setter writes to it and then calls the notifier's ItemUpdated, which the
 * Legend control uses to rebuild its tree view.
 */
using System.Runtime.InteropServices;

namespace MireVo.Windows
{
    /// <summary>
    /// Represents an entry in the legend
    /// </summary>
    public class LegendItem
    {
        private MireVo.Legend m_legend;
        private int m_nItem;
        private ILegendNotifier m_notifier;

        internal LegendItem(MireVo.Legend legend, int nItem, ILegendNotifier notifier)
        {
            m_legend = legend;
            // No bounds check is made here, so an out-of-range index is passed unchanged to each
            // legend call.
            m_nItem = nItem;
            m_notifier = notifier;
        }

        internal bool IsSymbolSet()
        {
            // The Legend control's AddItem shows the entry as plain text when this returns false.
            return m_legend[m_nItem];
        }

        public Symbol Symbol
        {
            get
            {
                return m_legend.get_ItemSymbol(m_nItem);
            }
            set
            {
                m_legend.set_ItemSymbol(m_nItem, value);
                // Notifying after the write lets the rebuilt view read the new symbol.
                m_notifier.ItemUpdated();
            }
        }

        public string Text
        {
            get
            {
                return m_legend.get_ItemText(m_nItem);
            }
            set
            {
                m_legend.set_ItemText(m_nItem, value);
                m_notifier.ItemUpdated();
            }
        }

        public LayerType LayerType
        {
            get
            {
                return m_legend.get_ItemType(m_nItem);
            }
            set
            {
                m_legend.set_ItemType(m_nItem, value);
                m_notifier.ItemUpdated();
            }
        }
    }
}
