using System;
using System.Collections.Generic;
using System.Data;

namespace MireVo
{
	/// <summary>
	/// Records found in a layer: each is a row of the layer's attribute table with its shape. The
	/// recordset is positioned on one record at a time (MoveFirst, MoveNext, EOF).
	/// </summary>
	public partial class Recordset : System.Collections.IEnumerable
	{
		internal Layer m_layer;
		internal List<int> m_records;
		private int m_nPos;

		internal Recordset(Layer layer, List<int> records)
		{
			m_layer = layer;
			m_records = records;
			m_nPos = 0;
		}

		public int FieldCount
		{
			get { return m_layer.m_table.Columns.Count; }
		}

		public string FieldName(int index)
		{
			return m_layer.m_table.Columns[index].ColumnName;
		}

		/// <summary>The field type of the column's .NET type; a type with no field type of its own reads as Char.</summary>
		public FieldType FieldType(int index)
		{
			switch (Type.GetTypeCode(m_layer.m_table.Columns[index].DataType))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
					return MireVo.FieldType.Integer;
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return MireVo.FieldType.Double;
				case TypeCode.Boolean:
					return MireVo.FieldType.Boolean;
				case TypeCode.DateTime:
					return MireVo.FieldType.Date;
				default:
					return MireVo.FieldType.Char;
			}
		}

		/// <summary>The value of the field in the current record; at EOF there is none.</summary>
		public object FieldValue(int index)
		{
			if (EOF)
				throw new InvalidOperationException("The recordset is at EOF: there is no current record.");
			return m_layer.m_table.Rows[m_records[m_nPos]][index];
		}

		/// <summary>The field by its index or by its name (the name's case ignored).</summary>
		public Field GetField(object index)
		{
			int n;
			if (index is string)
			{
				n = new Fields(this).GetFieldIndex((string)index);
				if (n < 0)
					throw new ArgumentException("No field is named " + index + ".");
			}
			else
			{
				n = Convert.ToInt32(index);
				if (n < 0 || n >= FieldCount)
					throw new ArgumentOutOfRangeException("index", "The field index " + n + " is out of range.");
			}
			return new Field(this, n);
		}

		public bool EOF
		{
			get { return m_nPos >= m_records.Count; }
		}

		/// <summary>Moves to the first record; a recordset with no records has none to move to.</summary>
		public void MoveFirst()
		{
			if (m_records.Count == 0)
				throw new InvalidOperationException("The recordset has no records.");
			m_nPos = 0;
		}

		public void MoveNext()
		{
			if (EOF)
				throw new InvalidOperationException("The recordset is at EOF.");
			m_nPos++;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			RecordsetEnumerator enumerator = new RecordsetEnumerator(this);
			enumerator.Reset();
			return enumerator;
		}
	}
}
