/*
 * Hosts the shell page. The constructor sets the title text and its theme color, connects the view
 * model's callbacks to the page's root grid, and sends selection changes from the navigation view
 * into the view model's frame. After the page loads, it waits half a second, loads the view model
 * on the UI thread and opens the first menu item. When the view model reports it can go back, or
 * the page resizes, an overlay transform is moved to follow a button inside the navigation view.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using ParallaxGalleryControl;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;
using dalnefen.Toolkit14;
using WinUIEx;

namespace WhisperUI
{
    public sealed partial class GPTShellPage : Page
    {
        public GPTShellPageViewModel VM = IOC.Container.GetInstance<GPTShellPageViewModel>();
        private string _navtoTT;
        public GPTShellPage()
        {
            this.InitializeComponent();


            maintxt.Text = ApplicationShared.UpdateAppName();
            // The black foreground is used only when adaptive theme is off and light theme is on;
            // otherwise the XAML default stays.
            if (!AppGlobalSettings.AdaptiveTheme && AppGlobalSettings.UseLightTheme)
            {
                maintxt.Foreground = new Microsoft.UI.Xaml.Media.SolidColorBrush(
                    Microsoft.UI.Colors.Black);
            }



            // Replaces the shared message action with one that does nothing, so content sent to it
            // is dropped.
            UIMessageCenter.Action = (content) =>
            {
            };
            this.Loaded += Page_Loaded;
            // Lets the view model insert elements straight into the root grid.
            this.VM.AddNewCallback = (x) =>
            {
                this.root.Children.Add(x);
            };
            this.VM.AddNewGrid = root;


            this.logvb.Visibility = Visibility.Visible;
            this.navUI2.Visibility = Visibility.Visible;

            this.navUI2.SelectionChanged += async (a, b) =>
            {
                await NavigateToMenuItem(b);
            };

            this.VM.PropertyChanged += (a, b) =>
            {
                // Repositions only when CanGoBack becomes true; turning false leaves the overlay
                // where it is.
                if (b.PropertyName == nameof(VM.CanGoBack))
                {
                    if (VM.CanGoBack)
                    {
                        this.ReAlignGoBackButtonScreenPosition();
                    }
                }
            };


            SizeChanged += ShellPage_SizeChanged;
        }

        private void ShellPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.ReAlignGoBackButtonScreenPosition();
        }

        private void ReAlignGoBackButtonScreenPosition()
        {
            var btn = ViewManagementService.FindVisualChild<Button>(this.navUI2);

            if (btn != null)
            {
                var x = btn.TransformToVisual(this);

                // Only a MatrixTransform exposes offsets; any other transform leaves the overlay
                // unmoved.
                var offset = x as Microsoft.UI.Xaml.Media.MatrixTransform;

                if (offset != null)
                {
                    // The overlay sits 110 pixels left of the button, so a button at X=300 puts it
                    // at X=190.
                    this.gobackbtnrender.TranslateX = offset.Matrix.OffsetX - 110;
                    this.gobackbtnrender.TranslateY = offset.Matrix.OffsetY;
                }
            }
        }

        public object MainGrid
        {
            get
            {
                return this.root;
            }
        }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            await Task.Delay(500);
            IOC.RunAtUI(async () =>
            {
                await VM.LoadAsync();
                await NavigateToMenuItem(VM.MenuItems.First());
            });
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);




        }

        private async Task NavigateToMenuItem(MenuItem menu)
        {
            // Titles that are not keys in Frames are ignored, and CanGoBack is not re-raised for
            // them.
            if (this.VM.Frames.ContainsKey(menu.Title))
            {
                if (menu.PageType != null)
                {
                    // If the page is already shown, it reloads through IReloadData when available,
                    // and otherwise navigates again.
                    if (menu.PageType == this.VM.Frame.CurrentSourcePageType)
                    {
                        var page = this.VM.Frame.Content as IReloadData;

                        if (page is not null)
                        {
                            await page.ReloadDataAsync();
                        }
                        else
                        {
                            this.VM.Frame.Navigate(menu.PageType, menu.Parameter);
                        }
                    }
                    else
                    {
                        this.VM.Frame.Navigate(menu.PageType, menu.Parameter);
                    }

                }
                // Raised even when PageType is null, so the back-button overlay is realigned.
                this.VM.RaisePropertyChanged(nameof(VM.CanGoBack));
            }
        }

        public UIElementCollection Root
        {
            get
            {
                return this.root.Children;
            }
        }
    }
}
