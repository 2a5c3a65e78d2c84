using System;
using System.Collections.Generic;

namespace MireVo
{
	/// <summary>
	/// A feature of a layer's renderer: a description and a symbol, shown between MinScale and
	/// MaxScale when it is scale based.
	/// </summary>
	public partial class Feature
	{
		private string m_description;
		private Symbol m_symbol;
		private double m_minScale;
		private double m_maxScale;
		private bool m_isScaleBased;

		private void CreateIntObj()
		{
			m_description = string.Empty;
			m_symbol = new Symbol();
			m_minScale = 0;
			m_maxScale = 0;
			m_isScaleBased = false;
		}

		public string Description
		{
			get { return m_description; }
		}

		public Symbol Symbol
		{
			get { return m_symbol; }
		}

		public double MinScale
		{
			get { return m_minScale; }
		}

		public double MaxScale
		{
			get { return m_maxScale; }
		}

		public bool IsScaleBased
		{
			get { return m_isScaleBased; }
		}
	}

	/// <summary>The features of a layer.</summary>
	public partial class FeatureRenderer
	{
		internal List<Feature> m_features;

		private void CreateIntObj()
		{
			m_features = new List<Feature>();
		}

		/// <summary>A layer's renderer, which starts with no features.</summary>
		internal static FeatureRenderer Create()
		{
			return new FeatureRenderer();
		}

		public int Count
		{
			get { return m_features.Count; }
		}

		public Feature get_Item(int index)
		{
			return m_features[index];
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual bool MoveNext()
		{
			m_nIndex += 1;
			return m_nIndex < m_features.Count;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public virtual object Current
		{
			get
			{
				if (m_nIndex < 0 || m_nIndex >= m_features.Count)
					return "Error: Invalid Operation";
				return m_features[m_nIndex];
			}
		}
	}
}
