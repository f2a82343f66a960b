/*
 * A WinUI card that shows a poster and an optional title for one IMDb item. Setting Item asks the
 * shared store for that id; movie data then arrives through the store's ItemUpdated event or the
 * Loaded handler. Data is accepted only when its id matches the current item, and it fills the
 * poster URL and title, raising PropertyChanged so bindings refresh. A tap either plays a shake
 * storyboard first or forwards the id at once to a static tap handler.
 */
using System;
using System.ComponentModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Media;
using MoviesFinder;
using static System.SystemExtension;
using Microsoft.VisualBasic;
using Microsoft.UI.Xaml.Input;
using dalnefen.Toolkit14;
using dalnefen.ScorpioPlayer.Core.NewPlayback;

namespace WhisperUI;

public sealed partial class FlipPictureControl : UserControl, INotifyPropertyChanged, ISupportSkeletonMode, IIMDbUpdater
{
    #region ISupportSkeletonMode
    private bool _IsSkeletonMode = false;

    public bool IsSkeletonMode
    {
        get => _IsSkeletonMode;
        set => Set(nameof(IsSkeletonMode), ref _IsSkeletonMode, value);
    }


    private bool isBusy;
    public bool IsBusy
    {
        get => isBusy;
        private set
        {
            Set(nameof(IsBusy), ref isBusy, value);
        }
    }


