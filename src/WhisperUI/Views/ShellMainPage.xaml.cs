/*
 * Hosts the app shell: it wires the view model to this page's root grid and XamlRoot, and routes
 * menu selections into the view model's frame. On load it waits briefly, has the view model load
 * its data, then opens the first menu item. Each navigation raises CanGoBack, and the page's
 * handler for that change, along with resizes, keeps the go-back button lined up with the menu's
 * first button.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.UI.Input;
using Windows.Foundation;
using WhisperUI;


namespace WhisperUI
{
    public sealed partial class ShellMainPage : Page
    {
        public WhisperUI.Apps.WhisperUI.ShellMainPageViewModel VM = IOC.Container.GetInstance<WhisperUI.Apps.WhisperUI.ShellMainPageViewModel>();

        public ShellMainPage()
        {
            this.InitializeComponent();
            dalnefen.Toolkit14.UIMessageCenter.Action = (c) =>
            {

            };
            Loaded += Page_Loaded;
            VM.GetXamlRootCallback = () => { return this.XamlRoot; };
            // Lets the view model add elements to the root grid without a reference to this page.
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
                if (b.PropertyName == "CanGoBack" && VM.CanGoBack == true)
                {
                    ReAlignGoBackButtonScreenPosition();
                }
            };
            SizeChanged += ShellPage_SizeChanged;
        }
        private void ShellPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ReAlignGoBackButtonScreenPosition();
        }
        /// <summary>
        /// Converts the first Button in navUI2's visual tree to page coordinates and moves the
        /// go-back button to match, 110 units to its left. For example, a button at X=300 gives
        /// TranslateX=190. Nothing moves if no button is found or the transform isn't a
        /// MatrixTransform.
        /// </summary>
        private void ReAlignGoBackButtonScreenPosition()
        {
            var firstButton = ViewManagementService.FindVisualChild<Button>(navUI2);
            if (firstButton != null)
            {
                var tran = firstButton.TransformToVisual(this) as MatrixTransform;
                if (tran != null)
                {
                    gobackbtnrender.TranslateX = tran.Matrix.OffsetX - 110;
                    gobackbtnrender.TranslateY = tran.Matrix.OffsetY;
                }
            }
        }
        public object MainGrid { get { return root; } }
        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            await Task.Delay(500);

            // The view model must finish loading before First() runs, because First() throws if
            // MenuItems is empty.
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


        /// <summary>
        /// Titles without an entry in VM.Frames are ignored. Choosing the page already shown
        /// reloads it in place if it implements IReloadData; otherwise the frame navigates.
        /// </summary>
        async Task NavigateToMenuItem(dalnefen.Toolkit14.MenuItem menu)
        {
            if (VM.Frames.ContainsKey(menu.Title) == true)
            {
                if (menu.PageType != null)
                {
                    if (menu.PageType == VM.Frame.CurrentSourcePageType && VM.Frame.Content is dalnefen.Toolkit14.IReloadData reloadData)
                    {
                        await reloadData.ReloadDataAsync();
                    }
                    else
                    {
                        VM.Frame.Navigate(menu.PageType, menu.Parameter);
                    }
                }
                // Raising CanGoBack triggers the constructor's handler, which realigns the go-back
                // button when it is true.
                VM.RaisePropertyChanged(nameof(VM.CanGoBack));
            }
        }
        public UIElementCollection Root { get { return root.Children; } }
    }
}
