/*
 * Settings page that hosts a settings navigation controller built from the user page group. The
 * controller is created once, on the first Loaded event, and added to the root panel. Later reload
 * requests and the change handlers fetch a fresh group and push it into that same controller
 * before asking it to reload.
 */
using System;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using dalnefen.Toolkit14;

namespace WhisperUI
{
    public sealed partial class DLSettingsPage : Page, IReloadData
    {
        private ParallaxGalleryControl.SettingsUINavigationController nv;
        private IUserNotificationCenter _notificationCenter = IOC.Container.GetInstance<IUserNotificationCenter>();

        public DLSettingsPage()
        {
            this.InitializeComponent();

            Loaded += SettingsPage_Loaded;
            // The logo is narrowed for the yt-dlp app variants.
            if (AppGlobalSettings.IsYtDlpApp || AppGlobalSettings.IsYtDlpMusicApp)
            {
                logoBox.Width = 120;
            }
        }

        private async void SettingsPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the page re-enters the visual tree, so this guard keeps a
            // second controller from being added.
            if (nv != null) return;
            nv = new ParallaxGalleryControl.SettingsUINavigationController(await ApplicationShared.GetUserPageGroupAsync());
            root.Children.Add(nv);
        }

        public async Task ReloadDataAsync()
        {
            // A reload before the page has loaded does nothing, because there is no controller to
            // refresh yet.
            if (nv != null)
            {
                var group = await ApplicationShared.GetUserPageGroupAsync();
                nv.UpdateGroupData(group);
                await nv.ReloadDataAsync();
            }
        }

        /// <summary>
        /// This page has no edit mode, so the call completes immediately.
        /// </summary>
        public Task EditModeAsync()
        {
            return Task.CompletedTask;
        }

        public BitmapImage GetImage()
        {
            return new BitmapImage(new Uri("ms-appx:///Images/Square150x150Logo.scale-200.png"));
        }

        public void UpdateGroupData(SetttingsGroup group)
        {
        }

        private async void OnSettingsChanged(object sender, EventArgs e)
        {
            // Fetches the current group and reloads the controller, following the same steps as
            // ReloadDataAsync.
            var group = await ApplicationShared.GetUserPageGroupAsync();
            nv.UpdateGroupData(group);
            await nv.ReloadDataAsync();
        }

        private async void OnPageGroupChanged(object sender, EventArgs e)
        {
            var group = await ApplicationShared.GetUserPageGroupAsync();
            nv.UpdateGroupData(group);
            await nv.ReloadDataAsync();
        }
    }
}
