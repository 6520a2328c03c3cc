// Namespaces the contracts and menus import although they use none of their types.
namespace Wellemex.App.Editor.Contracts.Requests { }
namespace Wellemex.App.Editor.Contracts.Responses { }
namespace Wellemex.Cad.Events { }
