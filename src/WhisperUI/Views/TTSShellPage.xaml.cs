/*
 * Connects a shell view model to this page's XAML by giving it callbacks to reach the XamlRoot and
 * to add elements to the root grid, and turns selections in the navigation view into frame
 * navigation. Once the page has loaded, it waits half a second, loads the view model on the UI
 * thread and then opens the first menu item. An overlay element is kept lined up with the
 * navigation view's back button when the size changes or when CanGoBack is raised as true. When
 * the Uno 5 flag is set, a theme view model sets the page background through a callback.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;
using dalnefen.Toolkit14;
using CommunityToolkit.WinUI.UI.Controls;
using H.NotifyIcon;
using H.NotifyIcon.Core;
using Microsoft.Psi;
using Microsoft.UI.Composition.Interactions;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Navigation;
using Newtonsoft.Json;
using Whisper.net;
using Whisper.net.Ggml;
using WhisperUI;
using WinUIEx;
using Windows.Graphics.Display;
using static WhisperUI.TTSShellPageViewModel;
using Debug = System.Diagnostics.Debug;

namespace WhisperUI
{
    public sealed partial class TTSShellPage
    {
        public TTSShellPageViewModel VM = IOC.Container.GetInstance<TTSShellPageViewModel>();
        public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

        public TTSShellPage()
        {
            InitializeComponent();

            if (AppGlobalSettings.IsSkiaMacOSApp && AppGlobalSettings.IsFasterSpeechStudioApp)
            {
                HeroOverlayImage.Visibility = Visibility.Visible;
            }

            VM.GetXamlRootCallback = () =>
            {
                return XamlRoot;
            };

            // Replaces the message action with one that does nothing.
            dalnefen.Toolkit14.UIMessageCenter.Action = (c) =>
            {
            };

            Loaded += Page_Loaded;


            // Elements the view model creates are appended to the root grid's children.
            VM.AddNewCallback = (t) =>
            {
                root.Children.Add(t);
            };
            VM.AddNewGrid = root;

            logvb.Visibility = Visibility.Visible;
            navUI2.Visibility = Visibility.Visible;

            navUI2.SelectionChanged += async (a, b) =>
            {
                await NavigateToMenuItem(b);
            };

            // Realigns the overlay only when a CanGoBack notification arrives while CanGoBack is
            // true.
            VM.PropertyChanged += (a, b) =>
            {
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
                ThemeColorVM.GetXamlRootCallback = () =>
                {
                    return XamlRoot;
                };

                ThemeColorVM.DarkThemeColor = (41, 43, 48);
                ThemeColorVM.LightThemeColor = (219, 219, 219);

                ThemeColorVM.BrushCallback = (ScopBrush) =>
                {
                    Background = ScopBrush;
                };

                ThemeColorVM.ReloadThemeColor();
            }

            SizeChanged += ShellPage_SizeChanged;
        }

        private void ShellPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ReAlignGoBackButtonScreenPosition();
        }

        void ReAlignGoBackButtonScreenPosition()
        {
            // If no Button is found in the navigation view, the overlay keeps its current
            // position.
            var backbtn = ViewManagementService.FindVisualChild<Button>(navUI2);
            if (backbtn != null)
            {
                var token = backbtn.TransformToVisual(this) as MatrixTransform;
                if (token != null)
                {
                    // The overlay sits 110 units left of the back button's X offset in page
                    // coordinates. For example, a button at X 150 gives a TranslateX of 40. The Y
                    // offset is copied unchanged.
                    gobackbtnrender.TranslateX = token.Matrix.OffsetX - 110;
                    gobackbtnrender.TranslateY = token.Matrix.OffsetY;
                }
            }
        }

        public Object MainGrid { get { return root; } }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // After this 500 ms wait, the load and the first navigation both run through
            // IOC.RunAtUI.
            await Task.Delay(500);
            IOC.RunAtUI(async () =>
            {
                await VM.LoadAsync();
                // MenuItems must not be empty, because First throws on an empty sequence.
                await NavigateToMenuItem(VM.MenuItems.First());
            });
        }

        private async Task NavigateToMenuItem(dalnefen.Toolkit14.MenuItem menu)
        {
            // A menu whose title is not a key in VM.Frames does nothing, and it does not raise
            // CanGoBack either.
            if (VM.Frames.ContainsKey(menu.Title))
            {
                if (menu.PageType != null)
                {
                    // Selecting the page that is already shown reloads its data when its content
                    // implements IReloadData. Otherwise the frame navigates again.
                    if (menu.PageType == VM.Frame.CurrentSourcePageType && VM.Frame.Content is IReloadData reload)
                    {
                        await reload.ReloadDataAsync();
                    }
                    else
                    {
                        VM.Frame.Navigate(menu.PageType, menu.Parameter);
                    }
                }
                // This notification reaches the constructor's handler, which realigns the overlay
                // whenever back navigation is possible.
                VM.RaisePropertyChanged(nameof(VM.CanGoBack));
            }
        }

        public UIElementCollection Root { get { return root.Children; } }
    }
}
