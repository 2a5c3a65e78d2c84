namespace MireVo
{
	/// <summary>
	/// Geometry kinds from Point (0) to Box (4), declared out of numeric order.
	/// </summary>
	public enum ShapeType
	{
		Polygon = 2,
		MultiPoint = 3,
		Line = 1,
		Point = 0,
		Box = 4
	}
}
