/*
 * A page view model that exposes reset, stop and send commands, a session id and the text a user
 * types. The constructor stores the injected services, publishes itself through the static
 * Instance and then builds the commands. LoadAsync marks the model busy, creates a fresh GUID
 * SessionID and sets IsReady; ResetCommand clears both texts and calls LoadAsync again, so every
 * reset also starts a new session. SetupTranslatedText and TryGetStringValue work as a pair: when
 * the message is a JSON array with exactly one non-empty string, that string is unwrapped, and
 * otherwise the message is kept as it is.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Newtonsoft.Json.Linq;
using Windows.Storage;

namespace WhisperUI.Apps.ChatGPT
{
    public class VideoPlayerPageViewModel : ViewModelBase
    {
        private bool chatInited;
        /// <summary>
        /// Overwritten by each construction, so it points at the most recently created view model.
        /// </summary>
        public static VideoPlayerPageViewModel Instance;
        
        public VideoPlayerPageViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor, IHttpStartServer httpStartServer)
        {
            Instance = this;
            Navigation = navigation;
            this.customEvent = customEvent;
            WindowAccessor = windowAccessor;
            this.httpStartServer = httpStartServer;
            UseLocalDispather = true;

            InitCommands();
        }
        public INavigation Navigation
        {
            get;
        }
        public IWindowAccessor WindowAccessor
        {
            get;
        }
        public SimpleCommand ResetCommand;
        public SimpleCommand SendCommand;
        public SimpleCommand StopRespondingCommand;
        public Func<XamlRoot> GetXamlRootCallback;

        private string myVar;
        private readonly ICustomEvent customEvent;
        private IHttpStartServer httpStartServer;
        private CancellationTokenSource CancellationTokenSource;

        /// <summary>
        /// A plain auto-property with no setter logic, so a change to it is announced only where
        /// code raises it by name, as ResetCommand does.
        /// </summary>
        public string TranslatedText { get; set; }
        public string InputMessage
        {
            get => myVar;
            set => Set(() => InputMessage, ref myVar, value);
        }

        private void InitCommands()
        {

            ResetCommand = new SimpleCommand(async _ =>
            {
                // The op returned by StartOp is disposed when the lambda ends, because of the
                // using declaration.
                using var op = customEvent.StartOp("Llama2ChatPageViewModel_ResetCommand");
                try
                {
                    TranslatedText = string.Empty;
                    InputMessage = string.Empty;
                    RaisePropertyChanged("InputMessage");
                    // TranslatedText has no Set call in its setter, so the view learns of the
                    // cleared value only through this explicit raise.
                    RaisePropertyChanged("TranslatedText");
                    // Reloading assigns a new SessionID, so a reset never reuses the previous
                    // session.
                    await LoadAsync();
                }
                finally
                {
                    // Runs even if LoadAsync throws, so a failed reset does not leave the page
                    // busy.
                    IsBusy = false;
                }

            });
            StopRespondingCommand = new SimpleCommand(async _ =>
            {
                using var op = customEvent.StartOp("Llama2ChatPageViewModel_StopRespondingCommand");
                try
                {
                    // The null-conditional call makes a stop request a no-op when no token source
                    // exists.
                    CancellationTokenSource?.Cancel();

                }
                finally
                {
                    IsBusy = false;
                }
            });
            SendCommand = new SimpleCommand(async _ =>
            {
                using var op = customEvent.StartOp("Llama2ChatPageViewModel_SendCommand");
                try
                {
                    
                }
                finally
                {
                    IsBusy = false;
                }
            });

        }

        /// <summary>
        /// Stores and returns the unwrapped text when there is one, else the raw message; for
        /// example ["hello"] gives hello, while ["a","b"] has two elements, so TryGetStringValue
        /// returns null and ["a","b"] is kept unchanged.
        /// </summary>
        string SetupTranslatedText(string finalMsg)
        {
            var str = TryGetStringValue(finalMsg);
            if (str.IsNotEmptyItems())
            {
                return TranslatedText = str;
            }
            return TranslatedText = finalMsg;
        }

        /// <summary>
        /// Returns a string only for a one-element array whose element is non-empty; any exception
        /// is reported to TrackError and swallowed, and every other case yields null.
        /// </summary>
        string TryGetStringValue(string strArr)
        {
            try
            {
                var arr = strArr.TryFromJSONObject<JArray>();
                if (arr != null && arr.Count == 1)
                {
                    var str = arr.First.Value<string>();
                    if (str.IsNotEmptyItems())
                    {
                        return str;
                    }
                }
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
            }

            return null;
        }

        public void RemoveHttpStartServer()
        {
            httpStartServer = null;
        }

        private object _item;
        private bool _isResponding;
        private bool _isReady;

        public object SelectedItem
        {
            get => _item;
            set => Set(() => SelectedItem, ref _item, value);
        }
        public bool IsResponding
        {
            get => _isResponding;
            set => Set(() => IsResponding, ref _isResponding, value);
        }

        public bool IsReady
        {
            get => _isReady;
            set => Set(() => IsReady, ref _isReady, value);
        }

        public string SessionID { get; set; }
        /// <summary>
        /// MakeBusy and the op are both disposed on return, so the busy state lasts only while the
        /// new session id is set.
        /// </summary>
        public override async Task LoadAsync()
        {
            using var loading = MakeBusy();
            using var op = customEvent.StartOp("VideoPlayerPageViewModel_LoadAsync");
            SessionID = Guid.NewGuid().ToString();
            IsReady = true;
        }
    }
}
