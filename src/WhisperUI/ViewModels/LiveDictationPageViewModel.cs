/*
 * Holds the live dictation page state. On load it attaches once to the shared streaming server
 * instance and logs each received batch or live line as a tracked event. It then moves the text
 * onto the UI thread, appending finished lines to Texts and replacing LiveText. ResetCommand
 * clears the collected lines.
 */
using System.Collections.ObjectModel;
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using WhisperUI.HttpStartServers;

namespace WhisperUI;

[Singleton]
public class LiveDictationPageViewModel : ViewModelBase
{
    public Func<XamlRoot> GetXamlRootCallback;

    public SimpleCommand ResetCommand;

    public LiveDictationPageViewModel(INavigation navigation, ICustomEvent customEvent)
    {
        Navigation = navigation;
        this.customEvent = customEvent;


        UseLocalDispather = true;

        InitCommands();
    }

    StreamWhisperHttpStartServerMini? mini;

    public TimeSpan Position;
    public TimeSpan Duration;

    /// <summary>
    /// Capped at 100, and 0 when Duration is zero so nothing is divided by zero; e.g. Position 30s
    /// of Duration 120s gives 25.
    /// </summary>
    public double Percentage =>
        Duration > TimeSpan.Zero ? Math.Min((Position.TotalSeconds / Duration.TotalSeconds) * 100, 100) : 0;

    public string LiveText { get; set; }

    private void InitCommands()
    {
        ResetCommand = new SimpleCommand(async _ =>
        {
            using (customEvent.StartOp(nameof(LiveDictationPageViewModel) + "_" + nameof(ResetCommand)))
            {
                try
                {
                    // The finally block resets IsBusy even if clearing throws.
                    IsBusy = true;

                    Texts.Clear();
                }
                finally
                {
                    IsBusy = false;
                }
            }
        });
    }
    public INavigation Navigation { get; }
    private readonly ICustomEvent customEvent;

    private ObservableCollection<string> _texts = new();

    public ObservableCollection<string> Texts
    {
        get => _texts;
        set => Set(nameof(Texts), ref _texts, value);
    }

    public override async Task LoadAsync()
    {
        using var __ = MakeBusy();
        using var ___ = customEvent.StartOp(nameof(LiveDictationPageViewModel) + "_" + nameof(LoadAsync));


        // Handlers are attached only while mini is unset, so repeated loads never subscribe twice.
        // A load before the server instance exists leaves mini null, so a later load tries again.
        if (mini == null && StreamWhisperHttpStartServerMini.Instance != null)
        {
            mini = StreamWhisperHttpStartServerMini.Instance;
            mini.LinesReceived += (_, b) =>
            {
                if (b.IsNotEmptyItems())
                {
                    var dict = new Dictionary<string, string>
                    {
                        ["PromptText"] = string.Join(Environment.NewLine, b),
                    };
                    customEvent.TrackEvent(nameof(mini.LinesReceived), dict);

                    // The lines are added to the bound collection on the UI thread.
                    IOC.RunAtUI(() => { Texts.AddRange(b); });
                }
            };

            mini.LiveLineReceived += delegate(object? _, string b)
            {
                if (b.IsNotEmptyItems())
                {
                    var dict = new Dictionary<string, string>
                    {
                        ["PromptText"] = b
                    };
                    customEvent.TrackEvent(nameof(mini.LiveLineReceived), dict);

                    IOC.RunAtUI(() =>
                    {
                        LiveText = string.Join(String.Empty, b);

                        // LiveText is a plain auto-property, so the change is announced by hand.
                        RaisePropertyChanged(nameof(LiveText));
                    });
                }
            };


        }
    }
}
