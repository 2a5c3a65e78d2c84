/*
 * Internal tags for the kinds of data source, with zero meaning unknown.
 */
namespace MireVo
{
	internal enum GeoDSType
	{
		TILE = 8,
		WMS = 7,
		RASTER = 6,
		GRAPH = 5,
		MITAB = 4,
		ADO = 2,
		SHAPEFILE = 1,
		UNKNOWN = 0,
		POINTS = 3
	}
}
