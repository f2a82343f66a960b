/*
 * Installs or removes a service through the object returned by httpStartServer.GetCreateNssm and
 * reflects its state in Installed. ToggleInstallCommand picks install or uninstall from the
 * current Installed value, then polls LoadAsync until that value flips or six tries pass.
 * Depending on the final value, it then either cancels and restarts the server through
 * TryStartAsync or calls StartServerAsync. Failures reported by these calls appear as dialogs on
 * the XamlRoot supplied by GetXamlRootCallback. ToggleCommand only navigates to EditorPage.
 */
using dalnefen.Toolkit14;
using H.NotifyIcon;
using Microsoft.UI.Xaml;
using System.Collections.ObjectModel;

namespace WhisperUI.Apps.WhisperUI
{
    public class NssmControlViewModel : ViewModelBase
    {
        public SimpleCommand ToggleCommand, ToggleInstallCommand;
        /// <summary>
        /// Supplies the XamlRoot that every error dialog is shown on, so it must be set before a
        /// toggle can report an error.
        /// </summary>
        public Func<XamlRoot> GetXamlRootCallback;
        private WhisperModelViewModel _item;
        private ObservableCollection<string> _texts = new();
        private ObservableCollection<BuyProSimple> _models;

        private readonly ICustomEvent customEvent;
        private readonly IHttpStartServer httpStartServer;

        public INavigation Navigation { get; }

        public NssmControlViewModel(INavigation navigation, ICustomEvent customEvent, IHttpStartServer httpStartServer)
        {
            this.Navigation = navigation;
            this.customEvent = customEvent;
            this.httpStartServer = httpStartServer;
            UseLocalDispather = true;
            InitCommands();
        }

        /// <summary>
        /// Read straight from GlobalApp.Host on each get, with no change notification.
        /// </summary>
        public string AppHost
        {
            get
            {
                return GlobalApp.Host;
            }
        }

        private void InitCommands()
        {
            ToggleInstallCommand = new SimpleCommand(async (_) =>
            {
                using var c = customEvent.StartOp("NssmControlViewModel_ToggleInstallCommand");

                try
                {
                    IsBusy = true;

                    // The branch follows the last value LoadAsync stored, not a fresh query.
                    if (Installed)
                    {
                        // uninstall
                        await httpStartServer.GetCreateNssm().StopUninstall(async (c) =>
                        {
                            // Here c is the callback's argument carrying Message and Error, and it
                            // shadows the outer operation scope c.
                            await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), c.Message, c.Error);
                        });
                    }
                    else
                    {
                        var nssm = httpStartServer.GetCreateNssm();
                        // A null result means no install is attempted, and the user sees a
                        // translated dialog about the listen port instead.
                        if (nssm == null)
                        {
                            await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), "MustCustomListenPortTitle".Translate(), "MustCustomListenPortDescription".Translate());
                        }
                        else
                        {
                            await nssm.Install(async (c) =>
                            {
                                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), c.Message, c.Error);
                            });
                        }
                    }

                    // Polls at most six times, one second apart, so the wait is about six seconds
                    // at most. If the change shows on the second poll, the loop breaks after about
                    // two seconds.
                    for (int i = 0; i < 6; i++)
                    {
                        await Task.Delay(1000);
                        // Each poll compares against the value seen just before it, so the loop
                        // stops on the first change.
                        var oldInstalled = this.Installed;
                        await LoadAsync();
                        if (oldInstalled != this.Installed)
                        {
                            break;
                        }
                    }
                    // The final Installed decides the restart path whether or not the polling saw
                    // a change.
                    if (Installed)
                    {
                        // The running server is cancelled first, so TryStartAsync starts from a
                        // stopped state.
                        await httpStartServer.CancelAsync();
                        await httpStartServer.TryStartAsync(async (c) =>
                        {
                            await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), c.Message, c.Error);

                        });
                    }
                    else
                    {
                        await httpStartServer.StartServerAsync();
                    }
                }
                finally
                {
                    IsBusy = false;

                }
            });
            // Navigates to EditorPage. IsBusy is set and cleared around this synchronous call.
            ToggleCommand = new SimpleCommand((_) =>
            {
                using var c2 = customEvent.StartOp("NssmControlViewModel_ToggleCommand");
                try
                {
                    IsBusy = true;

                    Navigation.Navigate(typeof(EditorPage));
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// A plain auto-property, so changing it raises no notification.
        /// </summary>
        public string ToggleInstallLabel { get; set; }
        public WhisperModelViewModel SelectedItem
        {
            get => _item;
            set
            {
                Set(ref _item, value);
            }
        }

        public ObservableCollection<BuyProSimple> Models
        {
            get => _models;
            set
            {
                Set(ref _models, value);
            }
        }

        public ObservableCollection<string> Texts
        {
            get => _texts;
            set
            {
                Set(ref _texts, value);
            }
        }

        /// <summary>
        /// Has no notification of its own. LoadAsync raises PropertyChanged after assigning it.
        /// </summary>
        public bool Installed { get; set; }

        /// <summary>
        /// Queries the install state only when GetCreateNssm returns an object; otherwise Installed
        /// keeps its old value. Exceptions are tracked through customEvent and not rethrown, so a
        /// failed query also leaves Installed unchanged, and the polling loop treats that as no
        /// change.
        /// </summary>
        public override async Task LoadAsync()
        {
            using var c1 = MakeBusy();
            using var c2 = customEvent.StartOp("NssmControlViewModel_LoadAsync");
            try
            {
                var nssm = httpStartServer.GetCreateNssm();
                if (nssm != null)
                {
                    Installed = await nssm.IsInstalledAsync();
                    RaisePropertyChanged(nameof(Installed));
                }
            }
            catch (Exception msg)
            {
                customEvent.TrackError(msg);
            }
        }
    }
}
