/*
 * Spatial search tests: Inside is zero, Intersect is one and PointInPolygon is two.
 */
namespace MireVo
{
	public enum SearchMethod
	{
		PointInPolygon = 2,
		Intersect = 1,
		Inside = 0		
	}	
}
