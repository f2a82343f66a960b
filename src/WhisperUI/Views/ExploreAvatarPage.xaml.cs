/*
 * Shows a scrolling grid of icon images for picking an avatar. On each navigation it builds a
 * WrapHListControl of ProfileItem entries whose posters point at numbered icon files on the CDN,
 * then adds that list to the container. Scrolling fades in the header and top border, and it asks
 * for more items once the view is near the bottom. The back command plays a fade-out storyboard
 * and only navigates back once that storyboard completes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using dalnefen.ScorpioPlayer.Core;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using MoviesFinder;

namespace WhisperUI
{
    public sealed partial class ExploreAvatarPage : Page, INotifyPropertyChanged, NativeNavigable, IDismissable
    {
        /// <summary>
        /// Static, so it is shared by all instances. It keeps the last ProfileItem received as a
        /// navigation parameter and is left unchanged when the parameter is of another type.
        /// </summary>
        public static ProfileItem _ProfileItem;

        private SimpleCommand ShowCommand;
        private SimpleCommand GoBackCommand;
        /// <summary>
        /// Guards against starting a second fade-out while one is still running, which would
        /// navigate back twice.
        /// </summary>
        private bool goingBack;
        private bool isBusy;
        private string _currentTitle;
        private string _pageTitle;

        public Action HideSelf { get; set; }

        public ExploreAvatarPage()
        {
            GoBackCommand = new SimpleCommand(where =>
            {
                try
                {
                    if (Frame.CanGoBack && !goingBack)
                    {
                        goingBack = true;
                        // The handler is declared as null first so the lambda can refer to itself
                        // and unsubscribe. Without that, each back press would add another
                        // Completed handler to the same storyboard.
                        EventHandler<object> onCompleted = null;
                        onCompleted = (a, b) =>
                        {
                            fadeoutsb.Completed -= onCompleted;
                            goingBack = false;
                            Frame.GoBack(new EntranceNavigationTransitionInfo());
                        };
                        fadeoutsb.Completed += onCompleted;
                        fadeoutsb.Begin();
                    }
                }
                catch (Exception ex)
                {
                    XamarinExtension.WriteMessage(ex.Message, default(MessageTarget), LogLevel.Error, "", null, null, null);
                    XamarinExtension.WriteMessage(ex.StackTrace, default(MessageTarget), LogLevel.Error, "", null, null, null);
                }
            });
            ShowCommand = new SimpleCommand(where => { });
            InitializeComponent();
            Loaded += HomePage_Loaded;
            scroller.ViewChanged += Scroller_ViewChanged;
        }

        private void ShowButtonGrid_Tapped(object sender, TappedRoutedEventArgs e)
        {
            ShowCommand.Execute(null);
        }

        private void Scroller_ViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            // Content that cannot scroll leaves both opacities as they are.
            if (scrollViewer != null && scrollViewer.ScrollableHeight > 0d)
            {
                // Opacity stays 0 up to an offset of 100 and reaches 1 at 200. For example, an
                // offset of 150 gives 150 / 100 - 1 = 0.5.
                double borderOpacity = scrollViewer.VerticalOffset / 100d - 1d;
                if (borderOpacity > 1d)
                {
                    borderOpacity = 1d;
                }
                else if (borderOpacity < 0d)
                {
                    borderOpacity = 0d;
                }
                filterTopBorder.Opacity = borderOpacity;

                // The header fades in over a shorter range, staying transparent until 50 and fully
                // opaque at 100.
                double headerOpacity = scrollViewer.VerticalOffset / 50d - 1d;
                if (headerOpacity > 1d)
                {
                    headerOpacity = 1d;
                }
                else if (headerOpacity < 0d)
                {
                    headerOpacity = 0d;
                }
                header.Opacity = headerOpacity;

                // With a ScrollableHeight of 1000, this fires for every view change past 700, so
                // LoadMore can be called many times in a row.
                if (scrollViewer.VerticalOffset > scrollViewer.ScrollableHeight * 0.7)
                {
                    container.Items.OfType<IHasMoreItems>().FirstOrDefault()?.LoadMore();
                }
            }
        }

        private void HomePage_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first keeps the Tapped handlers from being attached again if Loaded
            // fires more than once.
            Loaded -= HomePage_Loaded;
            showButtonGrid.Tapped += ShowButtonGrid_Tapped;
            showButtonGrid2.Tapped += ShowButtonGrid_Tapped;
            header.Background = Application.Current.Resources["SystemControlChromeMediumAcrylicElementMediumBrush"] as Brush;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get { return isBusy; }
            private set { Set("IsBusy", ref isBusy, value); }
        }

        public string CurrentTitle
        {
            get { return _currentTitle; }
            private set { Set("CurrentTitle", ref _currentTitle, value); }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            private set { Set("PageTitle", ref _pageTitle, value); }
        }

        private void Set<T>(string propertyName, ref T field, T value)
        {
            // Raises PropertyChanged only when the value actually changes. Going from null to null
            // raises nothing, and a non-null field is compared with Equals.
            if (field == null && value != null || field != null && !field.Equals(value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            RaiseOnNavigatedTo(e.Parameter);
            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// Each call adds another list to the container, so repeated navigations stack grids. Any
        /// exception ends the build without adding the list, and IsBusy is still reset in finally.
        /// </summary>
        public void RaiseOnNavigatedTo(object e)
        {
            IsBusy = true;
            try
            {
                if (e is ProfileItem profileItem)
                {
                    _ProfileItem = profileItem;
                }

                // The gap used between items is 16, or 24 on iPad.
                int spacing = 16;
                if (XamarinExtension.IsiPad)
                {
                    spacing = 24;
                }

                var list = new WrapHListControl(3, spacing, spacing, null, null);
                // The count setting is read and converted on every pass of the loop, falling back
                // to "69". Item i gets the poster .../dl/img/icons/i.png and the ID -1.
                for (int i = 0; i < Convert.ToInt32(dalnefen.Toolkit.UrlService.Get("SMF_Icons_Count", "69")); i++)
                {
                    list.Items.Add(new ProfileItem
                    {
                        ID = -1,
                        Poster = $"{ConstantValues.DefaultCDN}/dl/img/icons/{i}.png"
                    });
                }
                // The scroll handler later calls LoadMore on the first IHasMoreItems found in the
                // container's items.
                list.InitLoadMore();
                container.Items.Add(list);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
