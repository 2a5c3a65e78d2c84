/*
 * Fill patterns for areas, from Invisible (0) through hatches and grays to Bitmap (11).
 */
namespace MireVo
{
	public enum FillStyle
	{
		DarkGray = 10,
		Gray = 9,
		LightGray = 8,
		DiagonalCross = 7,
		Cross = 6,
		DownwardDiagonal = 5,
		UpwardDiagonal = 4,
		Vertical = 3,
		Horizontal = 2,
		Solid = 1,
		Invisible = 0,
		Bitmap = 11
	}
}
