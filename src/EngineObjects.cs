/*
 * Wraps native engine objects and gives a field-by-field view of a recordset. Font, Symbol, Point,
 * Rectangle, Points, Shape, Statistics and Feature each hold a raw interface pointer. The internal
 * constructor adopts an existing pointer, while the public constructor calls CreateIntObj instead.
 * Field and Fields hold no data of their own: they keep a Recordset and an index, and ask the
 * recordset for names, types, values and counts on every read. Points, Shape and Fields act as
 * their own enumerators, so GetEnumerator resets one shared cursor instead of making a new one.
 */
using System;
using System.IO;
using System.Xml;

namespace MireVo
{
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public partial class Font
	{
		/// <summary>
		/// Set once, either from the caller's pointer by the internal constructor or through
		/// CreateIntObj by the public one.
		/// </summary>
		internal unsafe ICFont* m_pIntObj;

		internal unsafe Font(ICFont* pIntObj)
		{
			this.m_pIntObj = pIntObj;
		}

		public Font()
		{
			CreateIntObj();
		}

		private void Init()
		{
		}

		internal void Read(XmlReader reader)
		{
		}
	}

	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public partial class Symbol
	{
		internal unsafe ISymbol* m_pIntObj;

		internal unsafe Symbol(ISymbol* pIntObj)
		{
			this.m_pIntObj = pIntObj;
		}

		public Symbol()
		{
			CreateIntObj();
		}

		private void Init()
		{
		}

		internal void Read(XmlReader reader)
		{
		}
	}

	public partial class Point
	{
		internal unsafe IPoint* m_pIntObj;

		internal unsafe Point(IPoint* pIntObj)
		{
			this.m_pIntObj = pIntObj;
		}

		public Point()
		{
			CreateIntObj();
		}

		private void Init()
		{
		}
	}

	public partial class Rectangle
	{
		internal unsafe IRectangle* m_pIntObj;

		internal unsafe Rectangle(IRectangle* pIntObj)
		{
			this.m_pIntObj = pIntObj;
		}

		public Rectangle()
		{
			CreateIntObj();
		}

		private void Init()
		{
		}
	}

	public partial class Points : System.Collections.IEnumerable, System.Collections.IEnumerator
	{
		internal unsafe IPoints* m_pIntObj;
		private int m_nIndex;

		internal unsafe Points(IPoints* pIntObj)
		{
			this.m_pIntObj = pIntObj;
		}

		public Points()
		{
			CreateIntObj();
		}

		private void Init()
		{
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			// The object returns itself, so all loops over this instance share one index, and
			// starting a second loop rewinds the first.
			m_nIndex = -1;
			return this;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual void Reset()
		{
			m_nIndex = -1;
		}
	}

	public partial class Shape : System.Collections.IEnumerable, System.Collections.IEnumerator
	{
		private int m_nIndex;
		internal unsafe ICShape* m_pIntObj;

		internal unsafe Shape(ICShape* pIntObj)
		{
			this.m_pIntObj = pIntObj;
		}

		public Shape()
		{
			CreateIntObj();
		}

		private void Init()
		{
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			m_nIndex = -1;
			return this;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual void Reset()
		{
			m_nIndex = -1;
		}

		/// <summary>
		/// Reads a 4-byte little-endian length, then that many bytes into ShapeData. A negative
		/// length makes ReadBytes throw, and a stream that ends early yields a shorter array, not
		/// an error.
		/// </summary>
		internal void Read(BinaryReader br, int ver)
		{
			int byteCount = br.ReadInt32();
			ShapeData = br.ReadBytes(byteCount);
		}
	}

	public partial class Statistics
	{
		internal unsafe IStatistics* m_pIntObj;

		internal unsafe Statistics(IStatistics* pIntObj)
		{
			this.m_pIntObj = pIntObj;
		}

		public Statistics()
		{
			CreateIntObj();
		}

		private void Init()
		{
		}
	}

	/// <summary>
	/// DefaultMemberAttribute makes Value the member that late-bound callers reach when they name
	/// no member.
	/// </summary>
	[System.Reflection.DefaultMember("Value")]
	public class Field
	{
		private MireVo.Recordset m_rs;
		private int m_fieldIndex;

		/// <summary>
		/// Keeps no copy of the field: every property below reads from the recordset at call time,
		/// so a Field shows whatever the recordset holds when it is read.
		/// </summary>
		internal Field(MireVo.Recordset rs, int fieldIndex)
		{
			m_rs = rs;
			m_fieldIndex = fieldIndex;
		}

		public string Name
		{
			get
			{
				return m_rs.FieldName(m_fieldIndex);
			}
		}

		public MireVo.FieldType Type
		{
			get
			{
				return m_rs.FieldType(m_fieldIndex);
			}
		}

		public object Value
		{
			get
			{
				return m_rs.FieldValue(m_fieldIndex);
			}
		}

		public override string ToString()
		{
			return m_rs.FieldValue(m_fieldIndex).ToString();
		}
	}

	public class Fields : System.Collections.IEnumerable, System.Collections.IEnumerator
	{
		private int m_nIndex;
		private protected MireVo.Recordset m_rs;

		internal Fields(MireVo.Recordset rs)
		{
			m_rs = rs;
		}

		public int Count
		{
			get
			{
				return m_rs.FieldCount;
			}
		}

		public MireVo.Field this[object index]
		{
			get
			{
				return m_rs.GetField(index);
			}
		}

		/// <summary>
		/// Scans from index 0 and returns the first name that matches, ignoring case under the
		/// current culture. Returns -1 when no name matches or the recordset has no fields. With
		/// fields ID, Name and NAME, asking for "name" returns 1.
		/// </summary>
		public int GetFieldIndex(string fieldName)
		{
			int i = 0;
			if (0 < m_rs.FieldCount)
			{
				do
				{
					if (string.Compare(m_rs.FieldName(i), fieldName, true) == 0)
					{
						return i;
					}
					i += 1;
				}
				while (i < m_rs.FieldCount);
			}
			return -1;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			m_nIndex = -1;
			return this;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual void Reset()
		{
			m_nIndex = -1;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual bool MoveNext()
		{
			// The index goes -1, 0, 1 and on; with 3 fields the fourth call moves it to 3 and
			// returns false. FieldCount is read anew on each step.
			m_nIndex += 1;
			return m_nIndex < m_rs.FieldCount;
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual object Current
		{
			get
			{
				// Before the first MoveNext, or after Reset, the cursor is -1 and Current returns
				// a string, not a Field, so callers that cast to Field must call MoveNext first.
				int i = m_nIndex;
				if (i >= 0)
				{
					return m_rs.GetField(i);
				}
				return "Error: Invalid Operation";
			}
		}
	}

	public partial class Feature
	{
		internal unsafe IFeature* m_pIntObj;

		internal unsafe Feature(IFeature* pIntObj)
		{
			this.m_pIntObj = pIntObj;
		}

		public Feature()
		{
			CreateIntObj();
		}

		private void Init()
		{
		}

		internal void Read(XmlReader reader)
		{
		}
	}
}
