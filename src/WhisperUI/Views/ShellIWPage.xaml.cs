using System;


using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Media;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using WhisperUI.Apps.WhisperUI;
using RoutedEventArgs = Microsoft.UI.Xaml.RoutedEventArgs;
using ParallaxGalleryControl;

namespace WhisperUI
{
    public sealed partial class ShellIWPage : Page
    {
        public object MainGrid { get => root; }
        string _navtoTT;
        public WhisperUI.Apps.WhisperUI.ShellIWPageViewModel VM = IOC.Container.GetInstance<ShellIWPageViewModel>();
        public ShellIWPage()
        {
            this.InitializeComponent();
            
            UIMessageCenter.Action = (c) => { };
            this.Loaded += Page_Loaded; ;

            // The lambda reads XamlRoot each time the view model calls it, so it gets the page's
            // current value rather than the one at construction, when the page is not yet in a
            // visual tree.
            VM.GetXamlRootCallback = new Func<XamlRoot>(() => this.XamlRoot);
            VM.AddNewCallback = (c) => this.root.Children.Add(c);
            VM.AddNewGrid = root;
            logvb.Visibility = Visibility.Visible;
            navUI2.Visibility = Visibility.Visible;
            // The control's selection event hands its args straight to NavigateToMenuItem as the
            // chosen MenuItem.
            navUI2.SelectionChanged += async (a, b) => await NavigateToMenuItem(b);
            // Only a change to a true CanGoBack moves the go-back overlay; a change to false
            // leaves it where it was.
            VM.PropertyChanged += (a, b) =>
            {
                if (b.PropertyName == "CanGoBack" && VM.CanGoBack)
                {
                    ReAlignGoBackButtonScreenPosition();
                }
            };
            this.SizeChanged += ShellPage_SizeChanged;
        }

        /// <summary>
        /// trx returns once it has passed its work to IOC.RunAtUI, without awaiting that work, so
        /// the visual state can be set before loading finishes.
        /// </summary>
        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            await trx();
            VisualStateManager.GoToState(this, "NormalMinWidth", true);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
        }

        public UIElementCollection Root { get => root.Children; }
        private void ShellPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ReAlignGoBackButtonScreenPosition();
        }

        /// <summary>
        /// Places gobackbtnrender over the first Button found in navUI2, 110 units to its left: a
        /// button at offset (300, 12) gives TranslateX 190 and TranslateY 12. If no button is found
        /// or the transform is not a MatrixTransform, nothing moves.
        /// </summary>
        private void ReAlignGoBackButtonScreenPosition()
        {
            var btn = ViewManagementService.FindVisualChild<Button>(navUI2);
            if (btn != null)
            {
                var pos = btn.TransformToVisual(this) as MatrixTransform;
                if (pos != null)
                {
                    gobackbtnrender.TranslateX = pos.Matrix.OffsetX - 110;
                    gobackbtnrender.TranslateY = pos.Matrix.OffsetY;
                }
            }
        }

        /// <summary>
        /// Titles missing from VM.Frames are ignored. Selecting the page type already shown reloads
        /// its content instead of navigating again, when that content implements IReloadData.
        /// </summary>
        private async Task NavigateToMenuItem(MenuItem menu)
        {
            if (VM.Frames.ContainsKey(menu.Title))
            {
                if (menu.PageType != null)
                {
                    if (menu.PageType == VM.Frame.CurrentSourcePageType && VM.Frame.Content is IReloadData reload)
                    {
                        await reload.ReloadDataAsync();
                    }
                    else
                    {
                        VM.Frame.Navigate(menu.PageType, menu.Parameter);
                    }
                }
                VM.RaisePropertyChanged(nameof(VM.CanGoBack));
            }
        }

        /// <summary>
        /// After a 500 ms pause, loads the view model and then opens the first menu item.
        /// </summary>
        async Task trx()
        {
            await Task.Delay(500);
            IOC.RunAtUI(async () =>
            {
                await VM.LoadAsync();
                await NavigateToMenuItem(VM.MenuItems.First());
            });
        }
    }
}
