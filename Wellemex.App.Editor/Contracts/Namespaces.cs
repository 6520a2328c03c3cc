// Namespaces the editor's files import although they use none of their types.
namespace Wellemex.App.Editor.Contracts.Requests { }
namespace Wellemex.App.Editor.Contracts.Responses { }
namespace Wellemex.Cad.Events { }
namespace Wellemex.App.Editor.Wpf { }
