/*
 * Internal tag for how shape geometry is encoded: Shapefile, WKB or XY.
 */
namespace MireVo
{
	internal enum ShapeFormat 
	{
		XY = 2,
		WKB = 1,
		Shapefile = 0	
	}
}
