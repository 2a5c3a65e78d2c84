/*
 * Horizontal text alignment; Left is zero and therefore the default value.
 */
namespace MireVo
{
	public enum TextAlign
	{
		Right = 1,
		Left = 0,
		Center = 2		
	}	
}
