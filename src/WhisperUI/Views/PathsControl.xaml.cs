/*
 * Page that lists the shared folders. The view model is resolved from the container when the field
 * is initialized, so it already exists when the constructor sets DataContext before
 * InitializeComponent. Every Loaded event reloads the list. Each row's button removes the path it
 * is bound to.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System;
using static System.SystemExtension;

namespace WhisperUI
{
    public sealed partial class PathsControl : Page
    {
        public PathsControlViewModel VM = IOC.Container.GetInstance< PathsControlViewModel>();
        public PathsControl()
        {
            this.DataContext = this.VM;
            this.InitializeComponent();
            this.PickFolder.Text = Extension.Translate("Code_PathsControl_PickFolder");
            this.Loaded += HTTPControl_Loaded;
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            //remove
            var btn = sender as Button;
            if(btn!=null)
            {
                // The button's DataContext is that row's path string from Items.
                var path = btn.DataContext?.ToString();
                if(path.IsNotEmptyItems())
                {
                    this.VM.RemovePath(path);
                }
            }
        }

        /// <summary>
        /// This runs on every Loaded event, so returning to the page rebuilds Items from the
        /// settings.
        /// </summary>
        private async void HTTPControl_Loaded(object sender, RoutedEventArgs e)
        {
            await this.VM.LoadAsync();
        }
    }
}
