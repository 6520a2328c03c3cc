/*
 * Registers the user-interaction and dynamic-tooltip contracts with their implementations in
 * ServicesHandler.
 */
#region Using section

using Wellemex.App.Editor.Contracts;

#endregion Using section

namespace Wellemex.App.Editor.Services
{
	public static class UIServicesHandler
	{
		public static void Load()
		{
			ServicesHandler.RegisterService<IUserInteractionService, UserInteractionService>();
			ServicesHandler.RegisterService<IDynamicTooltipService, DynamicTooltipService>();
		}
	}
}
