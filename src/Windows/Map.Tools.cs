using System;
using System.Runtime.InteropServices;

namespace MireVo.Windows
{
    /// <summary>The control's other half: the circle tool, the tool points and the buffer map.</summary>
    public partial class Map
    {
        /// <summary>A tool vertex as it was stored in m_toolPoints.</summary>
        private System.Drawing.Point DrawingPoint(object toolPoint)
        {
            return (System.Drawing.Point)toolPoint;
        }

        private unsafe void DragCircle(int x, int y)
        {
            UpdateDrag(x, y);
            DrawTool();
            if ((CircleToolMove != null) && IsDragMoved())
            {
                double radius;
                Shape circle = GetCircleShape(&radius);
                OnCircleToolMove(new CircleToolEventArgs(circle, radius));
            }
        }

        private unsafe void StopCircle()
        {
            CancelTool();
            if (IsDragMoved())
            {
                double radius;
                Shape circle = GetCircleShape(&radius);
                OnCircleToolFinished(new CircleToolEventArgs(circle, radius));
            }
        }

        private void DisposeMapBuffer()
        {
            if (m_mapBuffer != null)
            {
                m_mapBuffer.Dispose();
                m_mapBuffer = null;
            }
        }

        /// <summary>Hands the animation layer's shapes to the buffer map, which draws them over the map.</summary>
        private void AddAnimationLayer(MireVo.Map mapBuffer)
        {
            if (AnimationLayerCreated && m_AnimationLayer.Visible)
                mapBuffer.AddMapShapes((MapShapes)m_AnimationLayer.GetDynamicLayer());
        }
    }
}
