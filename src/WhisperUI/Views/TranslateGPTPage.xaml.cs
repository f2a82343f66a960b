/*
 * A page that connects a chat view model and a theme-color view model to its controls. The
 * constructor gives both view models callbacks to this page and hooks hover and color events. The
 * Loaded handler can focus settings items, reloads the view model when language or model choices
 * change, and runs a first load after a short delay.
 */
using System.Diagnostics;
using Microsoft.UI.Xaml.Media;
using static dalnefen.Toolkit14.SetttingsGroup;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;
public sealed partial class TranslateGPTPage : Page
{
    public Llama2ChatPageViewModel VM = IOC.Container.GetInstance<Llama2ChatPageViewModel>();
    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();
    public TranslateGPTPage()
    {
        this.InitializeComponent();
        this.Loaded += ChatLLMPage_Loaded;

        VM.WindowAccessor.ColorChanged += WindowAccessor_ColorChanged;

        // The view model reads XamlRoot through this callback when it needs it, and uses rbar as
        // its progress bar.
        VM.GetXamlRootCallback = () => this.XamlRoot;
        VM.RelativeProgress = rbar;
        // The hint text shows only while the pointer is over the reset button.
        resetBtn.PointerEntered += (s, e) => { resetNewTopicText.Visibility = Visibility.Visible; };
        resetBtn.PointerExited += (s, e) => { resetNewTopicText.Visibility = Visibility.Collapsed; };

        if (AppGlobalSettings.IsUno5App)
        {
            // The callbacks are set before ReloadThemeColor runs, so the first reload can already
            // paint this page's Background.
            ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);
            ThemeColorVM.BrushCallback = c => this.Background = c;
            ThemeColorVM.ReloadThemeColor();
            if (Debugger.IsAttached)
            {
                sendBtn.Content = "Translate";
            }
        }
    }

    private void WindowAccessor_ColorChanged(object sender, EventArgs e)
    {
        // If the resource is missing or is not a Brush, the controls keep their current colors.
        var brush = Application.Current.Resources["ToggleButtonBackgroundChecked"] as Brush;
        if (brush != null)
        {
            resetBtn.Background = brush;
            sendBtn.Foreground = brush;
            stopBtn.Foreground = brush;
            stopBtn.BorderBrush = brush;
            if (Resources["BoolToBrushConverter"] is BoolToBrushConverter bc)
            {
                bc.FalseBrush = brush;
            }
        }
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        if (AppGlobalSettings.IsUWPApp)
        {
            var settingsGroups = await Llama2ChatPageViewModel.Application_GetSettingsGroups();
            var items = settingsGroups.SelectMany(c => c.Items).Where(c => c.Key == "About");
            foreach (var item in items)
            {
                if (item.Caller is Control control)
                {
                    control.Focus(FocusState.Programmatic);
                }
            }
        }

        VM.PropertyChanged += async (s, e) =>
        {
            // A change to either language, the override or the active model reloads the view
            // model.
            if (e.PropertyName == nameof(VM.TargetLanguage) ||
                e.PropertyName == nameof(VM.SourceLanguage) ||
                e.PropertyName == nameof(VM.ActiveLLM) ||
                e.PropertyName == nameof(VM.TargetLanguageOverride))
            {
                await VM.LoadAsync();
            }
        };

        // The first load waits 500 ms on a worker thread, then RunAtUI runs LoadAsync on the UI
        // thread.
        await Task.Run(async () =>
        {
            await Task.Delay(500);
            IOC.RunAtUI(async () => await VM.LoadAsync());
        });
    }
}
