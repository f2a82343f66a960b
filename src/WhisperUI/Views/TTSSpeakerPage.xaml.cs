/*
 * Shows the view model's messages in a grid, and lets the view model reach the page's XamlRoot and
 * push its selection back into the grid. Each load rebuilds the per-language WAV map and then
 * starts loading, clicks on grid items set the view model's selection, and playback stops on
 * navigating away.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
namespace WhisperUI;

public sealed partial class TTSSpeakerPage : Page
{
    public TTSSpeakerPageViewModel VM = IOC.Container.GetInstance<TTSSpeakerPageViewModel>();

    public TTSSpeakerPage()
    {
        InitializeComponent();
        this.gv.ItemsSource = this.VM.Messages;
        this.Loaded += ChatLLMPage_Loaded;
        this.VM.GetXamlRootCallback = () => this.XamlRoot;
        // A null selection is not copied, so the grid keeps its last highlight.
        this.VM.SelectedItemChangedCallback = () =>
        {
            if (this.VM.SelectedItem != null)
            {
                this.gv.SelectedItem = this.VM.SelectedItem;
            }
        };
    }

    protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
    {
        base.OnNavigatingFrom(e);
        this.VM.MediaPlayerInstance.Stop();
        this.VM.MediaPlayerInstance.Pause();
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        // This runs on every Loaded event, replacing any earlier map.
        this.VM.tempWAVsMap = new()
        {
            { "en", new() { this.VM.tempWAV_EN1 } },
            { "ja", new() { this.VM.tempWAV_JA1 } },
            { "zh", new() { this.VM.tempWAV_ZH1 } }
        };

        // The task is discarded, so errors from loading are not observed here.
        _ = this.VM.LoadViewCommand.ExecuteAsync(null);

    }

    private void gv_ItemClick(object sender, ItemClickEventArgs e)
    {
        // Clicks on items of any other type are ignored.
        if (e.ClickedItem is TTSVoiceCloneViewModel item)
        {
            this.VM.SelectedItem = item;
        }
    }
}
