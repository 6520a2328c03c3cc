/*
 * Pagination view driven by a PageController dependency property that defaults to null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Editor.SharedUI
{
  public partial class PaginationControl : UserControl
  {
    public PageController PageController
    {
      get { return (PageController)GetValue(PageControllerProperty); }
      set { SetValue(PageControllerProperty, value); }
    }

    public static DependencyProperty PageControllerProperty =
       DependencyProperty.Register("PageController",
                                  typeof(PageController),
                                  typeof(PaginationControl));

    public PaginationControl()
    {
      InitializeComponent();
      // Only the inner Container takes the control itself as data context. Its bindings can then
      // reach PageController, while the control keeps the context it inherits from its parent.
      Container.DataContext = this;
    }
  }
}
