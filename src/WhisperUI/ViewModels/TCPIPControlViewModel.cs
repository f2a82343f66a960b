/*
 * Keeps a TCP/IP listener's folder, listen address and port in app settings, and starts or stops
 * one TCPIP instance from bound commands. The constructor loads the saved values, the commands
 * change them through a folder picker or text dialogs, and each property setter writes its value
 * straight back to settings. Start stops the listener, hands it the folder, mirrors its IsRunning
 * into IsRunnning, then starts it on the parsed address and port. GetXamlRootCallback must be
 * assigned before the IP or port commands run, because both dialogs call it.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.Windows.AppLifecycle;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Whisper.net;
using Whisper.net.Ggml;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.Popups;
using static Azure.Core.HttpHeader;
using static System.Runtime.InteropServices.JavaScript.JSType;
using static System.Net.WebRequestMethods;
using Windows.System;
using Microsoft.Psi;
using Newtonsoft.Json;


namespace WhisperUI
{
    [Singleton]
    public class TCPIPControlViewModel : ViewModelBase
    {
        private readonly IHostNavigator hostNavigator;
        private readonly ISysTray sysTray;
        private readonly ISMSAppSettings appSettings;


        /// <summary>
        /// InitCommands can run before the fields are assigned because its lambdas only read them
        /// when a command executes. Saved values only replace the defaults when non-empty, and the
        /// folder only when it still exists on disk. They pass through the setters, so each one is
        /// written back to settings unchanged.
        /// </summary>
        public TCPIPControlViewModel(IHostNavigator hostNavigator, ISysTray sysTray, ISMSAppSettings appSettings, ICustomEvent customEvent)
        {
            InitCommands();
            this.hostNavigator = hostNavigator;
            this.sysTray = sysTray;
            this.appSettings = appSettings;
            CustomEvent = customEvent;
            if (appSettings.TCPIPBasePath.IsNotEmptyItems() && Directory.Exists(appSettings.TCPIPBasePath))
            {
                BasePath = appSettings.TCPIPBasePath;
            }
            if (appSettings.TCPIPIP.IsNotEmptyItems())
            {
                ListenIP = appSettings.TCPIPIP;
            }
            if (appSettings.TCPIPPort.IsNotEmptyItems())
            {
                Port = appSettings.TCPIPPort;
            }

        }

        public SimpleCommand PickFolderCommand { get; set; }


        public SimpleCommand StartCommand { get; set; }
        public SimpleCommand StopCommand { get; set; }
        public SimpleCommand ChangeIPCommand { get; set; }
        public SimpleCommand ChangePortCommand { get; set; }

        /// <summary>
        /// Invoked without a null check by the IP and port dialogs to find the XamlRoot to show
        /// them in.
        /// </summary>
        public Func<XamlRoot> GetXamlRootCallback;

        private void InitCommands()
        {
            PickFolderCommand = new SimpleCommand(async (p) =>
            {
                var picker = new Windows.Storage.Pickers.FolderPicker()
                {
                    SuggestedStartLocation = PickerLocationId.Downloads,
                    FileTypeFilter = { "*" },
                    CommitButtonText = "UseAsSharingLocation".Translate()
                };
                GlobalApp.Initialize(picker);
                var folder = await picker.PickSingleFolderAsync();
                // PickSingleFolderAsync returns null when the user cancels, which leaves BasePath
                // as it was.
                if (folder != null)
                {
                    var path = folder.Path;
                    CustomEvent.TrackEvent("TCPIPControlViewModel_PickFolderCommand", new Dictionary<string, string>()
                    {
                        {"BasePath",path}
                    });
                    this.BasePath = path;
                    RaisePropertyChanged(nameof(HasBasePath));
                }
            });

            ChangeIPCommand = new SimpleCommand(async (p) =>
            {

                CustomEvent.TrackEvent("TCPIPControlViewModel_ChangeIPCommand");
                var tb = new TextBox();
                tb.Text = ListenIP;
                await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback(), "Code_Input_Listen_IP".Translate(), tb, new WinUI3Helper.DialogButtonAction("Code_OK".Translate(),
                () =>
                {
                    // Read inside the OK action, so this is the text as it stands when the dialog
                    // is confirmed.
                    var text = tb.Text;
                    if (text.IsNotEmptyItems())
                    {
                        if (System.Net.IPAddress.TryParse(text, out var ip))
                        {
                            // Stores the parsed address's canonical form rather than the raw text,
                            // e.g. "0:0:0:0:0:0:0:1" is saved as "::1".
                            ListenIP = ip.ToString();
                            CustomEvent.TrackEvent("TCPIPControlViewModel_ChangeIPCommand", new Dictionary<string, string>()
                            {
                                {"IP",ListenIP }
                            });
                        }
                        else
                        {
                            this.Alert("Code_Invalid_IP_Format".Translate());
                        }
                    }
                    else
                    {
                        this.Alert("Code_IP_Address_CannotBe_Null".Translate());
                    }
                }));
            });
            ChangePortCommand = new SimpleCommand(async (p) =>
            {
                CustomEvent.TrackEvent("TCPIPControlViewModel_ChangePortCommand");
                var tb = new TextBox();
                tb.Text = Port;
                await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback(), "Code_Input_Listen_Port".Translate(), tb, new WinUI3Helper.DialogButtonAction("Code_OK".Translate(),
                () =>
                {
                    var text = tb.Text;
                    if (text.IsNotEmptyItems())
                    {
                        // Both bounds are exclusive, so 2 through 65534 are accepted: "80" passes,
                        // while "1", "65535" and "abc" all lead to the invalid-format alert.
                        if (int.TryParse(text, out var port) && port > 1 && port < 65535)
                        {
                            Port = port.ToString();
                            CustomEvent.TrackEvent("TCPIPControlViewModel_ChangePortCommand", new Dictionary<string, string>()
                            {
                                {"Port",Port }
                            });
                        }
                        else
                        {
                            this.Alert("Code_Invalid_Port_Format".Translate());
                        }
                    }
                    else
                    {
                        this.Alert("Code_Port_CannotBe_Null".Translate());
                    }
                }));
            });

            StartCommand = new SimpleCommand((p) =>
            {
                try
                {
                    CustomEvent.TrackEvent("TCPIPControlViewModel_StartCommand", new Dictionary<string, string>());
                    // Stopping first lets a repeated Start rebind with the current folder, address
                    // and port.
                    _TCPIP.Stop();
                    _TCPIP.BasePath = BasePath;
                    // Copies the listener's IsRunning into this view model and raises the change
                    // so bound UI can follow the listener's state.
                    _TCPIP.PropertyChanged += (a, b) =>
                    {
                        if (b.PropertyName == nameof(_TCPIP.IsRunning))
                        {
                            IsRunnning = _TCPIP.IsRunning;
                            RaisePropertyChanged(nameof(IsRunnning));
                        }
                    };
                    // Values loaded in the constructor were only checked for being non-empty, so a
                    // malformed saved address or port makes Parse throw here. The exception is
                    // caught below and tracked, and the listener is not started.
                    _TCPIP.Start(System.Net.IPAddress.Parse(ListenIP), int.Parse(Port));
                }
                catch (Exception ex)
                {
                    ex.TrackError();
                }
            });

            StopCommand = new SimpleCommand((p) =>
            {
                try
                {
                    CustomEvent.TrackEvent("TCPIPControlViewModel_StopCommand", new Dictionary<string, string>());
                    _TCPIP.Stop();
                }
                catch (Exception ex)
                {
                    ex.TrackError();
                }
            });
        }


        public void Alert(string message)
        {

        }

        /// <summary>
        /// One listener instance for the life of this view model, reused by every Start and Stop.
        /// </summary>
        TCPIP _TCPIP = new TCPIP();


        private bool _IsRunnning;
        public bool IsRunnning
        {
            get => _IsRunnning;
            set => Set(ref _IsRunnning, value);
        }

        /// <summary>
        /// Every assignment also persists the path to settings and re-raises HasBasePath, since
        /// that property depends on it.
        /// </summary>
        string _basePath;
        public string BasePath
        {
            get { return _basePath; }
            set
            {
                Set(ref _basePath, value);
                appSettings.TCPIPBasePath = value;
                RaisePropertyChanged(nameof(HasBasePath));
            }
        }

        string _ListenIP = "0.0.0.0";
        public string ListenIP
        {
            get { return _ListenIP; }
            set
            {
                Set(ref _ListenIP, value);
                appSettings.TCPIPIP = value;
            }
        }

        /// <summary>
        /// Used when no port has been saved in settings.
        /// </summary>
        string _Port = "3320";
        public string Port
        {
            get { return _Port; }
            set
            {
                Set(ref _Port, value);
                appSettings.TCPIPPort = value;
            }
        }

        /// <summary>
        /// Checks the disk on every read, so a folder deleted after it was picked reads as false
        /// the next time this change is raised.
        /// </summary>
        public bool HasBasePath => BasePath.IsNotEmptyItems() && Directory.Exists(BasePath);

        public ICustomEvent CustomEvent { get; }

        /// <summary>
        /// Raising HasBasePath here makes bound UI recheck whether the saved folder still exists
        /// whenever the view is loaded.
        /// </summary>
        public override async Task LoadAsync()
        {
            CustomEvent.TrackEvent("TCPIPControlViewModel_LoadAsync", new Dictionary<string, string>());
            RaisePropertyChanged(nameof(HasBasePath));
        }
    }
}
