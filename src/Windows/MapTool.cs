/*
 * Interactive map tools; the numbering skips 7, and Pan and Info are declared out of order.
 */
namespace MireVo.Windows
{
	public enum MapTool
	{
		Pan = 4,
		Info = 5,
		Center = 3,
		Polygon = 13,
		Circle = 12,
		Rectangle = 11,
		Polyline = 10,
		Line = 9,
		Point = 8,
		Distance = 6,
		ZoomOut = 2,
		ZoomIn = 1		
	}	
}
