/*
 * Shows a horizontal row of item controls under a header and builds them in batches. Items added
 * to Items are queued in WaitingList. LoadMore then dequeues up to PageSize of them and adds one
 * control per item to the stack panel. Batches start from InitLoadMore, from the first collection
 * change that pushes Items past PageSize, from scrolling past 70% of the scrollable width, and
 * from assigning Items while LoadAll is set. A see-all command collects the IMDb ids in Items and
 * opens a playlist page with them.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using MoviesFinder;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Windows.Foundation;
using static System.SystemExtension;

namespace WhisperUI;

public sealed partial class HeaderdHListControl : UserControl, INotifyPropertyChanged, IHasMoreItems, IHasMoreItems2, ISupportSkeletonMode
{
    private bool _IsSkeletonMode;
    public bool IsSkeletonMode { get=>_IsSkeletonMode; set=>Set(nameof(IsSkeletonMode),ref _IsSkeletonMode,value); }
    /// <summary>
    /// Loads a first batch only if the collection-change path has not already done so. It does not
    /// set _inited itself, so a later collection change that crosses PageSize can still start
    /// another batch.
    /// </summary>
    public void InitLoadMore()
    {
        if (!_inited)
        {
            LoadMore();
        }
    }

    private bool isBusy;
    private string headerText;
    private bool _showSeeAll;
    private DateTime? _last;
    private SimpleCommand SeeAllCommand;
    private bool _inited;

    public bool IsBusy
    {
        get => isBusy;
        private set => Set(nameof(IsBusy), ref isBusy, value);
    }
    /// <summary>
    /// Raises PropertyChanged only when the value changes, judged by the old value's Equals.
    /// Assigning null over null raises nothing.
    /// </summary>
    private void Set<T>(string propertyName, ref T field, T value)
    {
        if (field == null && value is not null ||
            field is not null && !field.Equals(value))
        {
            field = value;
            PropertyChanged?.Invoke(this, new(propertyName));
        }
    }
    public string HeaderText { get => headerText; set => Set(nameof(HeaderText), ref headerText, value); }
    public bool ShowSeeAll { get => _showSeeAll; set => Set(nameof(ShowSeeAll), ref _showSeeAll, value); }
    public string Source { get; set; }
    public ConcurrentQueue<IItem> WaitingList { get; set; } = new();
    private ObservableCollection<IItem> myVar = new();

    public HeaderdHListControl()
    {
        // Only items that are IIMDbItem contribute ids, and they are joined with commas.
        // Exceptions are written out through WriteMessage instead of escaping the command.
        SeeAllCommand = new(_ =>
        {
            try
            {
                var p = IOC.Container.GetInstance<PlaylistPageViewModel>();
                p.PlaylistType = "Source";

                List<string> ids = new();
                if (Items.IsNotEmptyItems())
                {
                    foreach (var item in Items)
                    {
                        if (item is IIMDbItem ii)
                        { ids.Add(ii.IMDbId); }
                    }
                }
                p.CurrentPlaylist = new()
                {
                    Key = HeaderText,
                    Value = string.Join(",", ids.ToArray())
                };
                this.GotoPage(p);
            }
            catch (Exception err)
            {
                XamarinExtension.WriteMessage(err.Message);
                XamarinExtension.WriteMessage(err.StackTrace);
            }
        });
        // Goes through the setter, which subscribes Items_CollectionChanged. LoadAll is still
        // false at this point, so nothing is queued yet.
        Items = new ObservableCollection<IItem>();
        this.InitializeComponent();
        HeaderdHListControl_SeeAll.Content = Extension.Translate(nameof(HeaderdHListControl_SeeAll));
        scroller.ViewChanged += Scroller_ViewChanged;
    }

    public bool LoadAll { get; set; }

    public void LoadMore()
    {
        // Throttle: a call within half a second of the last accepted call returns at once. For
        // example, calls at 0 s, 0.3 s and 0.6 s run, return and run. A dropped call does not move
        // _last.
        if (_last == null || (DateTime.Now - _last.Value).TotalSeconds > 0.5)
        {
            _last = DateTime.Now;
        }
        else { return; }
        var count = PageSize;
        // A PageSize of zero or less, possible through PageSizeOverride2, falls back to batches of
        // 6.
        if (count <= 0)
        {
            count = 6;
        }
        var content = new List<IItem>();
        while (count > 0 && WaitingList.TryDequeue(out var result))
        {
            count--;
            content.Add(result);
        }
        foreach (var item in content)
        {
            AddNewUIElement(item);
        }
    }

    public Size? ItemSize { get; set; }
    private void AddNewUIElement(IItem item)
    {
        // The type tests run in order, so an item matching several interfaces gets the first
        // match. The final branch casts with "as", which gives CoverControl null for any item that
        // is not an IIMDbItem.
        if (item is IContinueItem ccc)
        {
            stack.Children.Add(new ContinueControl(ccc, 384, 216));
        }
        else if (item is ProfileItem pp)
        {
            stack.Children.Add(new ProfileControl(pp, 90, 90, 2));
        }
        else if (item is ICastItem ii)
        {
            var newCover = new CoverCastControl(ii, 126, 161, 2);
            if (ItemSize != null)
            { newCover.Width = ItemSize.Value.Width; }
            stack.Children.Add(newCover);
        }
        else
        {

            var newCover = new CoverControl(item as IIMDbItem, 126, 188, 2, false)
            {
                IsSkeletonMode = IsSkeletonMode,
            };
            if (ItemSize != null)
            { newCover.Width = ItemSize.Value.Width; }
            stack.Children.Add(newCover);
        }
    }

    private void Scroller_ViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
    {
        if (sender is ScrollViewer v)
        {
            // ScrollableWidth > 0 keeps a row whose content already fits from loading. For
            // example, with ScrollableWidth 1000, scrolling past 700 loads the next batch.
            if (v.ScrollableWidth > 0 && v.HorizontalOffset > v.ScrollableWidth * 0.7 && WaitingList.Count > 0)
            {
                LoadMore();
            }
        }
    }

    public int? PageSizeOverride { get; set; }
    public int? PageSizeOverride2 { get; set; }
    public int PageSize
    {
        // PageSizeOverride2 wins when set; otherwise the size is 12 on iPad and 6 elsewhere.
        // PageSizeOverride is not read here.
        get =>
            PageSizeOverride2 is not null ? PageSizeOverride2.Value : XamarinExtension.IsiPad ?
            12
            : 6;
    }

    private void Items_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems != null)
        {
            var items = e.NewItems.Cast<IItem>();
            if (items != null)
            {
                foreach (var item in items)
                {
                    WaitingList.Enqueue(item);
                    // Items.Count already includes the item just added. With PageSize 6, the
                    // seventh item triggers the first batch, and earlier items wait in the queue
                    // until then.
                    if (Items.Count > PageSize && !_inited)
                    {
                        _inited = true;
                        LoadMore();
                    }
                }
            }
        }
    }

    public ObservableCollection<IItem> Items
    {
        get => myVar; set
        {
            // Unsubscribes from the old collection first, so its later changes stop feeding
            // WaitingList. Replacing Items does not clear items already queued.
            if (myVar != null) myVar.CollectionChanged -= Items_CollectionChanged;
            myVar = value;
            if (myVar != null) myVar.CollectionChanged += Items_CollectionChanged;
            if (LoadAll && value.IsNotEmptyItems())
            {
                // With LoadAll set, every existing item is queued. The override of 100 lets the
                // single LoadMore below take up to 100 of them at once.
                PageSizeOverride2 = 100;
                foreach (var item in value)
                {
                    WaitingList.Enqueue(item);
                }
                LoadMore();
            }
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
