/*
 * Kind of geometry a layer holds: point, line, polygon or image, zero to three.
 */
namespace MireVo
{
	public enum LayerType
	{
		Image = 3,
		Polygon = 2,
		Line = 1,
		Point = 0		
	}
}
