/*
 * Builds the app's shell page, which gets its view models from the container and gives the view
 * model a way to add elements to the root grid. Selecting a menu item either reloads the page
 * already shown or navigates the view model's frame. A go-back render transform is moved to follow
 * a button found inside the navigation control when the page resizes or back navigation becomes
 * possible. Under one setting it also supplies theme colors and a callback that paints the page
 * background.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Windows.UI.Popups;
using Windows.System;
using Microsoft.UI.Xaml.Media;
using WinUIEx;
using dalnefen.Toolkit14;
using CommunityToolkit.WinUI.Animations;

namespace WhisperUI;

public sealed partial class HeicShellPage : Page
{

    public HeicShellPageViewModel VM = IOC.Container.GetInstance<HeicShellPageViewModel>();
    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();




    public HeicShellPage()
    {

        InitializeComponent();


        if(AppGlobalSettings.IsMediaInfoProbeApp)
        {
            downloadConrol.Visibility = Visibility.Collapsed;
        }


        UIMessageCenter.Action = (c) =>
        {
        };

        this.Loaded += Page_Loaded;




        VM.AddNewCallback = (c) =>
        {
            root.Children.Add(c);
        };
        VM.AddNewGrid = root;






        logvb.Visibility = Visibility.Visible;

        navUI2.Visibility = Visibility.Visible;
        navUI2.SelectionChanged += async (a, b) =>
        {
            await NavigateToMenuItem(b);
        };
        VM.PropertyChanged += (a, b) =>
        {
            if (b.PropertyName == nameof(VM.CanGoBack))
            {
                // Only realigns when going back becomes possible, since that is when the overlaid
                // button must match the control's button.
                if (VM.CanGoBack)
                {
                    ReAlignGoBackButtonScreenPosition();
                }
            }
        };
        this.SizeChanged += ShellPage_SizeChanged;


        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () =>
            {
                return this.XamlRoot;
            };
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219,219,219);

            ThemeColorVM.BrushCallback = (b) =>
            {
                this.Background = b;
            };
            ThemeColorVM.ReloadThemeColor();
        }

    }

    private void ShellPage_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        ReAlignGoBackButtonScreenPosition();
    }

    private void ReAlignGoBackButtonScreenPosition()
    {


        var btn = ViewManagementService.FindVisualChild<Button>(navUI2);
        if (btn != null)
        {
            var posi = btn.TransformToVisual(this) as MatrixTransform;
            if (posi != null)
            {

                // Places the transform 110 units left of the found button, so a button at X 300
                // gives TranslateX 190.
                gobackbtnrender.TranslateX = posi.Matrix.OffsetX - 110;
                gobackbtnrender.TranslateY = posi.Matrix.OffsetY;
            }
        }
    }
    public object MainGrid => root;
    private async void Page_Loaded(object sender, RoutedEventArgs e)
    {
        // Defers the rest until after the Loaded handler has returned.
        await Task.Yield();
        ReAlignGoBackButtonScreenPosition();
        VM.StartCallback();
        await NavigateToMenuItem(VM.MenuItems.First());
    }




    async Task NavigateToMenuItem(MenuItem menu)
    {


        // A menu title with no frame entry is ignored, so nothing navigates.
        if (VM.Frames.ContainsKey(menu.Title))
        {
            if (menu.PageType != null)
            {
                // Picking the page already shown reloads it through IReloadData instead of
                // navigating to it again.
                if (menu.PageType == VM.Frame.CurrentSourcePageType && ((VM.Frame).Content) is IReloadData)
                {
                    await ((IReloadData)((VM.Frame).Content)).ReloadDataAsync();
                }
                else
                {

                    VM.Frame.Navigate(menu.PageType, menu.Parameter);
                }
            }
            // Raised on both branches so bindings and the realign handler see the current back
            // state.
            VM.RaisePropertyChanged(nameof(VM.CanGoBack));
        }



    }

    public UIElementCollection Root => root.Children;
}
