/*
 * Hosts the root page and publishes the most recently constructed instance through the static
 * Instance field, so other code can reach its grid children through TheParent. Navigation content
 * is passed on to RaiseOnNavigatedTo, which reacts only to a string payload.
 */
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace WhisperUI
{
    public sealed partial class RootPage : Page
    {
        public static RootPage Instance;
        /// <summary>
        /// Returns the grid's live Children collection, so elements added through it appear in the
        /// visible tree.
        /// </summary>
        public UIElementCollection TheParent { get => rootPageGrid.Children; }

        public RootPage()
        {
            // Instance is set before InitializeComponent runs, and any later construction replaces
            // it.
            Instance = this;

            this.InitializeComponent();
            Loaded += MainPage_Loaded;
        }

        public Action HideSelf { get; set; }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
          
        }



        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            RaiseOnNavigatedTo(e.Content);
        }

        public void RaiseOnNavigatedTo(object e)
        {
            if (e is string name)
            {
                if (name == "LOADSUBS")
                {
                }
            }
        }
    }

}
