using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using MoviesFinder;

namespace WhisperUI;

/// <summary>
/// The detail page of a title (<see cref="MoviePageViewModel"/>), opened with the IMDb id: poster, backdrop, title,
/// plot, progress and the play / season / trailer / watchlist / more buttons. The view model shows its menus at the
/// play and season buttons (IPageAccessor.CurrentMovieDetailPage) over <see cref="TheModalParent"/>.
/// </summary>
public sealed partial class MovieDetailPage : Page, HasModalParent, NativeNavigable
{
    /// <summary>
    /// The detail page shown last.
    /// </summary>
    public static MovieDetailPage Instance { get; private set; }

    public MoviePageViewModel VM = IOC.Container.GetInstance<MoviePageViewModel>();

    public Action HideSelf { get; set; }

    /// <summary>
    /// Where menus and modal views of this page are added (the page's root grid unless a host sets another).
    /// </summary>
    public UIElementCollection TheModalParent { get; set; }

    public MovieDetailPage()
    {
        Instance = this;

        this.InitializeComponent();

        TheModalParent = root.Children;
        VM.PageAccessor.CurrentMovieDetailPage = new MockMovieDetailPage
        {
            PlayButton = playButton,
            SeasonButton = seasonButton,
            ThePage = this,
        };
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        RaiseOnNavigatedTo(e.Parameter);
    }

    public async void RaiseOnNavigatedTo(object e)
    {
        Instance = this;
        VM.PageAccessor.CurrentMovieDetailPage = new MockMovieDetailPage
        {
            PlayButton = playButton,
            SeasonButton = seasonButton,
            ThePage = this,
        };
        if (e is string imdbId && imdbId.Length > 0)
        {
            VM.IMDbID = imdbId;
            await VM.LoadAsync();
        }
    }

    /// <summary>
    /// An episode's play button was pressed (EpisodeControl): plays it, or looks for a source when it has no file.
    /// </summary>
    public void Item_PlayRequest(EpisodeItem item, FrameworkElement control)
    {
        VM.EpisodeItemSelected(item, control);
    }
}
