namespace MireVo.Windows
{
	using System;

	/// <summary>
	/// Provides event data for refreshing the animation layer. 
	/// </summary>
	public class RefreshAnimationLayerArgs : System.EventArgs
	{
		/// <summary>
		/// Define the <see cref="EventArgs"/> object
		/// </summary>
		public RefreshAnimationLayerArgs()
		{
		}
	}

	/// <summary>
	/// Provides data for drawing the map
	/// </summary>
	public class MapDrawEventArgs : System.EventArgs
	{
		/// <summary>
		/// Define the Map Draw Event Argument for animation layer
		/// </summary>
		public MapDrawEventArgs()
		{
		}
	}
}