    /// <summary>
    /// Raises PropertyChanged only on a real change. Null to null is no change. A non-null field is
    /// compared with Equals, so 5 to 5 is skipped, while "a" to null counts as a change.
    /// </summary>
    private void Set<T>(string propertyName, ref T field, T value)
    {
        if (field == null && value != null || (field != null && !field.Equals(value)))
        {
            field = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    #endregion

    MoviesFinder.IIMDbItem _item;

    public MoviesFinder.IIMDbItem Item
    {
        get => _item;
        set
        {
            // Set may skip the notification for an equal value, but the store request and the two
            // title notifications below still run every time.
            Set(nameof(Item), ref _item, value);
            if (Item?.IMDbId is { } imdbId)
            {
                // The response is picked up in Service_ItemUpdated, not here.
                _source.RequestItem(imdbId);
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowTitle)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TheTitle)));
        }
    }

    HorizontalAlignment _IconHorizontalAlignment;

    public HorizontalAlignment IconHorizontalAlignment
    {
        get => _IconHorizontalAlignment;
        set
        {
            this.Set(nameof(IconHorizontalAlignment), ref _IconHorizontalAlignment, value);

        }
    }

    VerticalAlignment _IconVerticalAlignment = VerticalAlignment.Bottom;

    public VerticalAlignment IconVerticalAlignment
    {
        get => _IconVerticalAlignment;
        set
        {
            this.Set(nameof(IconVerticalAlignment), ref _IconVerticalAlignment, value);

        }
    }

    double _IconOpacity = 0.9;

    public double IconOpacity
    {
        get => _IconOpacity;
        set
        {
            this.Set(nameof(IconOpacity), ref _IconOpacity, value);

        }
    }

    double _IconSize = 32;
    public double IconSize
    {
        get => _IconSize;
        set
        {
            this.Set(nameof(IconSize), ref _IconSize, value);
        }
    }

    /// <summary>
    /// Both services are resolved from the container once, when the instance is created.
    /// </summary>
    private readonly ICustomEvent CustomEvent = IOC.Container.GetInstance<ICustomEvent>();
    private readonly IIMDbIItemStore<IMovieBasic> _source = IOC.Container.GetInstance<IIMDbIItemStore<IMovieBasic>>();

    public FlipPictureControl()
    {
        this.InitializeComponent();

      

        // Every instance listens to the shared store, so it receives updates for all ids and must
        // filter them by its own Item.
        _source.ItemUpdated += this.Service_ItemUpdated;
        this.Loaded += CoverControl_Loaded;
    }

    /// <summary>
    /// Covers items set before loading, such as through the second constructor, which skips the
    /// Item setter and its request.
    /// </summary>
    private async void CoverControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (Item?.IMDbId is { } id)
        {
            var mb = await _source.RequestItemAsync(id);
            this.LoadContext(new TypedEventArgs<IMovieBasic>() { Value = mb });
        }
    }

    public IMovieBasic Basic { get; set; }

    private void LoadContext(TypedEventArgs<IMovieBasic> e)
    {
        var mb = e?.Value;
        if (mb != null)
        {
            // Drops data for a different id, such as a late reply for an item that has since been
            // replaced.
            if (mb.IMDbId == Item?.IMDbId)
            {
                Basic = mb;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Basic)));

                // Here the poster is set only while it is still empty, judged by IsEmptyItems.
                // Service_ItemUpdated overwrites it unconditionally.
                if (this._poster.IsEmptyItems())
                {
                    // RelativeOrAbsolute accepts both kinds of URL, and the normalized ToString
                    // form is stored.
                    if (mb?.PictureUrl is { } pv && (Uri.TryCreate(pv, UriKind.RelativeOrAbsolute, out var uri)))
                    {
                        _poster = uri.ToString();
                        TheTitle = mb.TagLine;
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TheTitle)));
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowTitle)));
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Poster)));
                    }
                }
            }
        }
    }

    private string _poster;

    /// <summary>
    /// Bindings never see null; the value is an empty string until a poster URL arrives.
    /// </summary>
    public string Poster => _poster ?? string.Empty;

    private void Service_ItemUpdated(object sender,
     TypedEventArgs<IMovieBasic> e)
    {
        try
        {
            var mb = e?.Value;
            if (mb != null)
            {
                if (mb.IMDbId == Item?.IMDbId)
                {
                    if (mb?.PictureUrl is { } pv && (Uri.TryCreate(pv, UriKind.RelativeOrAbsolute, out var uri)))
                    {
                        // Unlike LoadContext, the assignment and notifications are queued through
                        // IOC.RunAtUI. Any exception from the handler is swallowed below.
                        IOC.RunAtUI(() =>
                        {
                            _poster = uri.ToString();
                            TheTitle = mb.TagLine;
                            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TheTitle)));
                            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowTitle)));
                            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Poster)));
                        });
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    private double _cHeight;

    public double CHeight
    {
        get => _cHeight; set
        {
            Set(nameof(CHeight), ref _cHeight, value);
        }
    }
    private double _cWidtch;

    public double CWidtch
    {
        get => _cWidtch; set
        {
            Set(nameof(CWidtch), ref _cWidtch, value);
        }
    }



    public string TheTitle { get; set; }

    /// <summary>
    /// Derived from TheTitle, so each change to TheTitle is followed by a ShowTitle notification.
    /// </summary>
    public bool ShowTitle => this.TheTitle.IsNotEmptyItems();

    /// <summary>
    /// Writes _item directly, bypassing the Item setter, so there is no store request and no
    /// notification. The Loaded handler fetches the data. The default card size is 384 by 216.
    /// </summary>
    public FlipPictureControl(MoviesFinder.IIMDbItem item,double cwidth = 384,double cheight=216) : this()
    {
        this.CWidtch = cwidth;
        this.CHeight = cheight;
        this._item = item;
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    private void PosterImage_Tapped(object sender, TappedRoutedEventArgs e)
    {
        // On these platforms the shake animation plays first, and the tap is forwarded from its
        // Completed handler.
        if (XamarinExtension.IsDROID || XamarinExtension.IsUWP || XamarinExtension.IsiPad)
        {
            if (this.SourceImageBorder is { } border)
            {
                // Each tap gets a fresh transform, which both axis animations target before it is
                // attached to the border.
                CompositeTransform compositeTransform = new CompositeTransform();
                try
                {
                    Storyboard.SetTarget(shakeSBX, compositeTransform);
                    Storyboard.SetTarget(shakeSBY, compositeTransform);
                    border.RenderTransform = compositeTransform;
                }
                catch (Exception)
                {
                    ;
                }

                // Removing the handler before adding it keeps a repeat tap during the animation
                // from subscribing twice.
                this.shakeSB.Completed -= ShakeSB_Completed;
                this.shakeSB.Completed += ShakeSB_Completed;
                this.shakeSB.Begin();
            }
        }
        else
        {
            XamarinExtension.IIMDbItemTappedStatic(this.Item.IMDbId, this);
        }
    }

    void ShakeSB_Completed(object sender, object e)
    {
        // Unsubscribes so the handler fires once per Begin.
        this.shakeSB.Completed -= ShakeSB_Completed;
        XamarinExtension.IIMDbItemTappedStatic(this.Item.IMDbId, this);
    }

    public void UpdateIMDbID(string imdbId)
    {
        // Goes through the Item setter, so a new id triggers a store request.
        this.Item = new MoviesFinder.IMDbItem { IMDbId = imdbId };
    }

    public void UpdateIContinue(IIMDbProgress item)
    {
    }

    public void UpdateSize(int width, int height)
    {
        // Only on this platform is the card fixed at 384 by 198, and the control is sized 1.2
        // times larger, which gives 460.8 by 237.6.
        if (XamarinExtension.IsDROIDTV)
        {
            this.CWidtch = 384;
            this.CHeight = 198;
            this.Width = this.CWidtch * 1.2;
            this.Height = this.CHeight * 1.2;
        }
    }
}
