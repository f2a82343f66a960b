using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// The home page of the vocabulary app (ShellIWPage's "Home"): the words being learnt and adding words
/// (<see cref="IWMainPageViewModel"/>). <see cref="SpeechNow"/> reads a text aloud for the example sentences.
/// </summary>
public sealed partial class IWMainPage : Page
{
    public static IWMainPage Instance { get; private set; }

    public IWMainPageViewModel VM = IOC.Container.GetInstance<IWMainPageViewModel>();

    public IWMainPage()
    {
        Instance = this;

        this.InitializeComponent();

        addButton.Content = "Add".Translate();
        newWordBox.PlaceholderText = "One word per line".Translate();

        Loaded += IWMainPage_Loaded;
    }

    private async void IWMainPage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

    /// <summary>
    /// Reads <paramref name="text"/> aloud in <paramref name="language"/> ("en", "zh", ...).
    /// </summary>
    public async void SpeechNow(string text, string language)
    {
        try
        {
            await IWMainPageViewModel.SpeakAsync(text, language);
        }
        catch (Exception)
        {
        }
    }
}
