using System;
using MireVo.Data;

namespace MireVo
{
	/// <summary>You can create an ellipse, which are not map shapes but are only meant for temporary usage</summary>
	unsafe public class Ellipse : Shape
	{
		/// <summary>
		/// Releases the shape and suppresses finalization.
		/// </summary>
		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
