/*
 * Line dash patterns, road and railroad symbols and arrowheads, numbered from Invisible (0) to
 * ArrowBoth (15).
 */
namespace MireVo
{
	public enum LineStyle
	{
		ArrowBoth = 15,
		ArrowEnd = 14,
		ArrowStart = 13,
		DualRoad = 12,
		DashDotDotRoad = 11,
		DashDotRoad = 10,
		DotRoad = 9,
		DashRoad = 8,
		Road = 7,
		Railroad = 6,
		DashDotDot = 5,
		DashDot = 4,
		Dot = 3,
		Dash = 2,
		Solid = 1,
		Invisible = 0		
	}	
}
