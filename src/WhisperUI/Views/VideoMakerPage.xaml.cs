/*
 * Code-behind for a video output page that hands UI hooks to a view model taken from the
 * container. The constructor gives the view model a muted, non-looping media player shown by
 * mediaPlayerOutput, callbacks that switch its transport controls on and off, a way to reach the
 * page's XamlRoot, and the progress bar. On load, the page picks up a settings grid from stored
 * settings, then loads the view model after a short delay. Pointer handlers show resetNewTopicText
 * only while the pointer is over the reset button.
 */
using ComputeSharp;
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.ML.OnnxRuntimeGenAI;
using SamplePlayerWinUI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.Media.Playback;
using Application = Microsoft.UI.Xaml.Application;
using Microsoft.Extensions.DependencyInjection;

namespace WhisperUI;

public sealed partial class VideoMakerPage : Page
{
    public StableDiffusionPageViewModel VM = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
    public VideoMakerPage()
    {
        this.InitializeComponent();
        maintxt.Text = ApplicationShared.UpdateAppName();
        this.Loaded += ChatLLMPage_Loaded;

        VM.OutputVideoPlayer = new MediaPlayer();
        VM.OutputVideoPlayer.IsLoopingEnabled = false;
        VM.OutputVideoPlayer.IsMuted = true;
        // The view model controls playback, while this element only renders the player it was
        // given.
        mediaPlayerOutput.SetMediaPlayer((MediaPlayer)VM.OutputVideoPlayer);
        VM.DisplayOutputVideoTransportCallback = () =>
        {
            mediaPlayerOutput.AreTransportControlsEnabled = true;
        };
        VM.HideOutputVideoTransportCallback = () =>
        {
            mediaPlayerOutput.AreTransportControlsEnabled = false;
        };
        // Read through a callback because XamlRoot is null until the page is in the visual tree.
        VM.GetXamlRootCallback = () => { return this.XamlRoot; };
        VM.RelativeProgress = rbar;
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            var settings = IOC.Service.GetRequiredService<ISettingsService>();
            var group = settings.GetFile<SdSetttingsGroup>();
            // With no stored grid, settingsGrid keeps its current value.
            if(group.Grid != null)
            {
                settingsGrid = group.Grid;
                settingsGrid.RegisterPropertyChangedCallback(Microsoft.UI.Xaml.Controls.Grid.VisibilityProperty, (a, b) =>
                {
                });
            }
        }
        catch
        {

        }
        // Runs even when reading settings throws, because the catch above swallows the error.
        await LoadViewModelAsync();
    }
    private async Task LoadViewModelAsync()
    {
        await Task.Delay(500);
        IOC.RunAtUI(async () => { await VM.LoadAsync(); });
    }
    private void ResetBtn_PointerEntered(object sender, Microsoft.UI.Xaml.Input.PointerRoutedEventArgs e)
    {
        resetNewTopicText.Visibility = Visibility.Visible;
    }
    private void ResetBtn_PointerExited(object sender, Microsoft.UI.Xaml.Input.PointerRoutedEventArgs e)
    {
        resetNewTopicText.Visibility = Visibility.Collapsed;
    }
}
