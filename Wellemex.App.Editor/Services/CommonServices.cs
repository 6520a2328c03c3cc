/*
 * Gathers the application's shared services into one object that consumers can read instead of
 * querying the locator themselves; each service is resolved from Splat's Locator.Current when the
 * object is built.
 */
using Wellemex.App.Editor.Contracts;
using Splat;

namespace Wellemex.App.Editor.Services
{
    /// <summary>
    /// Common servives registered into Splat.Resolver.Container
    /// </summary>
    public class CommonServices : ICommonServices
    {
        /// <summary>
        /// Permit handle application's confi.
        /// </summary>
        public IAppConfigurationService AppConfiguration { get; }

        /// <summary>
        /// Permit handle application's menu ribbon
        /// </summary>
        public IMenuService Menu { get; }

        /// <summary>
        /// Provides all common capability to handle keyboard interactions
        /// </summary>
        public IKeyboardService Keyboard { get; }

        public ICadService Cad { get; }

        public ICanvasInteractionService CanvasInteraction { get; }

        public IFileDialogService FileDialog { get; }

        public IAvailablePositions AvailablePositions { get; }

        public IModelService Model { get; }
        
        public ITypeEditorService TypeEditor { get; }

        public ILoaderService Loader { get; }

        public ILogService Log { get; }

        /// <summary>
        /// Each service is looked up only once, here, so it must be registered with the locator
        /// before this constructor runs; an existing instance does not see registrations made
        /// later.
        /// </summary>
        public CommonServices()
        {
            TypeEditor = Locator.Current.GetService<ITypeEditorService>();
            Loader = Locator.Current.GetService<ILoaderService>();
            AppConfiguration = Locator.Current.GetService<IAppConfigurationService>();
            Menu = Locator.Current.GetService<IMenuService>();
            Cad = Locator.Current.GetService<ICadService>();
            CanvasInteraction = Locator.Current.GetService<ICanvasInteractionService>();
            FileDialog = Locator.Current.GetService<IFileDialogService>();
            Keyboard = Locator.Current.GetService<IKeyboardService>();
            AvailablePositions = Locator.Current.GetService<IAvailablePositions>();
            Model = Locator.Current.GetService<IModelService>();
            Log = Locator.Current.GetService<ILogService>();
        }
    }
}
