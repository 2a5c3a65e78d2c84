/*
 * Stores a dynamic layer's items in a list of Entry records. Each record is stamped with an ID
 * from a counter that only grows until Read resets it. Add normalizes its input through ToShape
 * and returns a MapShape that refers to the item by that ID, and the *ID accessors find the item
 * again with a linear search. Members that take an index work on list position instead, which
 * shifts when items are removed. Read and Write move the whole list through a binary stream, and
 * MoveNext and Current walk it through m_nIndex.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MireVo
{
    /// <summary>
    /// The items of a dynamic layer. Each item keeps the id it was given when added, so a MapShape
    /// (which holds the id) stays on its item when others are removed; the *ID accessors take an
    /// id, get_Item, get_Tag, GetID and Remove an index.
    /// </summary>
    public partial class DynamicLayer : IDisposable
    {
        /// <summary>
        /// One item: its stable ID and the values that the accessors read and write.
        /// </summary>
        internal class Entry
        {
            public int ID;
            public Shape Shape;
            public string Label;
            public object Tag;
            public Symbol Symbol;
            public Font Font;
        }

        internal List<Entry> m_items;
        private int m_nextID;

        private void CreateIntObj()
        {
            m_items = new List<Entry>();
            m_nextID = 0;
        }

        private void FreeIntObj()
        {
            m_items = new List<Entry>();
        }

        public MapShape Add(object shape, string label, string tag)
        {
            Entry item = new Entry();
            // IDs are not reused: after the item with ID 3 is removed, the next Add still takes
            // the counter's current value.
            item.ID = m_nextID++;
            // A Shape argument is stored as the same object, not a copy.
            item.Shape = ToShape(shape);
            // Null label and tag become empty strings, which Write can store.
            item.Label = label ?? string.Empty;
            item.Tag = tag ?? string.Empty;
            item.Symbol = new Symbol();
            item.Font = new Font();
            m_items.Add(item);
            return new MapShape(this, item.ID);
        }

        /// <summary>A Shape as it is, or a shape of one part made of Points.</summary>
        internal static Shape ToShape(object shape)
        {
            Shape result = shape as Shape;
            if (result != null)
                return result;
            Points points = shape as Points;
            if (points != null)
            {
                // A Points part of type Box is wrapped in a Polygon shape, and the Box part stays
                // inside it.
                result = new Shape(points.m_shapeType == ShapeType.Box ? ShapeType.Polygon : points.m_shapeType);
                result.Add(points);
                return result;
            }
            Rectangle rect = shape as Rectangle;
            if (rect != null)
            {
                // A rectangle is kept as a Box part of two points: top-left, then bottom-right.
                Points box = new Points(ShapeType.Box);
                box.Add(rect.Left, rect.Top);
                box.Add(rect.Right, rect.Bottom);
                result = new Shape(ShapeType.Polygon);
                result.Add(box);
                return result;
            }
            Point point = shape as Point;
            if (point != null)
            {
                Points single = new Points(ShapeType.Point);
                single.Add(point);
                result = new Shape(ShapeType.Point);
                result.Add(single);
                return result;
            }
            throw new ArgumentException("The object is not a Shape, Points, Rectangle or Point.");
        }

        private Entry ItemByID(int id)
        {
            // Searches the whole list, so each *ID call takes time in proportion to the item
            // count. An ID whose item was removed throws.
            Entry item = m_items.Find(i => i.ID == id);
            if (item == null)
                throw new ArgumentOutOfRangeException("id", "No map shape has the id " + id + ".");
            return item;
        }

        /// <summary>The label of the item with this id.</summary>
        [System.Runtime.CompilerServices.IndexerName("Label")]
        public string this[int id]
        {
            get { return ItemByID(id).Label; }
            set { ItemByID(id).Label = value ?? string.Empty; }
        }

        public Shape get_ShapeID(int id)
        {
            return ItemByID(id).Shape;
        }

        /// <summary>
        /// The shape is stored as given, without passing through ToShape.
        /// </summary>
        public void set_ShapeID(int id, Shape shape)
        {
            ItemByID(id).Shape = shape;
        }

        public Symbol get_SymbolID(int id)
        {
            return ItemByID(id).Symbol;
        }

        public void set_SymbolID(int id, Symbol symbol)
        {
            ItemByID(id).Symbol = symbol;
        }

        public Font get_FontID(int id)
        {
            return ItemByID(id).Font;
        }

        public void set_FontID(int id, Font font)
        {
            ItemByID(id).Font = font;
        }

        public object get_TagID(int id)
        {
            return ItemByID(id).Tag;
        }

        public void set_TagID(int id, object tag)
        {
            ItemByID(id).Tag = tag;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public int GetID(int index)
        {
            return m_items[index].ID;
        }

        public MapShape get_Item(int index)
        {
            return new MapShape(this, m_items[index].ID);
        }

        public object get_Tag(int index)
        {
            return m_items[index].Tag;
        }

        /// <summary>
        /// Later items move down one index but keep their IDs. With IDs 0, 1 and 2, Remove(0)
        /// leaves ID 1 at index 0, and a MapShape for ID 2 still reaches its item.
        /// </summary>
        public void Remove(int index)
        {
            m_items.RemoveAt(index);
        }

        public void Clear()
        {
            // The ID counter is not reset, so items added afterwards get new IDs.
            m_items.Clear();
        }

        /// <summary>
        /// Reads what Write wrote: the count, then each item's shape (Shape.Read's layout), label,
        /// tag, symbol and font. The items read replace the layer's.
        /// </summary>
        internal virtual void Read(BinaryReader reader, int ver)
        {
            int count = reader.ReadInt32();
            List<Entry> items = new List<Entry>();
            for (int i = 0; i < count; i++)
            {
                Entry item = new Entry();
                // IDs are renumbered from 0 in stream order and the counter continues after them.
                // A MapShape taken before Read may therefore point to a different item, or to
                // none.
                item.ID = i;
                item.Shape = new Shape();
                item.Shape.Read(reader, ver);
                item.Label = reader.ReadString();
                // Tags were written as text, so any tag comes back as a string.
                item.Tag = reader.ReadString();
                item.Symbol = new Symbol();
                item.Symbol.Read(reader, ver);
                item.Font = new Font();
                item.Font.Read(reader, ver);
                items.Add(item);
            }
            m_items = items;
            m_nextID = count;
        }

        internal virtual void Write(BinaryWriter writer)
        {
            writer.Write(m_items.Count);
            foreach (Entry item in m_items)
            {
                // The shape is written as its byte length followed by its ShapeData bytes.
                byte[] data = item.Shape.ShapeData;
                writer.Write(data.Length);
                writer.Write(data);
                writer.Write(item.Label);
                writer.Write(item.Tag == null ? string.Empty : item.Tag.ToString());
                item.Symbol.Write(writer);
                item.Font.Write(writer);
            }
        }

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                FreeIntObj();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public virtual bool MoveNext()
        {
            // Advances before testing, so an enumeration that starts at -1 lands on item 0 first.
            m_nIndex += 1;
            return m_nIndex < m_items.Count;
        }

        /// <summary>The MapShape of the current item.</summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public virtual object Current
        {
            get
            {
                if (m_nIndex < 0 || m_nIndex >= m_items.Count)
                    return "Error: Invalid Operation";
                // A new MapShape is built on each read and holds the current item's ID.
                return new MapShape(this, m_items[m_nIndex].ID);
            }
        }
    }
}
