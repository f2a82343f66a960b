/*
 * Shows the file name of the current model path as the label text and opens a settings dialog when
 * clicked. LogoModelControl stores itself as the static Instance and points its view model's
 * callbacks at its own XamlRoot and at itself. It refreshes the label on Loaded, and
 * UpdateModelPathAsync can be called again to refresh it later.
 */
using ParallaxGalleryControl;
using dalnefen.Toolkit14;
using System.ComponentModel;

using Windows.System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

public class LogoModelControlViewModel : ViewModelBase
{
    /// <summary>
    /// LogoModelControl's constructor assigns this, and ClickCommand invokes it directly, so it
    /// must be set before a click.
    /// </summary>
    public Func<XamlRoot> GetXamlRootCallback;
    public Func<UIElement> UISource;
    public XamlCommand<string> ClickCommand;

    public LogoModelControlViewModel()
    {
        this.ClickCommand = new XamlCommand<string>(async c =>
        {
            var p = await ApplicationShared.GetUserPageGroupAsync();
            var settings = new SettingsUINavigationController(p);
            settings.Version = 2;
            // Focus moves programmatically to each Control the controller reports; other senders
            // are ignored.
            settings.GotFocusableControl += (a, b) =>
            {
                if (a is Control control)
                {
                    control.Focus(FocusState.Programmatic);
                }
            };

            await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), new LogoControl(), settings);
        });
    }
}

public sealed partial class LogoModelControl : UserControl
{
    /// <summary>
    /// Each new control overwrites this, so it refers to the most recently constructed one.
    /// </summary>
    public static LogoModelControl Instance;
    /// <summary>
    /// This field initializer runs before the constructor body, so VM already exists when its
    /// callbacks are wired below.
    /// </summary>
    public LogoModelControlViewModel VM = IOC.Container.GetInstance<LogoModelControlViewModel>();
    public static string OllamaModel;

    public LogoModelControl()
    {
        Instance = this;

        this.InitializeComponent();

        // The lambda reads XamlRoot at call time, not at construction, when it may still be null.
        this.VM.GetXamlRootCallback = () => this.XamlRoot;
        this.VM.UISource = () => this;

        this.Loaded += Llama2LogoControl_Loaded;
    }

    private async void Llama2LogoControl_Loaded(object sender, RoutedEventArgs e)
    {
        await UpdateModelPathAsync();
    }

    public async Task UpdateModelPathAsync()
    {
        var path = await GPTCommon.GetCurrentModelGPTPathAsync();

        // An empty path leaves the label's previous text in place.
        if (path.IsNotEmptyItems())
        {
            // Only the StableDiffusion branch keeps a file path; the other two branches replace it
            // with a translated string.
            if (AppGlobalSettings.IsAIVideoUpscalerApp == true)
                path = Extension.Translate("IXREVIK_Code_Settings");
            else if (AppGlobalSettings.IsStableDiffusionApp == true)
            {
                // Here the path is treated as a directory. If no *fp16.safetensors file matches,
                // the directory path itself stays.
                var files = Directory.GetFiles(
                    path, 
                    "*fp16.safetensors");

                var file = files.FirstOrDefault();
                if (file.IsNotEmptyItems()) path = file;
            }
            else
                path = Extension.Translate("IXREVIK_Code_Settings");

            // Folders and only the last extension are dropped, so
            // "models\sd\model.fp16.safetensors" becomes "model.fp16". A translated string
            // containing a dot loses its tail too.
            this.maintxt.Text = Path.GetFileNameWithoutExtension(path);
        }
    }
}
