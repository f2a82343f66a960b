#pragma warning disable CS4014
using System;
using System.ComponentModel;
using System.Linq;
using Windows.Media.Casting;
using Windows.UI.Popups;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Shapes;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using MoviesFinder;
using DORTAREL.Toolkit.Std;
using dalnefen.Toolkit14;
namespace WhisperUI;

public sealed partial class GenreControl : UserControl, INotifyPropertyChanged, ISupportSkeletonMode, IPlaylistSpotlightUpdater
{
    private bool _IsSkeletonMode;

    private bool isBusy;

    private IdValue _backitem;

    private IdValue[] _AllGenres;

    private bool _showSeeAll;

    private IIMDbItem[] myVar;

    private bool _IsExplore;
    private readonly SimpleCommand SeeAllCommand;
    public bool IsSkeletonMode { get => _IsSkeletonMode; set => Set(nameof(IsSkeletonMode), ref _IsSkeletonMode, value); }

    public bool IsBusy
    {
        get => isBusy;
        private set => Set(nameof(IsBusy), ref isBusy, value);
    }
    /// <summary>
    /// Stores the value and raises PropertyChanged only when it differs: null to null raises
    /// nothing, and arrays compare by reference, so any new array raises the event even when its
    /// contents match.
    /// </summary>
    private void Set<T>(string propertyName, ref T field, T value)
    {
        if ((field == null && value != null) || (field != null && !field.Equals(value)))
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    public IdValue Spotlight { get => _backitem; set => Set(nameof(Spotlight), ref _backitem, value); }

    public IdValue[] AllGenres { get => _AllGenres; set => Set(nameof(AllGenres), ref _AllGenres, value); }

    public bool ShowSeeAll { get => _showSeeAll; set => Set(nameof(ShowSeeAll), ref _showSeeAll, value); }

    public IIMDbItem[] Items
    {
        // Splits Spotlight.Value on commas into one IMDbItem per part, so "a,b" yields two items
        // with IMDbId "a" and "b"; the result is null when Spotlight or its Value is null, and the
        // setter does not change what the getter returns.
        get => Spotlight?.Value?.Split(',').Select(c => new IMDbItem { IMDbId = c }).ToArray();
        set => myVar = value;
    }

    public string Source { get; set; }
    public bool IsExplore { get => _IsExplore; set => Set(nameof(IsExplore), ref _IsExplore, value); }
    public int CircleSize { get; set; }
    ICustomEvent CustomEvent = IOC.Container.GetInstance<ICustomEvent>();
    /// <summary>
    /// Builds SeeAllCommand before InitializeComponent, and CircleSize is 12 unless IsDROIDTV is
    /// set, in which case it is 18.
    /// </summary>
    public GenreControl()
    {
        CircleSize = 12;
        if (XamarinExtension.IsDROIDTV)
            CircleSize = 18;
        // Chooses one target in priority order: ViewClicked subscribers get AllSpotlights as
        // sender and ItemSpotlight as the value; otherwise explore mode opens the "Movies"
        // playlist page; otherwise a "SourceGroup" page opens with the current spotlight selected
        // among AllGenres.
        SeeAllCommand = new SimpleCommand(async _ =>
        {
            try
            {
                if (ViewClicked != null)
                {
                    ViewClicked?.Invoke(AllSpotlights, new TypedEventArgs<object> { Value = ItemSpotlight });

                }
                else if (IsExplore)
                {
                    var VM = IOC.Container.GetInstance<PlaylistPageViewModel>();
                    VM.PlaylistType = "Movies";
                    await VM.LoadAsync();
                    XamarinExtension.GotoPage(this, VM);
                }
                else
                {
                    var VM = IOC.Container.GetInstance<PlaylistPageViewModel>();
                    VM.PlaylistType = "SourceGroup";
                    // Spotlight and AllGenres are set only by UpdatePlaylistSpotlight; before that
                    // call they are null, and the resulting exception is caught below.
                    VM.CurrentPlaylist = new IDGroup { Key = Spotlight.Id, Value = Spotlight.Value };
                    VM.Playlists = AllGenres.Select(c => new IDGroup { Key = c.Id, Value = c.Value }).ToArray();
                    XamarinExtension.GotoPage(this, VM);
                }
            }
            catch (Exception m)
            {
                XamarinExtension.WriteMessage(m.Message);
                XamarinExtension.WriteMessage(m.StackTrace);
            }
        });
        this.InitializeComponent();
    }


    private void PosterImage_Tapped(object sender, TappedRoutedEventArgs e)
    {
        // On these platforms the command runs only after the shake animation finishes; on every
        // other platform it runs at once.
        if (XamarinExtension.IsDROID || XamarinExtension.IsUWP || XamarinExtension.IsiPad)
        {
            if (SourceImageBorder is UIElement element)
            {
                // Each tap gets a fresh transform, and both axis animations are retargeted to it
                // before it is attached to the border.
                var transform = new CompositeTransform();
                try
                {
                    Storyboard.SetTarget(shakeSBX, transform);
                    Storyboard.SetTarget(shakeSBY, transform);

                    element.RenderTransform = transform;
                }
                catch (Exception)
                {
                }

                // Removing before adding keeps a single Completed handler when the poster is
                // tapped again while the animation runs.
                shakeSB.Completed -= ShakeSB_Completed;
                shakeSB.Completed += ShakeSB_Completed;
                shakeSB.Begin();
            }
        }
        else
            SeeAllCommand?.Execute(null);
    }

    private void ShakeSB_Completed(object? sender, object e)
    {
        // Unsubscribes first so the command runs once per animation.
        this.shakeSB.Completed -= ShakeSB_Completed;
        SeeAllCommand?.Execute(null);
    }

    public void UpdatePlaylistSpotlight(PlaylistSpotlight item, PlaylistSpotlight[] parent)
    {
        // Explore mode follows whether the item's comma-separated Items string is empty, which
        // decides the non-event branch of SeeAllCommand.
        IsExplore = item.Items.IsEmptyItems();

        Spotlight = new IdValue { Id = item.Title, Value = item.Items };

        // Each parent entry becomes a title/items pair; a null parent throws here, after Spotlight
        // is already set.
        AllGenres = parent.Select(c => new IdValue { Id = c.Title, Value = c.Items }).ToArray();
        AllSpotlights = parent;
        ItemSpotlight = item;
    }

    public PlaylistSpotlight[] AllSpotlights { get; set; }

    public PlaylistSpotlight ItemSpotlight { get; set; }
    public event PropertyChangedEventHandler PropertyChanged;
    public event EventHandler<TypedEventArgs<object>> ViewClicked;
}
