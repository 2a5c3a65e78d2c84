using System;
using System.Collections.Generic;

// The other halves of the classes that hold nothing that the program reads: their native object
// is gone, so creating and freeing one has nothing to do.
namespace MireVo
{
	public partial class Callout
	{
		private void CreateIntObj()
		{
		}
	}

	public partial class DataSource
	{
		private void CreateIntObj()
		{
		}
	}

	public partial class NetworkBuilder
	{
		private void CreateIntObj()
		{
		}
	}

	public partial class TurnRestrictions
	{
		private void CreateIntObj()
		{
		}

		private void FreeIntObj()
		{
		}
	}

	public partial class Statistics
	{
		private void CreateIntObj()
		{
		}
	}

	/// <summary>The callouts of a map.</summary>
	public partial class Callouts
	{
		internal List<Callout> m_callouts;

		private void CreateIntObj()
		{
			m_callouts = new List<Callout>();
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual bool MoveNext()
		{
			m_nIndex += 1;
			return m_nIndex < m_callouts.Count;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual object Current
		{
			get
			{
				if (m_nIndex < 0 || m_nIndex >= m_callouts.Count)
					return "Error: Invalid Operation";
				return m_callouts[m_nIndex];
			}
		}
	}
}
