using System;
using System.Collections.Generic;

namespace MireVo
{
    /// <summary>
    /// The legend's entries, each a text, a layer type and a symbol (null for a text-only entry),
    /// and the size of the icons drawn for them.
    /// </summary>
    internal partial class Legend
    {
        private class Entry
        {
            public string Text = string.Empty;
            public LayerType Type;
            public Symbol Symbol;
        }

        private List<Entry> m_items;
        private int m_iconWidth;
        private int m_iconHeight;

        private void CreateIntObj()
        {
            m_items = new List<Entry>();
            // The size of the control's image list, so that icons are not scaled there.
            m_iconWidth = 20;
            m_iconHeight = 16;
        }

        public int Add(string text, LayerType type, Symbol symbol)
        {
            m_items.Add(new Entry { Text = text ?? string.Empty, Type = type, Symbol = symbol });
            return m_items.Count - 1;
        }

        public int Add(string text)
        {
            return Add(text, LayerType.Point, null);
        }

        /// <summary>Inserts an empty text-only entry at index and returns that index.</summary>
        public int Insert(int index)
        {
            m_items.Insert(index, new Entry());
            return index;
        }

        public void Remove(int index)
        {
            m_items.RemoveAt(index);
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public int IconWidth
        {
            get { return m_iconWidth; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value", "The icon width must be positive.");
                m_iconWidth = value;
            }
        }

        public int IconHeight
        {
            get { return m_iconHeight; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value", "The icon height must be positive.");
                m_iconHeight = value;
            }
        }

        /// <summary>Whether the entry has a symbol.</summary>
        public bool this[int index]
        {
            get { return m_items[index].Symbol != null; }
        }

        public Symbol get_ItemSymbol(int index) { return m_items[index].Symbol; }
        public void set_ItemSymbol(int index, Symbol symbol) { m_items[index].Symbol = symbol; }
        public string get_ItemText(int index) { return m_items[index].Text; }
        public void set_ItemText(int index, string text) { m_items[index].Text = text ?? string.Empty; }
        public LayerType get_ItemType(int index) { return m_items[index].Type; }
        public void set_ItemType(int index, LayerType type) { m_items[index].Type = type; }
    }
}
