/*
 * Keeps a rolling log of messages from the message hub as one bindable Message string, and offers
 * a Stop command that only records a tracking event. The constructor builds the commands, stores
 * the services and subscribes a handler. For each message, the handler adds it to a queue, joins
 * the queue into Message with newlines, and then drops the oldest line once the count exceeds the
 * limit.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage.Pickers;
using Microsoft.UI.Xaml.Controls;
using dalnefen.Toolkit14;
using Whisper.net;
using WhisperUI.Services;

namespace WhisperUI;

[Singleton]
public class MessageBarControlViewModel : ViewModelBase
{

    private readonly IHostNavigator hostNavigator;
    private readonly ISysTray sysTray;
    private readonly IAppSettings appSettings;
    private readonly IMessageHub _messageHub;

    public MessageBarControlViewModel(
        IHostNavigator hostNavigator,
        ISysTray sysTray,
        IAppSettings appSettings,
        ICustomEvent customEvent,
        IMessageHub message)
    {

        InitCommands();

        this.hostNavigator =
            hostNavigator;
        this.sysTray = sysTray;
        this.appSettings = appSettings;
        this.CustomEvent = customEvent;
        _messageHub = message;

        // Only the handler closure holds this queue, so the log lasts as long as the hub
        // subscription.
        var _queue = new ConcurrentQueue<string>();

        _messageHub.MessageReceived += (a, b) =>
        {
            _queue.Enqueue(b.Message);

            Message = string.Join(Environment.NewLine, _queue);

            // An unset MaxLines (0) falls back to ten lines.
            int maxLines = MaxLines == 0 ? 10 : MaxLines;

            if (_queue.Count > maxLines)
            {
                // Only one entry is removed per message, so lowering MaxLines shortens the log by
                // one line per incoming message.
                _queue.TryDequeue(out string? _);
            }
        };

        IsRunnning = true;

    }

    public SimpleCommand StopCommand { get; set; }

    //最后输出到控制台的行数
    public int MaxLines { get; set; }

    private void InitCommands()
    {

        StopCommand =
            new SimpleCommand(async (p) =>
            {

                try
                {

                    // Tracking failures are caught and passed to TrackError instead of leaving the
                    // command handler.
                    CustomEvent.TrackEvent("MessageBarControlViewModel_StopCommand", []);

                }
                catch (Exception e)
                {

                    XamarinExtension.TrackError(e);
                }

            });



    }


    public void Alert(string message)
    {

    }


    private bool _IsRunnning;
    public bool IsRunnning { get => _IsRunnning; set => Set(ref _IsRunnning, value); }


    private string _message;
    public string Message { get => _message; set => Set(ref _message, value); }


    public ICustomEvent CustomEvent { get; }



    public override async Task LoadAsync()
    {

       CustomEvent.TrackEvent("MessageBarControlViewModel_LoadAsync",[]);



    }
}
