/*
 * Corner for the scale bar; values start at one, so zero matches no member.
 */
namespace MireVo
{
	public enum ScaleBarPosition
	{
		BottomRight = 4,
		BottomLeft = 3,
		TopRight = 2,
		TopLeft = 1,	
	}
}
