/*
 * Contract for a paged view of a collection: callers set PageSize, move between pages with the
 * bool-returning Move methods, and observe PageChanging, PageChanged and TotalItemCountChanged.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IPagedCollectionView
    {
        bool CanChangePage { get; }
        bool IsPageChanging { get; }
        int ItemCount { get; }
        int PageIndex { get; }
        int PageSize { get; set; }
        int TotalItemCount { get; }

        event EventHandler<EventArgs> TotalItemCountChanged;
        event EventHandler<EventArgs> PageChanged;
        event EventHandler<PageChangingEventArgs> PageChanging;

        bool MoveToFirstPage();
        bool MoveToLastPage();
        bool MoveToNextPage();
        bool MoveToPage(int pageIndex);
        bool MoveToPreviousPage();
    }
}
