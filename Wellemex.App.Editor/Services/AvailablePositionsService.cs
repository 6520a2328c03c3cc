/*
 * Computes how many fixed-height items fit in a container and pushes that count to subscribers
 * through a subject. Each height setter drops out-of-range input, stores the value, then
 * recomputes on a thread-pool task, so subscribers may be notified off the caller's thread.
 */
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Wellemex.App.Editor.Contracts;
using ReactiveUI;

namespace Wellemex.App.Editor.Services
{
    public class AvailablePositionsService : ReactiveObject, IAvailablePositions
    {
        private double ItemHeight { get; set; }
        private double ContainerHeight { get; set; }

        public Subject<int> AvailablePositions { get; }

        public AvailablePositionsService()
        {
            AvailablePositions = new Subject<int>();

            // The default item height lets a container height alone yield a count, e.g. 260 / 26
            // publishes 10.
            ItemHeight = 26;
        }

        public async void SetItemHeight(double height)
        {
            if (height <= 0) return;

            ItemHeight = height;
            await SetAvailablePositions();
        }

        public async void SetContainerHeight(double height)
        {
            if (height < 1) return;

            ContainerHeight = height;            
            await SetAvailablePositions();
        }

        private async Task SetAvailablePositions()
        {
            await Task.Run(()=> 
            {
                // The container stays zero until first set, so nothing is published before then;
                // the cast truncates, e.g. 100 / 26 = 3.85 publishes 3.
                if (ContainerHeight > 0 && ItemHeight > 0)
                    AvailablePositions.OnNext((int)(ContainerHeight / ItemHeight));
            });
        }
    }
}
