/*
 * Point symbol shapes numbered 0 to 10, plus Bitmap (500) and Font (501) outside that range.
 */
namespace MireVo
{
	public enum PointStyle
	{
		Arrow = 10,
		SquareWithLargeCenter = 9,
		SquareWithSmallCenter = 8,
		CircleWithLargeCenter = 7,
		CircleWithSmallCenter = 6,
		Cross = 5,
		Square = 3,
		Rhomb = 2,
		Star = 1,
		Circle = 0,
		Font = 501,
		Bitmap = 500,
		Triangle = 4
	}	
}
