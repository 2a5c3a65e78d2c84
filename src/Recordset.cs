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
			get { throw new NotImplementedException(); }
		}

		public string FieldName(int index)
		{
			throw new NotImplementedException();
		}

		public FieldType FieldType(int index)
		{
			throw new NotImplementedException();
		}

		public object FieldValue(int index)
		{
			throw new NotImplementedException();
		}

		public Field GetField(object index)
		{
			throw new NotImplementedException();
		}

		public bool EOF
		{
			get { throw new NotImplementedException(); }
		}

		public void MoveFirst()
		{
			throw new NotImplementedException();
		}

		public void MoveNext()
		{
			throw new NotImplementedException();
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
