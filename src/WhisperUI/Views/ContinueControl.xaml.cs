/*
 * Displays one resume-watching card for a movie, identified by the IMDb id of its Item. When the
 * control loads, it requests the movie from the store resolved through IOC, localizes it, and
 * announces the poster URL and title through PropertyChanged. UpdateIContinue swaps in a new item
 * built from a progress record and runs the same load path straight away. A tap forwards the
 * item's id, after a shake storyboard on some platforms. UpdateSize and the constructor's DROIDTV
 * branch fix the card and icon dimensions.
 */
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System;
using System.ComponentModel;
using Windows.Foundation;

namespace WhisperUI;

public sealed partial class ContinueControl : UserControl, INotifyPropertyChanged, IIMDbUpdater
{
    private bool isBusy;
    public bool IsBusy
    {
        get => isBusy;
        private set => Set(nameof(IsBusy), ref isBusy, value);
    }
    /// <summary>
    /// Notifies only on a real change. A null field receiving null, or a non-null field whose
    /// Equals accepts the new value, leaves the field and listeners untouched.
    /// </summary>
    private void Set<T>(string propertyName, ref T field, T value)
    {
        if ((field == null && value != null) || (field != null && !field.Equals(value)))
        {
            field = value;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private MoviesFinder.IContinueItem _item;
    public MoviesFinder.IContinueItem Item
    {
        get { return _item; }
        set { Set(nameof(Item), ref _item, value); }
    }


    Microsoft.UI.Xaml.HorizontalAlignment _IconHorizontalAlignment;
    public Microsoft.UI.Xaml.HorizontalAlignment IconHorizontalAlignment
    {
        get { return _IconHorizontalAlignment; }
        set { Set(nameof(IconHorizontalAlignment), ref _IconHorizontalAlignment, value); }
    }
    public Microsoft.UI.Xaml.VerticalAlignment IconVerticalAlignment
    {
        get { return _IconVerticalAlignment; }
        set { Set(nameof(IconVerticalAlignment), ref _IconVerticalAlignment, value); }
    }
    public double IconOpacity
    {
        get { return _IconOpacity; }
        set { Set(nameof(IconOpacity), ref _IconOpacity, value); }
    }
    public double IconSize
    {
        get { return _IconSize; }
        set { Set(nameof(IconSize), ref _IconSize, value); }
    }
    public string TheTitle { get; set; }

    IMovieBasic Basic;

    dalnefen.Toolkit14.IIMDbProgress _progressItem;

    double _cHeight;
    public double CHeight
    {
        get { return _cHeight; }
        set { Set(nameof(CHeight), ref _cHeight, value); }
    }
    double _cWidtch;
    public double CWidtch
    {
        get { return _cWidtch; }
        set { Set(nameof(CWidtch), ref _cWidtch, value); }
    }

    /// <summary>
    /// These defaults anchor the icon at the bottom with 0.9 opacity and a size of 32.
    /// </summary>
    Microsoft.UI.Xaml.VerticalAlignment _IconVerticalAlignment = Microsoft.UI.Xaml.VerticalAlignment.Bottom;
    double _IconOpacity = 0.9d;
    ICustomEvent CustomEvent = IOC.Container.GetInstance<ICustomEvent>();
    double _IconSize = 32;

    IIMDbIItemStore<IMovieBasic> _source = IOC.Container.GetInstance<IIMDbIItemStore<IMovieBasic>>();

    string _poster;
    public bool ShowTitle
    {
        get { return _showTitle; }
        set { Set(nameof(ShowTitle), ref _showTitle, value); }
    }

    bool _showTitle = true;

    public string Poster
    {
        get => _poster??string.Empty;
    }

    public ContinueControl()
    {
        InitializeComponent();
        if (XamarinExtension.IsDROIDTV)
        {
            CWidtch = 384d;
            CHeight = 216d;
            SourceImageBorder.Width = CWidtch;
            SourceImageBorder.Margin = new Microsoft.UI.Xaml.Thickness(0);
        }
    }
    /// <summary>
    /// Drops a null result and any movie whose id differs from the current Item. This way a
    /// response that arrives after the item was replaced does not overwrite the card.
    /// </summary>
    void LoadContext(TypedEventArgs<IMovieBasic> e)
    {
        var context = e?.Value;
        if (context != null)
        {
            if (context.IMDbId == Item?.IMDbId)
            {
                this.Basic = context;
                IOC.Container.GetInstance<IMovieLocalizer>().Localize(e.Value);
                // Basic is stored and localized even when PictureUrl is missing or unparsable, but
                // title and poster are then left unannounced.
                if (context?.PictureUrl is string picture && Uri.TryCreate(picture, UriKind.RelativeOrAbsolute, out var posterSource))
                {
                    // _poster is set directly rather than through Set, so Poster and TheTitle are
                    // raised by hand.
                    _poster = posterSource.ToString();
                    TheTitle = context.Title;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TheTitle)));
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Poster)));
                }
            }
        }
    }

    /// <summary>
    /// Writes the backing field, so Item raises no PropertyChanged here; the details are fetched
    /// once Loaded fires.
    /// </summary>
    public ContinueControl(MoviesFinder.IContinueItem item, double cwidth = 384, double cheight = 216) : this()
    {
        CWidtch = cwidth; CHeight = cheight;
        _item = item;
        this.Loaded += ContinueControl_Loaded;
    }
    /// <summary>
    /// Items without an IMDb id are skipped; otherwise the awaited store result goes to
    /// LoadContext, which checks the id again.
    /// </summary>
    private async void ContinueControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (this.Item?.IMDbId is string imdbcode)
        {
            this.LoadContext(new TypedEventArgs<IMovieBasic>()
            { Value = await this._source.RequestItemAsync(imdbcode) });
        }
    }
    public event PropertyChangedEventHandler PropertyChanged;

    private void PosterImage_Tapped(object sender, Microsoft.UI.Xaml.Input.TappedRoutedEventArgs e)
    {
        // On these platforms navigation waits for the shake to finish; elsewhere it happens at
        // once.
        if (XamarinExtension.IsDROID || XamarinExtension.IsUWP || XamarinExtension.IsiPad)
        {
            if (SourceImageBorder is UIElement element)
            {
                // A new transform is made for each tap and used by both shake animations; failures
                // while targeting are swallowed and the storyboard still begins.
                CompositeTransform compositeTransform = new CompositeTransform();
                try
                {
                    Microsoft.UI.Xaml.Media.Animation.Storyboard.SetTarget(shakeSBX, compositeTransform);
                    Microsoft.UI.Xaml.Media.Animation.Storyboard.SetTarget(shakeSBY, compositeTransform);
                    element.RenderTransform = compositeTransform;
                }
                catch (Exception) { }
                // Removing before adding keeps a single Completed subscription however often the
                // card is tapped.
                shakeSB.Completed -= ShakeSB_Completed;
                shakeSB.Completed += ShakeSB_Completed;
                shakeSB.Begin();
            }
        }
        else XamarinExtension.IIMDbItemTappedStatic(this.Item.IMDbId, this);
    }

    private void ShakeSB_Completed(object sender, object e)
    {
        // Detaching here stops a later run of the storyboard from navigating twice.
        shakeSB.Completed -= ShakeSB_Completed;
        XamarinExtension.IIMDbItemTappedStatic(this.Item.IMDbId, this);
    }

    public void UpdateIMDbID(string imdbId)
    {

    }

    public void UpdateSize(int width, int height)
    {
        // A height of -1 selects a fixed 384 by 198 card, with the icon at 1.65 times IconSize, so
        // the default 32 gives 52.8.
        if (height == -1)
        {
            CWidtch = 384d;
            CHeight = 198d;
            this.SourceImage2.Width = IconSize* 1.65;
            this.SourceImage2.Height = IconSize * 1.65;
            SourceImageBorder.Width = CWidtch;
            SourceImageBorder.Margin = new Microsoft.UI.Xaml.Thickness(0);
        }
        if (XamarinExtension.IsDROIDTV)
        {
            this.SourceImage2.Width = IconSize * 1.65;
            this.SourceImage2.Height = IconSize * 1.65;
        }
    }

    /// <summary>
    /// Item is rebuilt from the progress record, with the duration in seconds, or null when the
    /// record has none. The setter raises PropertyChanged for Item, and the load handler is then
    /// called with null arguments to fetch the details without waiting for Loaded.
    /// </summary>
    public void UpdateIContinue(IIMDbProgress item)
    {
        this._progressItem = item;
        Item = new MoviesFinder.ContinueIMDbItem()
        {
            Duration = item.Duration?.TotalSeconds,
            IMDbId = item.IMDbId,
            Progress = item.Value,
            RecordUpdated = item.UpdatedAt
        };
        this.ContinueControl_Loaded(null, null);
    }
}
