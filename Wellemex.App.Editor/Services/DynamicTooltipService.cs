/*
 * Opens tooltips at the current mouse position and keeps each one in a list until it raises
 * Closed, at which point it is removed.
 */
#region Using section

using Wellemex.App.Editor.Contracts;
using System;
using System.Collections.Generic;

#endregion Using section

namespace Wellemex.App.Editor.Services
{
	public class DynamicTooltipService : IDynamicTooltipService
	{
		private readonly List<DynamicTooltip> _activeTooltips = null;

		public DynamicTooltipService()
		{
			_activeTooltips = new List<DynamicTooltip>();
		}

		public void OpenAtCurrentMousePosition(object content, double cursorRadius)
		{
			DynamicTooltip newTooltip = new DynamicTooltip(content, cursorRadius);
			newTooltip.Closed += this.OnTooltipClosed;
			this._activeTooltips.Add(newTooltip);
		}

		private void OnTooltipClosed(object sender, EventArgs e)
		{
			// The sender is the tooltip that raised Closed, since only those tooltips are
			// subscribed here.
			_activeTooltips.Remove((DynamicTooltip)sender);
		}
	}
}
