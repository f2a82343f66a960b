/*
 * Hosts the shell: it resolves the shell and theme view models from the IOC container, wires their
 * callbacks to this page's root grid and XamlRoot, and loads the menu once the page has loaded.
 * Selection changes and back requests act on the view model's current Frame, and
 * NavView.IsBackEnabled follows the view model's CanGoBack notifications.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace WhisperUI;
public sealed partial class ShellPSPage : Page
{
    public ShellPageViewModel VM = IOC.Container.GetInstance<ShellPageViewModel>();
    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

    public ShellPSPage()
    {
        this.InitializeComponent();

        UIMessageCenter.Action = new Action<string>(
             (message) =>
             {

             });

        this.Loaded += Page_Loaded;

        // Assigned here so it exists before Page_Loaded starts LoadAsync, which calls it.
        VM.GetXamlRootCallback = () => 
        {
            return this.XamlRoot;
        };

        VM.AddNewCallback = (element) =>
        {
            this.root.Children.Add(element);
        };

        VM.AddNewGrid = this.root;

        // Only Uno5 builds apply theme colours, given as three-number tuples for dark and light
        // themes and painted onto this page's Background through BrushCallback.
        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () =>
            {
                return this.XamlRoot;
            };

            ThemeColorVM.DarkThemeColor = (41,43,48);
            ThemeColorVM.LightThemeColor = (219,219,219);

            ThemeColorVM.BrushCallback = (brush) =>
            {
            
                this.Background = brush;
            };
            ThemeColorVM.ReloadThemeColor();
        }

        NavView.BackRequested += NavView_BackRequested;

        VM.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == "CanGoBack")
            {
                NavView.IsBackEnabled = VM.CanGoBack;
            }
        };
    }

    /// <summary>
    /// Steps back on VM.Frame directly rather than through the view model's BackRequested.
    /// </summary>
    private void NavView_BackRequested(NavigationView sender, NavigationViewBackRequestedEventArgs args)
    {
        if (VM.Frame.CanGoBack)
        {
            VM.Frame.GoBack();
        }
    }

    public object MainGrid
    {
        get
        {
            return this.root;
        }
    }

    /// <summary>
    /// Each Tag maps to a fixed position in MenuItems, whose order LoadAsync sets from the app
    /// flags; First throws if the list is shorter than that position. The status bar is shown for
    /// every tag except Models.
    /// </summary>
    private async void NavView_SelectionChanged(NavigationView sender, NavigationViewSelectionChangedEventArgs args)
    {
        if (args.SelectedItem is NavigationViewItem item)
        {

            switch (item.Tag.ToString())
            {
                case "PickFile":
                    statusBar.Visibility = Microsoft.UI.Xaml.Visibility.Visible;
                    await NavigateToMenuItem(VM.MenuItems.Skip(0).First());
                    break;
                case "Dictation":
                    statusBar.Visibility = Microsoft.UI.Xaml.Visibility.Visible;
                    await NavigateToMenuItem(VM.MenuItems.Skip(1).First());
                    break;
                case "Editor":
                    statusBar.Visibility = Microsoft.UI.Xaml.Visibility.Visible;
                    await NavigateToMenuItem(VM.MenuItems.Skip(2).First());
                    break;
                case "Models":
                    statusBar.Visibility = Microsoft.UI.Xaml.Visibility.Collapsed;
                    await NavigateToMenuItem(VM.MenuItems.Skip(3).First());
                    break;
            }
        }
    }

    /// <summary>
    /// Waits 500 ms, then inside IOC.RunAtUI loads the menu and opens its first entry.
    /// </summary>
    private async void Page_Loaded(object sender, RoutedEventArgs e)
    {
        await Task.Delay(500);
        IOC.RunAtUI(async () =>
        {
            await VM.LoadAsync();
            await NavigateToMenuItem(VM.MenuItems.First());
        });
    }

    /// <summary>
    /// Acts only when the entry's Title is a key in Frames, and always drives VM.Frame. If the
    /// current page already has the entry's type, it reloads through IReloadData instead of
    /// navigating; in a PDF build, going from Organize to Convert, both PDFHomePage, reloads
    /// without passing Converters.
    /// </summary>
    private async Task NavigateToMenuItem(MenuItem menu)
    {
        if (VM.Frames.ContainsKey(menu.Title)) 
        {
            if (menu.PageType != null)
            {
                if (menu.PageType == VM.Frame.CurrentSourcePageType)
                {
                    if (VM.Frame.Content is IReloadData reload)
                    {
                        await reload.ReloadDataAsync();
                    }
                }
                else
                {
                    VM.Frame.Navigate(menu.PageType, menu.Parameter);
                }
            }
            // Raised even after a reload, so the back button stays in step.
            VM.RaisePropertyChanged("CanGoBack");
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
