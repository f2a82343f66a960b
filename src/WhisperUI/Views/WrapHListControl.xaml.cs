/*
 * A WinUI control that lays items out in a grid with a fixed number of columns and reveals them
 * page by page. Items added to Items are queued in WaitingList by the CollectionChanged handler.
 * Once Items holds more than InitSize entries, the first page loads on its own. LoadMore dequeues
 * up to PageSize items, or all of them when LoadAll is set. It builds a control per item type and
 * places each one in the next free cell, row by row. An AutoResetEvent and a one-second timestamp
 * throttle LoadMore.
 */
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using MoviesFinder;
using dalnefen.Toolkit14;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Threading;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI;
using WinUIEx;

namespace WhisperUI;

public sealed partial class WrapHListControl : UserControl, INotifyPropertyChanged, IHasMoreItems, IHasMoreItems2
{
    private bool isBusy = false;
    private string headerText;
    private bool _showSeeAll;
    private readonly int? _width;
    private readonly int? _height;
    private readonly int _maxItemH;
    private readonly int _maxItem;
    /// <summary>
    /// Starts signaled so the first LoadMore can enter. A caller that cannot take it within one
    /// millisecond returns without loading.
    /// </summary>
    private AutoResetEvent locker = new AutoResetEvent(true);
    /// <summary>
    /// Time of the last accepted LoadMore. Later calls within one second are skipped unless LoadAll
    /// is set.
    /// </summary>
    private DateTime? lastLocked;
    /// <summary>
    /// Column count of the grid, fixed in the constructor, for example 6 when maxItem is 3 and the
    /// layout is horizontal.
    /// </summary>
    private int _currentMaxItem;
    /// <summary>
    /// Set once the automatic first load has run, so the CollectionChanged handler triggers it only
    /// one time.
    /// </summary>
    private bool _inited = false;
    public double? BottomMargin { get; set; }
    public bool IsBusy
    {
        get
        {
            return isBusy;
        }
        private set
        {
            Set(nameof(IsBusy), ref isBusy, value);
        }
    }

    private void Set<T>(string propertyName, ref T field, T value)
    {
        // Raises PropertyChanged only on a real change. Assigning null over null does nothing.
        if ((field == null && value != null) || (field != null && !field.Equals(value)))
        {
            field = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public string HeaderText
    {
        get => headerText;
        set => Set(nameof(HeaderText), ref headerText, value);
    }

    public bool ShowSeeAll 
    { 
        get => _showSeeAll;
        set => Set(nameof(ShowSeeAll), ref _showSeeAll, value);
    }

    public Queue<IItem> WaitingList { get; set; } = new Queue<IItem>();
    public ObservableCollection<IItem> Items { get; set; } = new ObservableCollection<IItem>();

    public WrapHListControl(int maxItem, int pageSize = 6, int initSize = 6, int? width = null, int? height = null)
    {
        this._maxItem = maxItem;
        this._maxItemH = maxItem * 2;
        this._width = width;
        this._height = height;
        this.PageSize = pageSize;
        this.InitSize = initSize;
        this._currentMaxItem = XamarinExtension.IsHorizontal() ? _maxItemH : _maxItem;
        this.Items = new ObservableCollection<IItem>();
        this.InitializeComponent();
        Items.CollectionChanged += Items_CollectionChanged;
    }

    public void LoadMore()
    {
        if(!locker.WaitOne(1))
        {
            return;
        }
        try
        {
            if(lastLocked != null && (DateTime.Now - lastLocked.Value).TotalSeconds <= 1 && !LoadAll)
            {
                return;
            }
            lastLocked = DateTime.Now;
            // LoadAll removes the page limit, so the loop drains the whole queue.
            var min = LoadAll ? int.MaxValue : PageSize;
            var items = new List<IItem>();
            IItem? item;
            while (min > 0 && (item = WaitingList.DequeueOrDefaultEX()) != null)
            {
                min--;
                items.Add(item);
            }
            foreach (var i in items)
            {
                AddNewUIElement(i);
            }
            // Once the queue is empty, BottomMargin, or 90 when unset, is applied below the grid.
            if (WaitingList.Count == 0)
            {
                this.stack.Margin = new Thickness(0, 0, 0, BottomMargin??90);
            }
        }
        catch (Exception)
        {
            // Any exception silently ends the call. The finally block still signals the locker so
            // that later calls are not blocked.
            return;
        }
        finally
        {
            locker.Set();
        }
    }

    public int PageSize { get; set; }

    public int InitSize { get; }

    private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems != null)
        {
            var items = e.NewItems.Cast<IItem>();
            if(items != null)
            {
                foreach(var item in items)
                {
                    this.WaitingList.Enqueue(item);
                    // The test uses Items.Count, so with InitSize 6 the seventh added item loads
                    // the first page. Items that arrive later stay queued until LoadMore or
                    // InitLoadMore runs.
                    if (this.Items.Count > this.InitSize&&!_inited)
                    {
                        _inited = true;
                        this.LoadMore();
                    }
                }
            }
        }
    }

    private void AddNewUIElement(IItem item)
    {
        Control? control = null;
        switch(item)
        {
            case IContinueItem c:
                control = new ContinueControl(c, 384, 216);
                break;
            case IIMDbItem imdb:
                // Item types not matched here leave control null, so nothing is added to the grid.
                control = XamarinExtension.IsiPad ? new CoverControl(imdb, 380, 483, _currentMaxItem, false): new CoverControl(imdb, 253, 332, _currentMaxItem, false);
                break;
            case ProfileItem profile:
                control = new ProfileControl(profile, _width??120,_height??120, _currentMaxItem);
                break;
            case ICastItem cast:
                control = new CoverCastControl(cast, 253, 322, _currentMaxItem);
                break;
            case CollectionPlaylist collection:
                control = new CoverProductionControl(collection, 126, 188, 2);
                break;
            default: break;
        }
        while(_currentMaxItem > this.stack.ColumnDefinitions.Count)
        {
            this.stack.ColumnDefinitions.Add(new ColumnDefinition());
        }
        if (control != null)
        {
            this.stack.Children.Add(control);
            // Maps the 1-based child count to a column. With 3 columns, the 3rd child gets 3 % 3 =
            // 0, which becomes 3, so column 2. The 4th child gets 1, so column 0.
            var column = this.stack.Children.Count % this._currentMaxItem;
            if (column == 0)
            {
                column = _currentMaxItem;
            }
            Grid.SetColumn(control, column - 1);
            // Adds a row when the children outgrow the existing rows. With 3 columns, the 4th
            // child makes 4/3 ≈ 1.33 exceed 1 row.
            var rowDenim = (this.stack.RowDefinitions.Count < (this.stack.Children.Count) / (double)this._currentMaxItem) || this.stack.RowDefinitions.Count == 0;
            if (rowDenim)
            {
                this.stack.RowDefinitions.Add(new RowDefinition());
            }
            // With 3 columns, the 3rd child has remainder 0 and goes to row 3/3 − 1 = 0. The 4th
            // child goes to row 4/3 = 1.
            var rows = this.stack.Children.Count / this._currentMaxItem;
            if (this.stack.Children.Count % this._currentMaxItem == 0)
            {
                Grid.SetRow(control, rows - 1);
            }
            else
            {
                Grid.SetRow(control, rows);
            }
        }
    }

    public bool LoadAll { get; set; }

    public void InitLoadMore()
    {
        // Loads a page when the automatic first load has not happened yet, or at any time when
        // LoadAll is set.
        if(!_inited || LoadAll) 
        {
            this.LoadMore();
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
