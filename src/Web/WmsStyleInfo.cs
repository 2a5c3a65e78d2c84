/*
 * Reads the name, title and abstract of a WMS style from an XML element. It uses Elem, a small
 * wrapper over XmlNode. When the root element has a namespace, Elem queries child paths under that
 * namespace using the prefix "n". Child Elems share their parent's namespace manager. A lookup
 * that finds nothing yields an empty Elem whose Null property is true, so callers test Null before
 * reading Text.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;
using MireVo;

namespace MireVo.Web
{
	public class WmsStyleInfo
	{
		#region Field
		///<summary>
		/// <para lang="en">Style name.</para>
		/// <para lang="ko">스타일 이름</para>
		///</summary>
		private string m_name;

		///<summary>
		/// <para lang="en">Style title.</para>
		/// <para lang="ko">스타일 표제.</para>
		///</summary>
		private string m_title;

		///<summary>
		/// <para lang="en">Style Abstract.</para>
		/// <para lang="ko">스타일 요약정보.</para>
		///</summary>
		private string m_abstract;
		#endregion

		#region Property
		///<summary>
		/// <para lang="en">Style name.</para>
		/// <para lang="ko">스타일 이름</para>
		///</summary>
		public string Name { get { return m_name; } }

		///<summary>
		/// <para lang="en">Style title.</para>
		/// <para lang="ko">스타일 표제.</para>
		///</summary>
		public string Title { get { return m_title; } }

		///<summary>
		/// <para lang="en">Style Abstract.</para>
		/// <para lang="ko">스타일 요약정보.</para>
		///</summary>
		public string Abstract { get { return m_abstract; } }
		#endregion

		/// <summary>
		/// Each missing child element leaves its field null.
		/// </summary>
		internal WmsStyleInfo(Elem style)
		{
			// Element always assigns result, so this starting null is replaced by the first call.
			Elem child = null;

			style.Element(ref child, "Name"); //<Name>
			if(!child.Null) m_name = child.Text;
			style.Element(ref child, "Title"); //<Title>
			if (!child.Null) m_title = child.Text;
			style.Element(ref child, "Abstract"); //<Abstract>
			if (!child.Null) m_abstract = child.Text;
		}
		
		internal WmsStyleInfo()
		{
		}
	}

}

/// <summary>
/// An Elem pairs an XML node with the namespace manager needed to query beneath it. The node is
/// null for an empty Elem.
/// </summary>
class Elem
{
	public XmlNamespaceManager nsmgr;
	public XmlNode node;

	#region Initializer
	public Elem(Elem elem, XmlNode node)
	{
		this.nsmgr = elem.nsmgr;
		this.node = node;
	}
	public Elem(XmlDocument xml)
	{
		nsmgr = null;
		// A namespace manager is created only when the root element has a namespace URI; otherwise
		// names are used as plain XPath.
		if (!string.IsNullOrEmpty(xml.DocumentElement.NamespaceURI))
		{
			nsmgr = new XmlNamespaceManager(xml.NameTable);
			nsmgr.AddNamespace("n", xml.DocumentElement.NamespaceURI);
		}
		this.node = xml.DocumentElement;
	}

	public Elem()
	{
		this.nsmgr = null;
		this.node = null;
	}
	#endregion

	public void Element(ref Elem result, string name)
	{
		if (nsmgr != null)
		{
			// Every path step gets the prefix, so "Style/Name" becomes "n:Style/n:Name".
			XmlNode found = node.SelectSingleNode("n:" + name.Replace("/", "/n:"), nsmgr);
			if (found == null)
				result = new Elem();
			else result = new Elem(this, found);
		}
		else
		{
			XmlNode found = node.SelectSingleNode(name);
			if (found == null)
				result = new Elem();
			else result = new Elem(this, found);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Elem op_Assign(Elem rhs)
	{
		if (this == rhs)
			return this;

		// Copies both references from rhs into this instance and returns it. Assigning an instance
		// to itself returns it unchanged.
		this.nsmgr = rhs.nsmgr;
		this.node = rhs.node;
		return this;
	}

	public XmlNodeList Elements(string name)
	{
		if (nsmgr != null)
			return node.SelectNodes("n:" + name.Replace("/", "/n:"), nsmgr);

		return node.SelectNodes(name);
	}

	/// <summary>
	/// Text and Double read node directly, so they are only valid when Null is false.
	/// </summary>
	public string Text { get { return node.InnerText; } }
	/// <summary>
	/// InvariantInfo makes "1.5" parse the same under any current culture, while non-numeric text
	/// throws.
	/// </summary>
	public double Double { get { return Convert.ToDouble(node.InnerText, NumberFormatInfo.InvariantInfo); } }

	public string AttrText(string name)
	{
		XmlNode attr = node.Attributes[name];
		if (attr != null)
			return attr.Value;

		return string.Empty;
	}

	public double AttrDouble(string name)
	{
		XmlNode attr = node.Attributes[name];
		if (attr != null)
			return Convert.ToDouble(attr.Value, NumberFormatInfo.InvariantInfo);

		// NaN means the attribute is absent, while an attribute that is present but not numeric
		// throws.
		return double.NaN;
	}
	
	public bool Null { get { return node == null; } }

}
