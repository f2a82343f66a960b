/*
 * Builds the app's main shell page, which hosts a navigation menu and a frame whose page changes
 * with the menu selection. The constructor wires callbacks so the shared view model can reach this
 * page's XamlRoot and root grid. Selecting a menu item navigates the view model's frame or reloads
 * its current page. A separate go-back button is moved to follow the menu's back button whenever
 * the size changes or CanGoBack turns true. After loading, the page waits briefly, loads the view
 * model on the UI thread and opens the first menu item.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;
using WinUIEx;

namespace WhisperUI
{
    public sealed partial class ShellPage : Page
    {
        /// <summary>
        /// Both view models come from the container during field initialisation, so they exist
        /// before the constructor body wires their callbacks.
        /// </summary>
        public ShellPageViewModel VM = IOC.Container.GetInstance<ShellPageViewModel>();
        public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

        public ShellPage()
        {
            this.InitializeComponent();
            if (AppGlobalSettings.IsWhisperUIApp)
            {
                HeroOverlayImage.Visibility = Visibility.Visible;
            }
            // This check runs after the WhisperUI one, so the overlay ends up collapsed when both
            // flags are set.
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                HeroOverlayImage.Visibility = Visibility.Collapsed;
            }
            UIMessageCenter.Action = c =>
            {
            };
            Loaded += Page_Loaded;
            // The view model reads the XamlRoot through this callback at call time, since XamlRoot
            // may not be available until the page is in the visual tree.
            VM.GetXamlRootCallback = () => {
                return this.XamlRoot;
            };
            VM.AddNewCallback = (value) =>
            {
                root.Children.Add(value);
            };
            VM.AddNewGrid = root;
            this.logvb.Visibility = Visibility.Visible;
            navUI2.Visibility = Visibility.Visible;
            navUI2.SelectionChanged += async (a, b) =>
            {
                await NavigateToMenuItem(b);
            };
            // The button is only re-aligned when CanGoBack is true; when it turns false the last
            // position is kept.
            VM.PropertyChanged += (a, b) => {
                if (b.PropertyName == nameof(VM.CanGoBack))
                {
                    if (VM.CanGoBack)
                    {
                        ReAlignGoBackButtonScreenPosition();
                    }
                }
            };
            if (AppGlobalSettings.IsUno5App)
            {
                ThemeColorVM.GetXamlRootCallback = () => {
                    return this.XamlRoot;
                };
                ThemeColorVM.DarkThemeColor = (41, 43, 48);
                ThemeColorVM.LightThemeColor = (219, 219, 219);
                ThemeColorVM.BrushCallback = c => {
                    Background = c;
                };
                ThemeColorVM.ReloadThemeColor();
            }
            SizeChanged += ShellPage_SizeChanged;
        }

        private void ShellPage_SizeChanged(object sender, SizeChangedEventArgs e)
        { 
            ReAlignGoBackButtonScreenPosition();
        }

        private void ReAlignGoBackButtonScreenPosition()
        {
            var backButton = ViewManagementService.FindVisualChild<Button>(navUI2);
            if (backButton != null)
            {
                // If the transform is not a MatrixTransform, the cast gives null and the button
                // keeps its previous offset.
                var menuRect = backButton.TransformToVisual(this) as MatrixTransform;
                if (menuRect != null)
                {
                    // Places the go-back button 110 units left of the back button's offset within
                    // this page.
                    gobackbtnrender.TranslateX = menuRect.Matrix.OffsetX - 110;
                    gobackbtnrender.TranslateY = menuRect.Matrix.OffsetY;
                }
            }
        }

        public object MainGrid => root;

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            await LoadAfterDelayAsync();
        }

        private async Task NavigateToMenuItem(MenuItem menu)
        {
            // Titles missing from VM.Frames are ignored, and nothing is raised for them.
            if (VM.Frames.ContainsKey(menu.Title))
            { 
                if (menu.PageType != null)
                {
                    // Re-selecting the page already shown reloads it in place when it supports
                    // IReloadData, and otherwise navigates to it again.
                    if (menu.PageType == VM.Frame.CurrentSourcePageType)
                    {
                        if (VM.Frame.Content is IReloadData item)
                        {
                            await item.ReloadDataAsync();
                        }
                        else
                        {
                            VM.Frame.Navigate(menu.PageType, menu.Parameter);
                        }
                    }
                    else
                    {
                        VM.Frame.Navigate(menu.PageType, menu.Parameter);
                    }
                }
                // This is raised even when PageType is null, so bindings on CanGoBack refresh
                // after every handled selection.
                VM.RaisePropertyChanged(nameof(VM.CanGoBack));
            }
        }

        public UIElementCollection Root => root.Children;

        private async Task LoadAfterDelayAsync()
        {
            // The 500 ms delay runs before the view model loads, so the first navigation happens
            // after Loaded has returned.
            await Task.Delay(500);
            IOC.RunAtUI(async () =>
            {
                await VM.LoadAsync();
                await NavigateToMenuItem(VM.MenuItems.First());
            });
        }
    }
}
