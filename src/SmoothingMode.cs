/*
 * Antialiasing switch for drawing: None is zero and AntiAlias is one.
 */
namespace MireVo
{
	public enum SmoothingMode
	{
		AntiAlias = 1,
		None = 0		
	}
}
