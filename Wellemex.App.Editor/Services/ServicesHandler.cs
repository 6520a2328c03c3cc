/*
 * Registers the editor's services as lazy singletons in the Splat locator and gives helpers to
 * register and resolve them. Load has to run before these contracts are resolved. Because each
 * instance is only built when first resolved, services such as ModelService, which resolves
 * ILogService in its constructor, do not depend on the order of registration. Load ends by
 * resolving the type editor service and registering the given TypeEditor with it.
 */
using Splat;
using Wellemex.App.Editor.Contracts;
using Wellemex.Apps.Editor.Services;

namespace Wellemex.App.Editor.Services
{
    public static class ServicesHandler
    {
        public static void Load(TypeEditor typeEditor)
        {

            // RegisterLazySingleton builds the instance on its first resolve and then returns that
            // same instance each time.
            Locator.CurrentMutable.RegisterLazySingleton(() => new TypeEditorService(),
                typeof(ITypeEditorService));
            Locator.CurrentMutable.RegisterLazySingleton(() => new LogService(),
                typeof(ILogService));
            Locator.CurrentMutable.RegisterLazySingleton(() => new FileDialogService(),
                typeof(IFileDialogService));
            Locator.CurrentMutable.RegisterLazySingleton(() => new FileService(),
                typeof(IFileService));
            Locator.CurrentMutable.RegisterLazySingleton(() => new KeyboardService(),
                typeof(IKeyboardService));
            Locator.CurrentMutable.RegisterLazySingleton(() => new AppConfigurationService(),
                typeof(IAppConfigurationService));
            Locator.CurrentMutable.RegisterLazySingleton(() => new MenuService(),
                typeof(IMenuService));
            Locator.CurrentMutable.RegisterLazySingleton(() => new CadService(),
                typeof(ICadService));
            Locator.CurrentMutable.RegisterLazySingleton(() => new CanvasInteractionService(),
                typeof(ICanvasInteractionService));
            Locator.CurrentMutable.RegisterLazySingleton(() => new AvailablePositionsService(),
                typeof(IAvailablePositions));
            Locator.CurrentMutable.RegisterLazySingleton(() => new CommonServices(),
                typeof(ICommonServices));
            Locator.CurrentMutable.RegisterLazySingleton(() => new ModelService(),
                typeof(IModelService));

            Locator.CurrentMutable.RegisterLazySingleton(() => new LnsService(),
                typeof(ILnsService));

            Locator.CurrentMutable.RegisterLazySingleton(() => new TrsService(),
                typeof(ITrsService));

            Locator.CurrentMutable.RegisterLazySingleton(() => new LoaderService(),
                typeof(ILoaderService));

            // Unless something resolved it earlier, this creates the TypeEditorService, after
            // every registration above is in place.
            Locator.Current.GetService<ITypeEditorService>().RegisterType(typeEditor);
        }

        /// <summary>
        /// Uses the same lazy-singleton registration as Load for other contracts; TInstance needs a
        /// public parameterless constructor.
        /// </summary>
        public static void RegisterService<TContract, TInstance>()
            where TInstance : class, new()
        {
            Locator.CurrentMutable.RegisterLazySingleton(() => new TInstance(),
                typeof(TContract));
        }
        
        /// <summary>
        /// A thin wrapper over Locator.Current, used by the services here to resolve each other.
        /// </summary>
        public static T GetService<T>()
        {
            return Locator.Current.GetService<T>();
        }
    }
}
