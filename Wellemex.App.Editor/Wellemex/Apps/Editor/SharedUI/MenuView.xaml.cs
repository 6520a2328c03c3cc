using System.Windows.Controls;

namespace Wellemex.Apps.Editor.SharedUI
{
	/// <summary>
	/// Interaction logic for MenuView.xaml
	/// </summary>
	public partial class MenuView : UserControl
	{
		public MenuView()
		{
			// Loads the XAML layout; named elements are null before this call.
			InitializeComponent();
		}
	}
}
