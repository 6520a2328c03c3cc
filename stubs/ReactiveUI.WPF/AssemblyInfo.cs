// Stand-in for the ReactiveUI.WPF package (not served): its XAML namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://reactiveui.net", "ReactiveUI")]
