/*
 * Shows the current model name in a logo control and, on click while Ollama is in use, opens a
 * settings dialog. The view model's command picks a settings file from app flags, loads its
 * setting groups, passes them to NativeResource.ReplaceNativeLibrary, and shows them through a
 * navigation controller in a dialog. The dialog is rooted at the control's XamlRoot, which the
 * control supplies through callbacks set in its constructor. On Loaded, the control fills its text
 * from the static OllamaModel or from the current model file path.
 */
using dalnefen.Toolkit14;
using ParallaxGalleryControl;
using Windows.Storage;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

public class Llama2LogoControlViewModel : ViewModelBase
{
    public Func<XamlRoot> GetXamlRootCallback;
    public Func<UIElement> UISource;
    public XamlCommand<string> ClickCommand;

    public Llama2LogoControlViewModel()
    {
        ClickCommand = new XamlCommand<string>(async c =>
        {
            if (AppGlobalSettings.UseOllama)
            {
                var settingFile = "llama2settings.json";

                if (AppGlobalSettings.UseOllama)
                {
                    settingFile = "llama3v6settings.json";
                }

                // The voice-assistant flag overrides the earlier choice, and the iOS flag
                // overrides again within it.
                if (AppGlobalSettings.IsVoiceAssistantApp)
                {
                    settingFile = "llama3v2voicesettings.json";

                    if (AppGlobalSettings.IsIOSApp)
                    {
                        settingFile = "llama3v2iosvoicesettings.json";
                    }
                }

                var groups = await SettingsUIHelper.GetByNameAsync(settingFile);

                NativeResource.ReplaceNativeLibrary(groups);

                var nav = new SettingsUINavigationController(groups);
                nav.Version = 2;

                // Focuses each reported element that is a Control; other senders are ignored.
                nav.GotFocusableControl += (a, b) =>
                {
                    if (a is Control l)
                    {
                        l.Focus(FocusState.Programmatic);
                    }
                };

                // GetXamlRootCallback is set by the control's constructor, so the command relies
                // on that having run first.
                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), new LogoControl(), nav);
            }


        });
    }
}

public sealed partial class Llama2LogoControl : UserControl
{
    public Llama2LogoControlViewModel VM = IOC.Container.GetInstance<Llama2LogoControlViewModel>();

    /// <summary>
    /// Holds the most recently constructed control.
    /// </summary>
    public static Llama2LogoControl Instance;
    public Llama2LogoControl()
    {
        Instance = this;

        this.InitializeComponent();

        maintxt.Text = ApplicationShared.UpdateAppName();

        VM.GetXamlRootCallback = () => this.XamlRoot;
        VM.UISource = () => this;

        Loaded += Llama2LogoControl_Loaded;
    }

    private async void Llama2LogoControl_Loaded(object sender, RoutedEventArgs e)
    {
        await UpdateModelPathAsync();
    }

    public static string OllamaModel;

    public async Task UpdateModelPathAsync()
    {
        if (OllamaModel.IsNotEmptyItems())
        {
            // Keeps the text before the first "-generated-" and removes "-8192", e.g.
            // "mymodel-8192-generated-x" becomes "mymodel".
            maintxt.Text = OllamaModel.Split("-generated-").FirstOrDefault().Replace("-8192", string.Empty);
        }
        else
        {
            var path = await GPTCommon.GetCurrentModelGPTPathAsync();
            if (path.IsNotEmptyItems())
            {
                // Only the file name is shown, not its directory.
                maintxt.Text = new FileInfo(path).Name;
            }
        }
    }
}
