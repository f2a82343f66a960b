/*
 * Shows the view model's text-to-speech messages as a stack of controls, rebuilding the stack on
 * the UI thread whenever the view model asks. The constructor wires the view model's callbacks and
 * theme-color event. Loading starts the view model's async load, navigating in selects a passed
 * project, and navigating away stops playback.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using System;
using System.Linq;
using WhisperUI;
using WhisperUI.Models;
using WhisperUI.Views;
using static System.Net.WebRequestMethods;

namespace WhisperUI
{
    public sealed partial class ChatTTSPage : Page
    {
        /// <summary>
        /// Resolved from the container as a field initializer, so it exists before the constructor
        /// body wires callbacks onto it.
        /// </summary>
        public ChatTTSPageViewModel VM = IOC.Container.GetInstance<ChatTTSPageViewModel>();
        public ChatTTSPage()
        {
            this.InitializeComponent();
            Loaded += ChatLLMPage_Loaded;
            // The view model may call this from any thread, so the work is posted to the UI
            // thread. Each call clears every existing control and builds one new TTSBlockControl
            // per message.
            VM.UpdateRootList = () =>
            {
                IOC.RunAtUI(()=> {

                    var ls = VM.Messages.Select(c =>
                    {
                        var candidates = new TTSBlockControl() { TTSItem = c };
                        
                        return candidates;
                    });
                    rootList.Children.Clear();
                    rootList.Children.AddRangeEX(ls);
                });
                

            };
            VM.WindowAccessor.ColorChanged += WindowAccessor_ColorChanged;
            VM.GetXamlRootCallback = () =>
            {
                return XamlRoot;
            };

            // The hover label for the reset button is wired only when the iOS flag is off.
            if (!AppGlobalSettings.IsIOSApp)
            {
                resetBtn.PointerEntered += (s, e) =>
                {
                    resetNewTopicText.Visibility = Visibility.Visible;
                };
                resetBtn.PointerExited += (s, e) =>
                {
                    resetNewTopicText.Visibility = Visibility.Collapsed;
                };
            }
        }

        public static TTSProjectViewModel OneOffPayload { get; set; }
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            VM.MediaPlayerInstance.Stop();
            VM.MediaPlayerInstance.Pause();
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // A null parameter or one of another type leaves the current selection unchanged.
            if (e.Parameter is TTSProjectViewModel project)
            {
                VM.SelectedItem = project;
            }
        }
        private void WindowAccessor_ColorChanged(object sender, EventArgs e)
        {
            // If this resource is missing or is not a Brush, no control is restyled.
            if (Application.Current.Resources["ToggleButtonBackgroundChecked"] is Brush r)
            {
                resetBtn.Background = r;
                sendBtn.Foreground = r;
                stopBtn.Foreground = r;
                stopBtn.BorderBrush = r;
                // The converter's false brush follows the theme only when the page resource is
                // that converter type.
                if (Resources["BoolToBrushConverter"] as BoolToBrushConverter is BoolToBrushConverter b)
                {
                    b.FalseBrush = r;
                }
            }
        }

        private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
        {
            await VM.LoadAsync();
        }
    }
}
