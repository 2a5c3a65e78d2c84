/*
 * Chooses whether drawing sizes are measured in screen pixels or map units.
 */
namespace MireVo
{
	public enum DrawingUnits
	{
		Pixels = 1,	
		MapUnits = 0		
	}
}
