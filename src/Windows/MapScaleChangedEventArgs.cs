namespace  MireVo.Windows
{
	using System;

	/// <summary>
	/// Provides event data for change in Map scale.
	/// </summary>
	public class MapScaleChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// Define the EventArgs for the MapScaleChanged Event.
		/// </summary>
		public MapScaleChangedEventArgs()
		{
		}
	}
}
