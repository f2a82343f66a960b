/*
 * Code-behind for a translation page that binds to a language-model view model from the IOC
 * container. The constructor hands the view model the page's XamlRoot, progress bar and
 * accent-colour events. On first load the page subscribes to the view model's property changes
 * and, after a short delay, loads the model. After that, a change of language, language override
 * or active model reloads it.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;

namespace WhisperUI
{
    public sealed partial class TranslateProPage : Page
    {
        public Llama2ChatPageViewModel VM = IOC.Container.GetInstance<Llama2ChatPageViewModel>();
        public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();



        public TranslateProPage()
        {
            this.InitializeComponent();
            this.Loaded += ChatLLMPage_Loaded;

            VM.WindowAccessor.ColorChanged += WindowAccessor_ColorChanged;
            // A callback rather than a value, so the view model reads XamlRoot only when it needs
            // it, after the page is in the visual tree.
            VM.GetXamlRootCallback = () => this.XamlRoot;
            VM.RelativeProgress = this.rbar;
            this.resetBtn.PointerEntered += (s, e) => this.resetNewTopicText.Visibility = Visibility.Visible;
            this.resetBtn.PointerExited += (s, e) => this.resetNewTopicText.Visibility = Visibility.Collapsed;
            


            // Under Uno 5 only, the page background follows the theme through RGB tuples and the
            // brush callback.
            if (AppGlobalSettings.IsUno5App)
            {
                ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
                ThemeColorVM.DarkThemeColor = (41, 43, 48);
                ThemeColorVM.LightThemeColor = (219, 219, 219);
                ThemeColorVM.BrushCallback = (c) => this.Background = c;
                ThemeColorVM.ReloadThemeColor();

                if (Debugger.IsAttached)
                    this.sendBtn.Content = "Translate";
            }
        }

        private void WindowAccessor_ColorChanged(object? sender, EventArgs e)
        {
            // If the resource is missing or not a Brush, the buttons keep their current colours.
            if(Application.Current.Resources["ToggleButtonBackgroundChecked"] is Brush b)
            {
                this.resetBtn.Background = b;
                this.sendBtn.Foreground = b;
                this.stopBtn.Foreground = b;
                this.stopBtn.BorderBrush = b;
                if (this.Resources["BoolToBrushConverter"] is BoolToBrushConverter c)
                    c.FalseBrush = b;
            }
        }

        private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing makes this run only once, because Loaded fires again whenever the page
            // re-enters the tree.
            this.Loaded -= ChatLLMPage_Loaded;
            VM.PropertyChanged += VM_PropertyChanged;
            await ReloadAfterDelayAsync();
        }

        private async void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored, so only these four trigger a reload.
            if (e.PropertyName == nameof(VM.TargetLanguage) || e.PropertyName == nameof(VM.SourceLanguage)||e.PropertyName==nameof(VM.ActiveLLM) || e.PropertyName == nameof(VM.TargetLanguageOverride))
            {
                await VM.LoadAsync();
            }
        }

        private async Task ReloadAfterDelayAsync()
        {
            // Waits 500 ms, then runs LoadAsync through IOC.RunAtUI.
            await Task.Delay(500);

            IOC.RunAtUI(async () =>
            {
                await VM.LoadAsync();
            });
            
        }


    }
}
