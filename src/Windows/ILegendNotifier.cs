/*
 * Internal single-method callback, ItemUpdated, that its attributes hide from the property grid
 * and code completion.
 */
using System.ComponentModel;

namespace MireVo.Windows
{
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
	[System.ComponentModel.Browsable(false)]
	internal interface ILegendNotifier
	{
		void ItemUpdated();
	}
}
