/*
 * Declares one event handler delegate for each map tool or map event, each taking the sender and a
 * matching event-args type. All twelve follow the standard .NET object-sender signature, so
 * handlers can be attached with += to events typed by these delegates.
 */
namespace MireVo.Windows
{	
	public delegate void CircleToolEventHandler(object sender, CircleToolEventArgs e);
	public delegate void DistanceToolEventHandler(object sender, DistanceToolEventArgs e);
	public delegate void InfoToolEventHandler(object sender, InfoToolEventArgs e);
	public delegate void LineToolEventHandler(object sender, LineToolEventArgs e);
	public delegate void MapDrawEventHandler(object sender, MapDrawEventArgs e);
	public delegate void MapScaleChangedEventHandler(object sender, MapScaleChangedEventArgs e);
	public delegate void PanToolClickEventHandler(object sender, PanToolClickEventArgs e);
	public delegate void PointToolEventHandler(object sender, PointToolEventArgs e);
	public delegate void PolygonToolEventHandler(object sender, PolygonToolEventArgs e);
	public delegate void PolylineToolEventHandler(object sender, PolylineToolEventArgs e);
	public delegate void RectangleToolEventHandler(object sender, RectangleToolEventArgs e);	
	public delegate void RefreshAnimationLayerHandler(object sender, RefreshAnimationLayerArgs e);	
}
