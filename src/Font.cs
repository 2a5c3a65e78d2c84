using System;
using System.Drawing;
using System.IO;

namespace MireVo
{
	/// <summary>The font of labels and of the scale bar's text: Size is in points.</summary>
	public partial class Font
	{
		private int m_size;
		private string m_name;
		private Color m_color;

		private void CreateIntObj()
		{
			m_size = 10;
			m_name = "Arial";
			m_color = Color.Black;
		}

		public int Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		/// <summary>The font as GDI+ draws it.</summary>
		internal System.Drawing.Font ToGdiFont()
		{
			return new System.Drawing.Font(m_name, Math.Max(1, m_size), GraphicsUnit.Point);
		}

		internal Color Color
		{
			get { return m_color; }
		}

		/// <summary>The field order must match Write.</summary>
		internal void Read(BinaryReader br, int ver)
		{
			m_name = br.ReadString();
			m_size = br.ReadInt32();
			m_color = Color.FromArgb(br.ReadInt32());
		}

		internal void Write(BinaryWriter bw)
		{
			bw.Write(m_name);
			bw.Write(m_size);
			bw.Write(m_color.ToArgb());
		}
	}
}
