/*
 * Routes dialog requests through a ReactiveUI interaction: a registered handler receives each
 * request, and its awaited bool answer becomes the result returned to ShowUserDialog callers.
 */
using Wellemex.App.Editor.Contracts;
using ReactiveUI;
using System;
using System.Threading.Tasks;

namespace Wellemex.Apps.Editor.Services
{
    public class UserInteractionService : IUserInteractionService
    {
        private Interaction<UserInteractionDialogRequest, bool> DialogRequest { get; }

        public UserInteractionService()
        {
            DialogRequest = new Interaction<UserInteractionDialogRequest, bool>();
        }

        public void RegisterUserDialogHandler(Func<UserInteractionDialogRequest, Task<bool>> handler)
        {
            DialogRequest.RegisterHandler(async (ctx) =>
            {
                // SetOutput marks the interaction handled; without it, Handle finds no output and
                // throws.
                ctx.SetOutput(await handler(ctx.Input));
            });
        }

        public async Task<bool> ShowUserDialog(UserInteractionDialogRequest request)
           => await DialogRequest.Handle(request);
    }
}
