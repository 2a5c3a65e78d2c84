/*
 * Route optimisation choice, with Shortest as zero and Quickest as one.
 */
namespace MireVo
{
	public enum RouteType
	{
		Quickest = 1,
		Shortest = 0		
	}	
}
