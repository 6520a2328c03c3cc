/*
 * Shows a bordered popup at the mouse pointer over the active window. It closes when the pointer
 * moves farther than a given radius from where it opened, or when a mouse button is pressed
 * outside it. The constructor opens the popup and hooks the window's preview mouse events, and
 * Close unhooks them, hides the popup and raises Closed. With no active window, the constructor
 * logs an error and returns early, and Close then does nothing.
 */
#region Using section

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

#endregion Using section

namespace Wellemex.App.Editor.Services
{
	internal class DynamicTooltip
	{
		private readonly Window _parentWindow = null;
		private readonly Point _initialPosition = new Point(0, 0);
		private readonly Popup _tooltip = null;
		private readonly double _cursorRadius = 0;

		public event EventHandler Closed;

		private void RaiseClosed()
		{
			this.Closed?.Invoke(this, EventArgs.Empty);
		}

		public DynamicTooltip(object content, double cursorRadius)
		{
			_parentWindow = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
			if (_parentWindow == null)
			{
				ServicesHandler.GetService<Contracts.ILogService>().LogError(this, $"DynamicTooltip attempted to show but had a null parent window");
				return;
			}

			// The starting point for the radius test, taken in the same window coordinates that
			// the move handler measures in.
			_initialPosition = Mouse.GetPosition(_parentWindow);
			this._parentWindow.PreviewMouseDown += new MouseButtonEventHandler(this.OnParentWindowPreviewMouseDown);
			this._parentWindow.PreviewMouseMove += new MouseEventHandler(this.OnParentWindowMouseMove);

			StackPanel stack_panel = new StackPanel();

			UIElement content_element = null;
			// A string becomes a themed text block, and any other object is shown through a
			// content presenter and its templates.
			if (content is string c)
			{
				content_element = new TextBlock()
				{
					Margin = new Thickness(10),
					Foreground = Application.Current.TryFindResource("BlackBrush") as System.Windows.Media.Brush,
					Text = c,
				};
			}
			else
			{
				content_element = new ContentPresenter
				{
					Margin = new Thickness(10),
					Content = content,
				};
			}
			stack_panel.Children.Add(content_element);

			Border border = new Border
			{
				BorderBrush = Application.Current.TryFindResource("AccentColorBrush") as System.Windows.Media.Brush,
				BorderThickness = new Thickness(2),
				Background = Application.Current.TryFindResource("WindowBackgroundBrush") as System.Windows.Media.Brush,
				Child = stack_panel,
			};

			this._tooltip = new Popup
			{
				IsOpen = true,
				StaysOpen = true,
				Placement = PlacementMode.MousePoint,
				AllowsTransparency = true,
				HorizontalOffset = 4,
				VerticalOffset = 4,
				Child = border,
			};
			this._cursorRadius = cursorRadius;
		}

		public void Close()
		{
			if (_tooltip != null)
			{
				// Fresh delegate instances still detach the original handlers, because delegate
				// equality compares the target and the method.
				this._parentWindow.PreviewMouseDown -= new MouseButtonEventHandler(this.OnParentWindowPreviewMouseDown);
				this._parentWindow.PreviewMouseMove -= new MouseEventHandler(this.OnParentWindowMouseMove);
				this._tooltip.IsOpen = false;
				this.RaiseClosed();
			}
		}

		private void OnParentWindowMouseMove(object sender, MouseEventArgs e)
		{
			Point actual = Mouse.GetPosition(_parentWindow);
			double xdist = actual.X - _initialPosition.X;
			double ydist = actual.Y - _initialPosition.Y;
			// This is the straight-line distance from the start point. With a start of (100,100)
			// and a radius of 5, a move to (103,104) is exactly 5 and stays open, while (104,104)
			// is about 5.66 and closes.
			if(Math.Sqrt((xdist * xdist) + (ydist * ydist)) > _cursorRadius)
			{
				this.Close();
			}
		}

		private void OnParentWindowPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			Point p = Mouse.GetPosition(_tooltip);
			// The position is relative to the popup, so a press outside 0..ActualWidth by
			// 0..ActualHeight counts as outside.
			if (p.X < 0 || p.X > _tooltip.ActualWidth || p.Y < 0 || p.Y > _tooltip.ActualHeight)
			{
				this.Close();
			}
		}
	}
}
