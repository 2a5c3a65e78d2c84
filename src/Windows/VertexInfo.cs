/*
 * Holds one vertex's screen point together with its part and point indices, and whether it is
 * virtual.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace MireVo.Windows
{
	internal class VertexInfo
	{
		public int part;
		public int point;
		public bool isVirtual;
		public Point vertex;

		public VertexInfo(int part, int point, bool isVirtual, Point vertex)
		{
			this.point = point;
			this.part = part;
			this.isVirtual = isVirtual;
			this.vertex = vertex;
		}
	}
}
