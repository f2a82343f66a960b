/*
 * Hosts a navigation menu and routes its selections into the view model's Frame. On load it runs
 * the view model's LoadAsync on the UI thread and then opens the first menu item. A
 * "PageNavigation" native handler lets other code navigate by a type name. A back button is kept
 * aligned with the first button in the menu whenever the page resizes or CanGoBack is raised as
 * true.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.ViewManagement;
using WinRT.Interop;
using Panel = Microsoft.UI.Xaml.Controls.Panel;

namespace WhisperUI;

public sealed partial class DLShellPage : Page
{
    public DLShellPageViewModel VM = IOC.Container.GetInstance<DLShellPageViewModel>();
    public DLShellPage()
    {
        this.InitializeComponent();
        // When the flag is set, the bottom bar is taken out of the root grid's children, so it is
        // never laid out.
        if (AppGlobalSettings.IsYouTubeNextApp)
        {
            root.Children.Remove(bottomBar);
        }
        UIMessageCenter.Action = (c) =>
         {
         };
        this.Loaded += Page_Loaded;
        // The view model adds controls by appending them to the root grid's children.
        VM.AddNewCallback = c => root.Children.Add(c);
        VM.AddNewGrid = this.root;

        this.logvb.Visibility = Visibility.Visible;
        this.navUI2.Visibility = Visibility.Visible;
        this.navUI2.SelectionChanged += async (a, b) =>
        {
        await NavigateToMenuItem(b);
        };
        VM.PropertyChanged += (a, b) =>
        {
            if (b.PropertyName == "CanGoBack" && VM.CanGoBack)
            {
                ReAlignGoBackButtonScreenPosition();
            }
        };

        // Reads a type name and a parameter from the selected item's first value. If the name is
        // empty or Type.GetType cannot resolve it, nothing happens, and the handler returns null
        // in every case.
        ConstantValues.NativeHandlers["PageNavigation"] = (c) =>
        {
            var vm = IOC.Container.GetInstance<DLShellPageViewModel>();
            _ = c.SelectedItem?.DefaultValue;
            var type = c.SelectedItem?.Values?.FirstOrDefault()?.Type;
            var pa = c.SelectedItem?.Values?.FirstOrDefault()?.DefaultValue;
            if (type.IsNotEmptyItems())
            {
                var t = Type.GetType(type);
                if (t != null)
                {
                    vm.Frame.Navigate(t, pa);
                }
            }
            return null;
        };
        this.SizeChanged += ShellPage_SizeChanged;
    }

    private void ShellPage_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        ReAlignGoBackButtonScreenPosition();
    }

    private void ReAlignGoBackButtonScreenPosition()
    {
        var firstbtn = ViewManagementService.FindVisualChild<Button>(navUI2);
        if (firstbtn != null)
        {
            if (firstbtn.TransformToVisual(this) is MatrixTransform means)
            {
                // For example, a menu button at (300, 40) relative to the page places the back
                // button at (190, 40), which is 110 units to its left.
                gobackbtnrender.TranslateX = means.Matrix.OffsetX - 110d;
                gobackbtnrender.TranslateY = means.Matrix.OffsetY;
            }
        }
    }

    public object MainGrid => root;
    private async void Page_Loaded(object sender, RoutedEventArgs e)
    {
        IOC.RunAtUI(async () =>
        {
            await VM.LoadAsync();
            // First() throws if LoadAsync left MenuItems empty.
            await NavigateToMenuItem(VM.MenuItems.First());
        });
    }

    public UIElementCollection Root => this.root.Children;

    private async Task NavigateToMenuItem(MenuItem menu)
    {
        // Only titles registered in Frames are handled. If the current page is already shown and
        // supports IReloadData, it is reloaded in place instead of being navigated to again. A
        // null PageType skips navigation but still raises CanGoBack.
        if (VM.Frames.ContainsKey(menu.Title))
        {
            if (menu.PageType != null)
            {
                if (menu.PageType == VM.Frame.CurrentSourcePageType)
                {
                    if (VM.Frame.Content is IReloadData data)
                    {
                        await data.ReloadDataAsync();
                    }
                    else
                        VM.Frame.Navigate(menu.PageType, menu.Parameter);
                }
                else
                    VM.Frame.Navigate(menu.PageType, menu.Parameter);
            }

            this.VM.RaisePropertyChanged("CanGoBack");
        }
    }
}
