/*
 * Selects text rendering quality: default, anti-aliased or ClearType.
 */
namespace MireVo
{
	public enum FontQuality
	{
		ClearType = 2,
		AntiAlias = 1,
		Default = 0		
	}	
}
