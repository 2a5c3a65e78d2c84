/*
 * Speed units; MilesPerHour is zero, so it is the enum's default value.
 */
namespace MireVo
{
	public enum SpeedUnit
	{
		KilometersPerHour = 1,
		MilesPerHour = 0		
	}
}
