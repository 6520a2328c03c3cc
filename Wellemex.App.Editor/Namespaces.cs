// Namespaces the screens' files import although they use none of their types.
namespace Wellemex.App.Editor.Themes { }
namespace Wellemex.App.Editor.Views { }
namespace Wellemex.App.Icons.ViewModels { }
namespace Wellemex.Apps.Services { }
namespace Wellemex.Cad.Extensions { }
namespace Wellemex.Cad.Wpf.Command { }
