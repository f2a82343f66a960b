/*
 * A movie poster card that looks up its item's details by IMDb id when it loads and publishes them
 * to its bindings. On Loaded it requests the data from the item store and drops any result whose
 * id no longer matches the current Item. It then localizes the data and, on the UI thread, raises
 * change notifications for Basic, Poster and the service flags. Width is set by the constructor or
 * by UpdateSize, and height is derived from it. On Android, UWP and iPad a tap raises ViewClicked,
 * plays a shake animation and opens the item once the animation ends; other platforms open the
 * item at once.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using MoviesFinder;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using SixLabors.ImageSharp.Processing;
using static dalnefen.ScorpioPlayer.Core.VideoPlaybackService;
using Windows.ApplicationModel.Contacts;

namespace WhisperUI;

public sealed partial class CoverControl : UserControl, INotifyPropertyChanged, ISupportSkeletonMode, IIMDbUpdater
{
    private bool _IsSkeletonMode;

    public bool IsSkeletonMode
    {
        get
        {
            return _IsSkeletonMode;
        }
        set
        {
            Set(nameof(IsSkeletonMode), ref _IsSkeletonMode, value);
        }
    }

   bool isBusy;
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

    /// <summary>
    /// Raises PropertyChanged only on a real change: null to null does nothing, and non-null values
    /// compare with Equals, so a boxed value type counts as equal by value.
    /// </summary>
    private void Set<T>(string propertyName, ref T field, T value)
    {
        if (field == null && value != null || field != null && !field.Equals(value))
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private IIMDbItem _item;
    public IIMDbItem Item
    {
        get
        {
            return _item;
        }
        set
        {
            Set(nameof(Item), ref _item, value);
        }
    }

    /// <summary>
    /// Derived on each read and never announced; a width of 126 gives 201.6.
    /// </summary>
    public double CHeight => CWidtch * 1.6;

    public double CWidtch { get; set; }

    string _poster = null;

    public string Poster => _poster ?? string.Empty;

    public CoverControl() : this(null)
    {
    }
    CoverControlViewModel VM = IOC.Container.GetInstance<CoverControlViewModel>();
    IIMDbIItemStore<IMovieBasic> _source = IOC.Container.GetInstance<IIMDbIItemStore<IMovieBasic>>();


    /// <summary>
    /// A width of exactly 126 is used as given. Any other value is ignored except as a switch: the
    /// width becomes 90% of the window width divided by maxItem, capped at 186.3 except on iPad.
    /// For example, a 400-wide window with maxItem 2 gives 180.
    /// </summary>
    public CoverControl(IIMDbItem item, double cwidth = 126, double cheight = 188, double maxItem = 2, bool fixedWid = false)
    {
        _item = item;
        InitializeComponent();
    
        if (cwidth != 126)
        {
            CWidtch = XamarinExtension.GetWindowWidth() *0.9/  maxItem;
            if (CWidtch > 186.3 && !XamarinExtension.IsiPad)
            {
                CWidtch = 186.3;
            }
        }
        else
        {
            CWidtch = cwidth;
        }
        // The status indicators appear, and the bar dims, only after the poster image has loaded.
        SourceImage.ImageOpened += (a, b) =>
        {
            statusIndicators.Visibility = Visibility.Visible;
            purpleBar.Opacity = 0.7;
        };



        // Android TV overrides whatever width was computed above with 160.
        if (XamarinExtension.IsDROIDTV)
        {
            CWidtch = 160;
            titleText.Width = CWidtch;
            SourceImageBorder.Width = CWidtch;
            SourceImageBorder.Margin = new Microsoft.UI.Xaml.Thickness(0);
        }

        Loaded += CoverControl_Loaded;
    }

    /// <summary>
    /// Replaces Item with one that carries only the id and reruns the load; the handler ignores its
    /// sender and args, so nulls are fine.
    /// </summary>
    public void UpdateIMDbID(string imdbId)
    {
        Item = new MoviesFinder.IMDbItem() { IMDbId = imdbId };
        CoverControl_Loaded(null, null);
    }
    /// <summary>
    /// Only a height of -1 applies the width; every other height leaves the layout unchanged.
    /// </summary>
    public void UpdateSize(int width, int height)
    {
        if (height == -1)
        {
            CWidtch = width;
            titleText.Width =  CWidtch;
            SourceImageBorder.Width = CWidtch;
            SourceImageBorder.Margin = new(0);
            rattings.Width = CWidtch;
        }
    }

    private async void CoverControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (Item?.IMDbId != null)
        {
            // Here the request runs on the thread pool and is not awaited, so Loaded returns at
            // once; LoadContext sends its UI work back through RunAtUI.
            if (DebugConstant.NewImpl)
            {
                _= Task.Run(async () =>
                {
                    var b = await _source.RequestItemAsync(Item.IMDbId);
                    LoadContext(new TypedEventArgs<IMovieBasic>() { Value = b });
                });
            }
            else
            {
                var b = await _source.RequestItemAsync(Item.IMDbId);
                LoadContext(new TypedEventArgs<IMovieBasic>() { Value = b });
            }
        
        }
    }



    private void LoadContext(TypedEventArgs<IMovieBasic> e)
    {
        var mb = e?.Value;
        if (mb != null)
        {
            // Discards a stale result, for example when UpdateIMDbID changed the item while a
            // request was still in flight.
            if (mb.IMDbId != Item?.IMDbId)
            {
                return;
            }
            IOC.Container.GetInstance<IMovieLocalizer>().Localize(mb);
            // Basic raises no notification itself; the notification for it is sent on the UI
            // thread below.
            Basic = mb;
            IOC.RunAtUI(() =>
            {
                if (XamarinExtension.IsiPad)
                {
                    purpleText.FontSize = XamarinExtension.IsM1 ? 12 : 10;
                    titleText.FontSize =  XamarinExtension.IsM1 ? 16:12;
                }

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Basic)));
                
                // The poster and the high-speed and Scorpio Plus flags refresh only when the URL
                // parses and differs from the stored one. The second check compares the Uri's
                // string form, which can differ from the raw text.
                if (mb?.PosterUrl is string _posterUrl && Uri.TryCreate(_posterUrl, UriKind.RelativeOrAbsolute, out var sourceTmp) && _poster != _posterUrl)
                {
                    if (sourceTmp.ToString() != _poster)
                    {
                        _poster = sourceTmp.ToString();
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Poster)));
                    }
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsInHighSpeed)));
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsInScorpioPlus)));
                }
            });
        }
    }

    /// <summary>
    /// Each read queries the service afresh and caches nothing; a null or empty id yields false.
    /// </summary>
    public bool IsInScorpioPlus
    {
        get
        {
            var id = Item?.IMDbId;
            if (id != null && id.Length > 0)
            {
                bool v1 = IOC.Container.GetInstance<dalnefen.Toolkit14.ITheFileItemService>().IsInScorpioPlus(id);
                return v1 ;
            }
            return false;
        }
    }

    public bool IsInChromecast
    {
        get
        {
            var id = Item?.IMDbId;
            if (id != null && id.Length > 0)
            {
                var service = IOC.Container.GetInstance<dalnefen.Toolkit14.ITheFileItemService>();
                bool v =service.IsInChromecast(id);

                return v;
            }
            return false;
        }
    }

    public bool IsInHighSpeed
    {
        get
        {
            var id = Item?.IMDbId;
            if (id != null && id.Length > 0)
            {
                bool v2 = IOC.Container.GetInstance<dalnefen.Toolkit14.ITheFileItemService>()
                .IsInHighSpeed(id);
                return v2;
            }
            return false;
        }
    }

    public bool IsInWatchlist
    {
        get
        {
            var id = Item?.IMDbId;
            if (id != null && id.Length > 0)
            {
                // Comparing with true turns a missing watchlist or value into false.
                return IOC.Container.GetInstance<IMemCacheIDGroup>().MyWatchlist?.Value?.Contains(id) == true;
            }
            return false;
        }
    }

    public IMovieBasic Basic { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;

    private void PosterImage_Tapped(object sender, Microsoft.UI.Xaml.Input.TappedRoutedEventArgs e)
    {
        if (XamarinExtension.IsDROID || XamarinExtension.IsUWP || XamarinExtension.IsiPad)
        {
            var elm = SourceImageBorder;
            if (elm != null)
            {
                // A new transform is built on each tap, and the storyboards are retargeted to it;
                // exceptions from retargeting are swallowed.
                CompositeTransform elmRenderTransform = new CompositeTransform();

                try
                {
                    Storyboard.SetTarget(shakeSBX, elmRenderTransform);
                    Storyboard.SetTarget(shakeSBY, elmRenderTransform);
                    elm.RenderTransform = elmRenderTransform;
                }
                catch (Exception)
                {
                }

                // Removing before adding keeps exactly one subscription across repeated taps.
                shakeSB.Completed -= ShakeSB_Completed;
                shakeSB.Completed += ShakeSB_Completed;
                shakeSB.Begin();
            }

            ViewClicked?.Invoke(this, new TypedEventArgs<object> { Value = Item.IMDbId });
        }
        else
        {
            XamarinExtension.IIMDbItemTappedStatic(Item.IMDbId, this, null, null, null, false, true);
        }
    }

    public event EventHandler<TypedEventArgs<object>> ViewClicked;

    private void ShakeSB_Completed(object sender, object e)
    {
        // Unsubscribes itself, so each started animation leads to exactly one navigation.
        shakeSB.Completed -= ShakeSB_Completed;
        XamarinExtension.IIMDbItemTappedStatic(Item.IMDbId, this, null, null, null, false, true);
    }



    public void UpdateIContinue(IIMDbProgress item)
    {
    }
}
