/*
 * Displays one log message's icon, text and timestamp from its view model. It lets the hosting
 * XAML hide the timestamp through a dependency property.
 */
#region Using section

using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.ViewModels;
using ReactiveUI;

#endregion Using section

namespace Wellemex.App.Editor.SharedUI
{
	public partial class LogMessageTemplate : ReactiveUserControl<LogMessageTemplateViewModel>
	{
		public LogMessageTemplate()
		{
			this.InitializeComponent();
			// The bindings are made anew each time the control activates.
			this.WhenActivated((Action<IDisposable> d) =>
			{
				this.OneWayBind(this.ViewModel, vm => vm.Icon, v => v.Icon.Content);
				this.OneWayBind(this.ViewModel, vm => vm.Message, v => v.Message.Text);
				this.OneWayBind(this.ViewModel, vm => vm.Timestamp, v => v.Timestamp.Text);
				// A level with no brush keeps the text brush the template would have without one.
				this.WhenAnyValue(v => v.ViewModel.MessageBrush).Subscribe(brush =>
				{
					if (brush == null) Message.ClearValue(TextBlock.ForegroundProperty);
					else Message.Foreground = brush;
				});
			});
		}

		/// <summary>
		/// The default is Visible. Setting Collapsed from the host runs the callback below and
		/// hides the Timestamp element.
		/// </summary>
		public static readonly DependencyProperty TimestampVisibilityProperty = DependencyProperty.Register(
			name: "TimestampVisibility",
			propertyType: typeof(Visibility),
			ownerType: typeof(LogMessageTemplate),
			new PropertyMetadata(Visibility.Visible, TimestampVisibilityPropertyChanged)
		);

		private static void TimestampVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LogMessageTemplate template = (LogMessageTemplate)d;
			// The callback fires only on a change, so the element keeps its own visibility until
			// the property first takes a different value.
			template.Timestamp.Visibility = (Visibility)e.NewValue;
		}

		public Visibility TimestampVisibility
		{
			get => (Visibility)GetValue(TimestampVisibilityProperty);
			set => SetValue(TimestampVisibilityProperty, value);
		}
	}
}
