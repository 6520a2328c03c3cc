/*
 * Keeps a visible horizontal window and a slot count in step with shared services, and uses them
 * to thin a list of points for display. The constructor subscribes once to the available-position
 * count and to the CAD visor coordinates. After 500 ms without a change, each new value may move
 * CurrentMinX and CurrentMaxX, and any change of those bounds pushes true through Updated.
 * ChangeUiList reads the current bounds and count, flags points outside the window and hides all
 * but those nearest to evenly spaced targets.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.Cad;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Wellemex.Apps.Editor.Services
{
    public class DynamicPoints : ReactiveObject, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Holds all five subscriptions made in the constructor, so Dispose ends every one of them.
        /// </summary>
        private readonly CompositeDisposable _disposables;
        private readonly ICommonServices _services;

        #region Helpers

        private readonly int _baseItemCount;
        private readonly double _baseMinX;
        private readonly double _baseMaxX;
        private readonly VisorCoordinates _baseVisorCoordinates;

        #endregion Helpers

        #region Observable Helpers

        [ObservableAsProperty]
        private int DisplayItemCount { get; }

        [ObservableAsProperty]
        private double CurrentMinX { get; }

        [ObservableAsProperty]
        private double CurrentMaxX { get; }

        [ObservableAsProperty]
        private VisorCoordinates VisorCoordinates { get; }

        #endregion Observable Helpers

        #endregion Private Fields

        #region Public Fields

        /// <summary>
        /// Emits true each time either current bound changes and carries no other data.
        /// </summary>
        public Subject<bool> Updated { get; }

        #endregion Public Fields

        #region IDisposable

        public void Dispose()
        {
            _disposables?.Dispose();
        }

        #endregion IDisposable

        #region Ctor

        public DynamicPoints()
        {
            _disposables = new CompositeDisposable();
            _services = Locator.Current.GetService<ICommonServices>();
            // Updated must exist before RefreshSubscribers is read, because WhenAnyValue emits its
            // starting values at once and the handler calls OnNext during construction.
            Updated = new Subject<bool>();

            // Each of these properties builds a new subscription whenever it is read, so reading
            // each once here starts it and ties its lifetime to _disposables.
            GetItemCount.DisposeWith(_disposables);
            GetVisorCoordinates.DisposeWith(_disposables);
            RefreshMinX.DisposeWith(_disposables);
            RefreshMaxX.DisposeWith(_disposables);
            RefreshSubscribers.DisposeWith(_disposables);
        }

        #endregion Ctor

        #region Destructor

        ~DynamicPoints()
        {
            Dispose();
        }

        #endregion Destructor

        #region Properties

        /// <summary>
        /// Works through delegates so any class of point can be used, and calls SetOutOfRange or
        /// SetHidden only when a flag actually differs. All work is done synchronously before the
        /// single-value observable is returned.
        /// </summary>
        public IObservable<Unit> ChangeUiList<T>(IEnumerable<T> points, Predicate<T> IsOutOfRange, Predicate<T> IsDeleted, Predicate<T> IsHidden, Func<T, double> GetPk, Action<T, bool> SetOutOfRange, Action<T, bool> SetHidden) where T : class
        {
            // Remove out of range values from view.
            foreach (var item in points.Where(x => !IsDeleted(x)))
            {
                var pk = GetPk(item);
                // A point lying exactly on a bound stays in range.
                var newValue = pk > CurrentMaxX || pk < CurrentMinX;

                if (IsOutOfRange(item) != newValue)
                    SetOutOfRange(item, newValue);
            }

            // Counts only points strictly inside the bounds, and this count alone decides whether
            // thinning happens.
            var pointsToView = points.Count(x => !IsDeleted(x) && GetPk(x) > CurrentMinX && GetPk(x) < CurrentMaxX);
            // The first and last shown points, ordered by pk, set the span over which the targets
            // are spread.
            var viewFromPoint = points.OrderBy(x => GetPk(x)).FirstOrDefault(x => !IsOutOfRange(x) && !IsDeleted(x));
            var viewLastPoint = points.OrderBy(x => GetPk(x)).LastOrDefault(x => !IsOutOfRange(x) && !IsDeleted(x));

            if (viewFromPoint == null || viewLastPoint == null)
                return Observable.Return(Unit.Default);

            var minPk = GetPk(viewFromPoint);
            var maxPk = GetPk(viewLastPoint);
            // Example: minPk 0, maxPk 100 and 5 slots give a step of 25, so the targets are 0,
            // 100, 25, 50 and 75.
            var step = (maxPk - minPk) / (DisplayItemCount - 1);

            // With at least as many shown points as slots, targets are built and the rest are
            // hidden; otherwise every point fits and nothing is hidden.
            if (pointsToView >= DisplayItemCount)
            {
                var pkList = new List<double>() { minPk, maxPk };
                for (int i = 1; i < DisplayItemCount - 1; i++)
                {
                    var pk = step * i;
                    pkList.Add(pk + minPk);
                }

                var noHide = new List<T>();
                // Aggregate cannot throw here because the early return guarantees at least one
                // shown point. On a tie in distance, the later point wins.
                pkList.ForEach(p => noHide.Add(points.Where(x => !IsOutOfRange(x) && !IsDeleted(x)).Aggregate((x, y) => Math.Abs(GetPk(x) - p) < Math.Abs(GetPk(y) - p) ? x : y)));
                foreach (var item in points.Where(x => !IsOutOfRange(x) && !IsDeleted(x)))
                {
                    // A point picked for several targets is kept only once, so fewer points than
                    // slots may end up shown.
                    var shouldHide = !noHide.Any(x => x == item);
                    if (shouldHide != IsHidden(item))
                        SetHidden(item, shouldHide);
                }
                noHide.Clear();
            }
            else
            {
                // Every point is unhidden here, including deleted and out-of-range ones.
                foreach (var item in points)
                {
                    if (IsHidden(item))
                        SetHidden(item, false);
                }
            }
            
            return Observable.Return(Unit.Default);
        }

        #region Observable

        private IDisposable GetItemCount =>
            _services.AvailablePositions.AvailablePositions.ToPropertyEx(this, x => x.DisplayItemCount);

        private IDisposable GetVisorCoordinates =>
            _services.Cad.VisorCoordinates.ToPropertyEx(this, x => x.VisorCoordinates);

        private bool NeedRefresh(double value, double target)
        {
            // Example: with a current value of 10, a visor value of 10.05 keeps 10, while 10.2
            // moves the bound to 10.2.
            return Math.Abs(value - target) > 0.1;
        }

        /// <summary>
        /// Throttle passes only the last pair after 500 ms of quiet. Pairs with no coordinates or
        /// no slots are dropped, so the bound keeps its old value.
        /// </summary>
        private IDisposable RefreshMinX =>
            this.WhenAnyValue(x => x.VisorCoordinates, x => x.DisplayItemCount)
                .Throttle(TimeSpan.FromMilliseconds(500))
                .Where(x => x.Item1 != null && x.Item2 > 0)
                .Select(x => NeedRefresh(x.Item1.MinX, CurrentMinX) ? x.Item1.MinX : CurrentMinX)
                .ToPropertyEx(this, x => x.CurrentMinX);

        private IDisposable RefreshMaxX =>
            this.WhenAnyValue(x => x.VisorCoordinates, x => x.DisplayItemCount)
                .Throttle(TimeSpan.FromMilliseconds(500))
                .Where(x => x.Item1 != null && x.Item2 > 0)
                .Select(x => NeedRefresh(x.Item1.MaxX, CurrentMaxX) ? x.Item1.MaxX : CurrentMaxX)
                .ToPropertyEx(this, x => x.CurrentMaxX);

        private IDisposable RefreshSubscribers =>
            this.WhenAnyValue(x => x.CurrentMaxX, x => x.CurrentMinX)
                .Subscribe(x =>
                {
                    Updated.OnNext(true);
                });

        #endregion Observable

        #endregion Properties
    }
}
