/*
 * Exposes status-bar strings for binding, each written through the base Set helper. On load, it
 * shows the file name of the configured Llama model path in ConnectionDownload. The constructor
 * builds the command before it stores the navigation and window services, so both services are in
 * place once construction returns.
 */
using Platform.Shared.Models;
using WhisperUI;

namespace WhisperU;

public class GPTStatusBarControlViewModel : dalnefen.Toolkit14.ViewModelBase
{
    public SimpleCommand EnabledAudioPlaybackConnectionCommand;

    public GPTStatusBarControlViewModel(INavigation navigation, IWindowAccessor windowAccessor)
    {
        InitCommands();
        Navigation = navigation;
        WindowAccessor = windowAccessor;
    }

    private void InitCommands()
    {
        EnabledAudioPlaybackConnectionCommand = new SimpleCommand(async _ =>
        {
        });
    }

    #region Property

    string _ConnectionState;
    public string ConnectionState
    {
        get { return _ConnectionState; }
        set { Set(nameof(ConnectionState), ref _ConnectionState, value); }
    }
    string _ConnectionUpload;
    public string ConnectionUpload
    {
        get { return _ConnectionUpload; }
        set { Set(nameof(ConnectionUpload), ref _ConnectionUpload, value); }
    }
    string _ConnectionDownload;
    public string ConnectionDownload
    {
        get { return _ConnectionDownload; }
        set { Set(nameof(ConnectionDownload), ref _ConnectionDownload, value); }
    }
    string _Message;
    public string Message
    {
        get { return _Message; }
        set { Set(nameof(Message), ref _Message, value); }
    }

    public WhisperUI.INavigation Navigation { get; }
    public WhisperUI.IWindowAccessor WindowAccessor { get; }
    #endregion

    public override async Task LoadAsync()
    {
        try
        {
            // Any exception from reading the setting or building the FileInfo is swallowed, which
            // leaves ConnectionDownload with its previous value.
            try
            {
                // Only a non-empty model path is turned into a file name. For example, a path
                // ending in models\llama.gguf yields llama.gguf. Otherwise the text is cleared.
                if (WhisperUI.AppGlobalSettings.GetLlamaModelPath.IsNotEmptyItems())
                {
                    ConnectionDownload = new FileInfo(WhisperUI.AppGlobalSettings.GetLlamaModelPath).Name;
                }
                else
                {
                    ConnectionDownload = string.Empty;
                }
            }
            catch (Exception)
            {

            }
        }
        finally
        {
            // IsBusy is cleared in finally, so the busy state ends whether or not the lookup
            // threw.
            IsBusy = false;
        }
    }
}
