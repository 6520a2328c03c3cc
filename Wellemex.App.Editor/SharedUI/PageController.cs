using System;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Wellemex.App.Editor.SharedUI
{
    /// <summary>
    /// Page state behind PaginationControl: pages of PageSize over ItemCount items, first/back/forward/last.
    /// </summary>
    public class PageController : ReactiveObject
    {
        [Reactive] public int ItemCount { get; set; }
        [Reactive] public int PageSize { get; set; } = 25;
        [Reactive] public int CurrentPage { get; set; } = 1;

        public int PageCount => Math.Max(1, (ItemCount + PageSize - 1) / PageSize);
        public string CurrentPageText => $"{CurrentPage} / {PageCount}";

        public ReactiveCommand<Unit, Unit> First { get; }
        public ReactiveCommand<Unit, Unit> Back { get; }
        public ReactiveCommand<Unit, Unit> Forward { get; }
        public ReactiveCommand<Unit, Unit> Last { get; }

        public PageController()
        {
            var pages = this.WhenAnyValue(x => x.CurrentPage, x => x.ItemCount, x => x.PageSize, (p, c, s) => p);
            pages.Subscribe(_ =>
            {
                if (CurrentPage > PageCount) CurrentPage = PageCount;
                this.RaisePropertyChanged(nameof(PageCount));
                this.RaisePropertyChanged(nameof(CurrentPageText));
            });

            var canBack = pages.Select(p => p > 1);
            var canForward = pages.Select(p => p < PageCount);
            First = ReactiveCommand.Create(() => { CurrentPage = 1; }, canBack);
            Back = ReactiveCommand.Create(() => { CurrentPage--; }, canBack);
            Forward = ReactiveCommand.Create(() => { CurrentPage++; }, canForward);
            Last = ReactiveCommand.Create(() => { CurrentPage = PageCount; }, canForward);
        }
    }
}
