/*
 * Label placement styles; the values 1, 2, 3, 8, 11 and 16 are not contiguous.
 */
namespace MireVo
{
	public enum LabelStyle
	{
		PolygonCentroid = 16,
		ShieldLabelShortLines = 11,
		LabelShortLines = 8,
		Shield = 3,
		PolygonCenter = 2,
		Default = 1
	}
}
