/*
 * Groups one property per editor service, eleven in all, so a consumer reaches configuration, CAD,
 * dialogs, menus, keyboard, models, logging and the rest through a single object.
 */
namespace Wellemex.App.Editor.Contracts
{
    public interface ICommonServices
    {
        // Services
        IAppConfigurationService AppConfiguration { get; }
        ICadService Cad { get; }
        ICanvasInteractionService CanvasInteraction { get; }
        IFileDialogService FileDialog { get; }
        IMenuService Menu { get; }
        IKeyboardService Keyboard { get; }
        IAvailablePositions AvailablePositions { get; }
        IModelService Model { get; }
        ITypeEditorService TypeEditor { get; }
        ILoaderService Loader { get; }
        ILogService Log { get; }
    }
}
