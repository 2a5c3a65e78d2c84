using System;

namespace MireVo
{
    internal partial class Legend
    {
        private void CreateIntObj()
        {
        }

        public int Add(string text, LayerType type, Symbol symbol)
        {
            throw new NotImplementedException();
        }

        public int Add(string text)
        {
            throw new NotImplementedException();
        }

        public int Insert(int index)
        {
            throw new NotImplementedException();
        }

        public void Remove(int index)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get { throw new NotImplementedException(); }
        }

        public int IconWidth
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public int IconHeight
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>Whether the entry has a symbol.</summary>
        public bool this[int index]
        {
            get { throw new NotImplementedException(); }
        }

        public Symbol get_ItemSymbol(int index) { throw new NotImplementedException(); }
        public void set_ItemSymbol(int index, Symbol symbol) { throw new NotImplementedException(); }
        public string get_ItemText(int index) { throw new NotImplementedException(); }
        public void set_ItemText(int index, string text) { throw new NotImplementedException(); }
        public LayerType get_ItemType(int index) { throw new NotImplementedException(); }
        public void set_ItemType(int index, LayerType type) { throw new NotImplementedException(); }
    }
}
