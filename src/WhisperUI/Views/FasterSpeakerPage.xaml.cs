/*
 * Lists voice items from the view model and lets the user drill into a multi-speaker item by
 * navigating to a new instance of the same page. The constructor binds the list and hands the view
 * model callbacks for the XamlRoot and for pushing its selection back to the grid. A navigation
 * parameter of type SpeakerWAV becomes ParentFastTTSItem, which marks a nested page.
 */
using Windows.UI.Popups;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Navigation;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Reflection.Emit;
using SCORPIOXINC.Toolkit.Std;
using WhisperUI.Services;

namespace WhisperUI;

public sealed partial class FasterSpeakerPage : Page
{
    /// <summary>
    /// This is true under an attached debugger as well as in the Skia macOS build, so debug runs
    /// also show gv2 instead of gv.
    /// </summary>
    private bool _macOS => Debugger.IsAttached || AppGlobalSettings.IsSkiaMacOSApp;
    public FasterSpeakerPageViewModel VM = IOC.Container.GetInstance<FasterSpeakerPageViewModel>();

    public FasterSpeakerPage()
    {
        InitializeComponent();
        gv.ItemsSource = VM.Messages;
        Loaded += ChatLLMPage_Loaded;
        VM.GetXamlRootCallback = () => XamlRoot;
        VM.SelectedItemChangedCallback = () =>
        {
            // A null selection from the view model leaves the grid's current selection unchanged.
            if (VM.SelectedItem != null)
                gv.SelectedItem = VM.SelectedItem;
        };
        if (_macOS)
        {
            gv.Visibility = Visibility.Collapsed;
            gv2.Visibility = Visibility.Visible;
        }
    }

    public static SpeakerWAV OneOffPayload { get; set; }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        if (e.Parameter is SpeakerWAV speaker)
        {
            VM.ParentFastTTSItem = speaker;
        }
    }

    protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
    {
        base.OnNavigatingFrom(e);
        // Playback is halted on leaving, before the next page loads.
        VM.MediaPlayerInstance.Stop();
        VM.MediaPlayerInstance.Pause();
    }
    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

    private void gv_ItemClick(object sender, ItemClickEventArgs e)
    {
        if (e.ClickedItem is TTSVoiceCloneViewModel vm)
        {
            VM.SelectedItem = vm;
            if (vm?.SpeakerWAV?.RuntimeObj is FastTTSItem fps)
            {
                if (fps.num_speakers > 1)
                {
                    // Only the top-level page drills down. On a nested page ParentFastTTSItem is
                    // set, so a click there only selects the item.
                    if (VM.ParentFastTTSItem == null)
                    {
                        if (AppGlobalSettings.IsSkiaMacOSApp)
                        {
                            // In the Skia macOS build, the speaker is also stored in the static
                            // property before navigating.
                            OneOffPayload = vm?.SpeakerWAV;
                        }
                        VM.Navigation.Navigate(typeof(FasterSpeakerPage), vm?.SpeakerWAV);
                    }
                }
            }
        }
    }
}
