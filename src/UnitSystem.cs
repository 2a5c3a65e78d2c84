/*
 * Metric or imperial unit system; zero matches neither member, so the default value is unnamed.
 */
namespace MireVo
{
	public enum UnitSystem
	{
		Metric = 2,
		Imperial = 1		
	}
}
