/*
 * Holds the bindable state for the questions presets control. It keeps three connection strings
 * and a message, each in a backing field and written through the base class Set with its own name,
 * and a navigation service fixed at construction. The constructor builds the command before it
 * stores the navigation, and LoadAsync leaves IsBusy false whenever it returns.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using ComputeSharp;
using H.NotifyIcon.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using DORTAREL.Toolkit.Std;
using System.IO.Compression;
using System.Net.Http;
using System.Numerics;
using System.Text.Json;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Whisper.net;
using Whisper.net.Ggml;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Core;

namespace WhisperUI;

public class QuestionsPresetsControlViewModel : ViewModelBase
{
    public QuestionsPresetsControlViewModel(INavigation navigation)
    {
        InitCommands();
        Navigation = navigation;
    }

    /// <summary>
    /// A public field rather than a property; InitCommands assigns it once during construction.
    /// </summary>
    public SimpleCommand EnabledAudioPlaybackConnectionCommand;

    void InitCommands()
    {
        EnabledAudioPlaybackConnectionCommand = new SimpleCommand(async o =>
        {
        });
    }

    private string _ConnectionState;
    /// <summary>
    /// Passing nameof keeps the name given to Set in step with the property if it is renamed, and
    /// the three properties below follow the same pattern.
    /// </summary>
    public string ConnectionState
    {
        get => _ConnectionState;
        set => Set(nameof(ConnectionState), ref _ConnectionState, value);
    }

    private string _ConnectionUpload;
    public string ConnectionUpload
    {
        get => _ConnectionUpload;
        set => Set(nameof(ConnectionUpload), ref _ConnectionUpload, value);
    }

    private string _ConnectionDownload;
    public string ConnectionDownload
    {
        get => _ConnectionDownload;
        set => Set(nameof(ConnectionDownload), ref _ConnectionDownload, value);
    }

    private string _Message;
    public string Message
    {
        get => _Message;
        set => Set(nameof(Message), ref _Message, value);
    }

    /// <summary>
    /// Get-only, so the navigation service can be set only by the constructor.
    /// </summary>
    public INavigation Navigation { get;  }



    public override async Task LoadAsync()
    {
        try
        {
        }
        finally
        {
            // The finally block runs whether the try block completes or throws, so IsBusy is
            // cleared on every exit from LoadAsync.
            IsBusy = false;
        }
    }
}
