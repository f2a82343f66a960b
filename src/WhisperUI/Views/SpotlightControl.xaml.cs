/*
 * A WinUI control that shows one playlist spotlight out of a set and opens a playlist page for it
 * when its poster is tapped. UpdatePlaylistSpotlight stores the set and the current item through
 * Set, which raises PropertyChanged for bindings. A poster tap either plays a shake storyboard
 * whose completion runs SeeAllCommand, or runs the command at once, depending on platform flags.
 * The command turns every spotlight into a title/items pair and hands them to a
 * PlaylistPageViewModel for navigation.
 */
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using dalnefen.Toolkit14;
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media.Animation;
using MoviesFinder;
using System;
using System.ComponentModel;
using System.Linq;
using Windows.UI.ViewManagement;

namespace WhisperUI
{
    public sealed partial class SpotlightControl : UserControl, INotifyPropertyChanged, ISupportSkeletonMode, IPlaylistSpotlightUpdater
    {
        private bool isBusy;
        private PlaylistSpotlight _backitem;
        private PlaylistSpotlight[] _allSpotlights;
        private bool _showSeeAll;

        public bool IsBusy { get => isBusy; private set => Set(nameof(IsBusy), ref isBusy, value); }
        /// <summary>
        /// Raises PropertyChanged only when the value changes; both null is no change, and arrays
        /// compare by reference, so setting IsBusy true twice raises once.
        /// </summary>
        private void Set<T>(string propertyName, ref T field, T value)
        {
            if ((field == null && value != null) || (field != null && !field.Equals(value)))
            {
                field = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public PlaylistSpotlight Spotlight { get => _backitem; set => Set(nameof(Spotlight), ref _backitem, value); }

        public PlaylistSpotlight[] AllSpotlights { get => _allSpotlights; set => Set(nameof(AllSpotlights), ref _allSpotlights, value); }

        public bool ShowSeeAll { get => _showSeeAll; set => Set(nameof(ShowSeeAll), ref _showSeeAll, value); }

        MoviesFinder.IIMDbItem[] myVar;
        /// <summary>
        /// Rebuilt on every get from the comma-separated Spotlight.Items, so "a,b" gives a fresh
        /// array of two items with ids "a" and "b"; null when Spotlight or its Items is null.
        /// </summary>
        public MoviesFinder.IIMDbItem[] Items { get => Spotlight?.Items?.Split(',').Select(c=>new MoviesFinder.IMDbItem { IMDbId=c}).ToArray(); set => myVar = value; }

        public string Source { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private ICustomEvent CustomEvent = IOC.Container.GetInstance<ICustomEvent>();
        bool _IsSkeletonMode;
        public event EventHandler<TypedEventArgs<object>> ViewClicked;

        public bool IsSkeletonMode
        {
            get => _IsSkeletonMode; set => Set(nameof(IsSkeletonMode), ref _IsSkeletonMode, value);
        }

        public int CircleSize { get; set; }

        private SimpleCommand SeeAllCommand;

        public SpotlightControl()
        {
            // Default circle size, raised to 80 only when XamarinExtension.IsDROIDTV is set.
            CircleSize = 60;
            if (XamarinExtension.IsDROIDTV)
            {
                CircleSize = 80;
            }
            SeeAllCommand = new SimpleCommand(_ =>
            {
                try
                {
                    // RateLimitor.CanEnter is keyed on the class name with a one-second span, so
                    // rapid taps do not stack several page navigations.
                    if (RateLimitor.CanEnter(nameof(SpotlightControl), TimeSpan.FromSeconds(1)))
                    {
                        // A null AllSpotlights throws here; the catch below only logs it, and no
                        // navigation happens.
                        var seegroup = AllSpotlights.Select(c => new IdValue { Id = c.Title, Value = c.Items }).ToArray();

                        var iii = new IdValue { Id = Spotlight.Title, Value = Spotlight.Items };
                        var bind = new Tuple<IdValue[], IdValue>(seegroup, iii);

                        var pageviewmodel = IOC.Container.GetInstance<PlaylistPageViewModel>();
                        pageviewmodel.PlaylistType = "SourceGroup";
                        // The tapped spotlight becomes the open playlist, and every spotlight in
                        // the set becomes a selectable playlist.
                        pageviewmodel.CurrentPlaylist = new IDGroup { Key = bind.Item2.Id, Value = bind.Item2.Value };
                        pageviewmodel.Playlists = seegroup.Select(c => new IDGroup { Key = c.Id, Value = c.Value }).ToArray();
                        XamarinExtension.GotoPage(this, pageviewmodel);
                    }
                }
                catch (Exception ex)
                {
                    XamarinExtension.WriteMessage(ex.Message);
                    XamarinExtension.WriteMessage(ex.StackTrace);
                }

            });
            
            this.InitializeComponent();
        }

        private void PosterImage_Tapped(object sender, Microsoft.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            if (XamarinExtension.IsDROID ||XamarinExtension.IsUWP || XamarinExtension.IsiPad)
            {

                if (SourceImageBorder is UIElement uiElement)
                {
                    // A fresh CompositeTransform on each tap; both the X and Y shake animations
                    // target it before it is put on the border.
                    var trans = new Microsoft.UI.Xaml.Media.CompositeTransform();
                    try
                    {
                        Storyboard.SetTarget(shakeSBX, trans);
                        Storyboard.SetTarget(shakeSBY, trans);
                        uiElement.RenderTransform = trans;
                    }
                    catch (Exception ex)
                    {

                    }
                    // Removing the handler before adding it keeps a single subscription, so
                    // repeated taps run the command once per completion.
                    shakeSB.Completed -= ShakeSB_Completed;
                    shakeSB.Completed += ShakeSB_Completed;
                    shakeSB.Begin();
                }
            }
            else
            {
                SeeAllCommand?.Execute(null);
            }

            // Raised on both paths, with the spotlight array as sender; on the shake path this
            // runs before navigation.
            ViewClicked?.Invoke(AllSpotlights, new TypedEventArgs<object> {Value=Spotlight });
        }

        private void ShakeSB_Completed(object sender, object e)
        {
            // The handler removes itself so that a later Begin does not reuse a stale
            // subscription.
            shakeSB.Completed -= ShakeSB_Completed;
            SeeAllCommand?.Execute(null);
        }

        public void UpdatePlaylistSpotlight(PlaylistSpotlight item,PlaylistSpotlight[] parent)
        {
            // Stores the set first and then the current item; each raises PropertyChanged only if
            // it changed.
            AllSpotlights = parent;
            Spotlight = item;
        }
    }
}
