/*
 * Shows a settings navigation controller, created once from the user page group when the page
 * first loads, and lets callers refresh it through the reload interface. ReloadDataAsync does
 * nothing until Loaded has created the controller. After that, it fetches a fresh group, pushes it
 * into the controller and then asks the controller to reload.
 */
#nullable disable

using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using ParallaxGalleryControl;
using System;
using System.Threading.Tasks;

namespace WhisperUI
{
    public sealed partial class SettingsPage : Page, dalnefen.Toolkit14.IReloadData
    {
        private SettingsUINavigationController nv;
        private dalnefen.Toolkit14.IUserNotificationCenter _notificationCenter = IOC.Container.GetInstance<dalnefen.Toolkit14.IUserNotificationCenter>();
        public SettingsPage()
        {
            this.InitializeComponent();
            Loaded += SettingsPage_Loaded;
        }

        public async Task EditModeAsync()
        {

        }

        public async Task ReloadDataAsync()
        {
            if (nv != null)
            {
                var group = await ApplicationShared.GetUserPageGroupAsync();
                nv.UpdateGroupData(group);
                await nv.ReloadDataAsync();
            }
        }

        private async void SettingsPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The guard stops a later Loaded event, raised when the page re-enters the tree, from
            // adding a second controller.
            if (nv != null) return;
            nv = new SettingsUINavigationController(await ApplicationShared.GetUserPageGroupAsync());
            root.Children.Add(nv);
        }

        public void UpdateGroupData(SetttingsGroup group)
        {
        }
    }
}
