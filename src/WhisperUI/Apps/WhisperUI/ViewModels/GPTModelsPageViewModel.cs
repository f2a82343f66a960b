/*
 * Shows a list of model entries described by the runtime config gptmodels.json and keeps their
 * availability in step with the models folder. On the first load, LoadAsync queries the host's
 * /api/llama/paths endpoint and, when it gets a non-empty reply, builds items sorted by size. It
 * wires each item's Clicked event either to select the model or to offer a download dialog. Later
 * loads only point the existing items at the current folder and recheck them. After either path,
 * .gguf files in the folder that are not yet listed are added as custom entries, and
 * IsServerActive is announced.
 */
using System.Collections.ObjectModel;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI.Apps.WhisperUI {

    [Singleton]
    public class GPTModelsPageViewModel : ViewModelBase {
        public SimpleCommand EditorCommand;
        public SimpleCommand StopCommand;
        public SimpleCommand RecodingCommand;
        /// <summary>
        /// Set by the view so that dialogs created here can be attached to a XamlRoot; it is called
        /// with ?., so if it is unset, XamlRoot stays null.
        /// </summary>
        public Func<XamlRoot> GetXamlRootCallback;
        public INavigation Navigation { get; }

        private WhisperModelViewModel _item;

        /// <summary>
        /// Stays unassigned until LoadAsync builds the list; each later LoadAsync checks it to
        /// choose between building and refreshing.
        /// </summary>
        private ObservableCollection<WhisperModelViewModel> _models;
        private ObservableCollection<string> _texts = [];
        private readonly ICustomEvent customEvent;

        public GPTModelsPageViewModel(INavigation navigation, ICustomEvent customEvent) {
            this.Navigation = navigation;
            this.customEvent = customEvent;
            this.UseLocalDispather = true;
            this.InitCommands();

        }
        private void InitCommands() {
            this.RecodingCommand = new(async _ => {
                try {
                    this.IsBusy = true;
                } finally {
                    this.IsBusy = false;
                }
            });
            this.StopCommand = new(async _ => {
                try {
                    this.IsBusy = true;
                } finally {
                    this.IsBusy = false;
                }
            });

            this.EditorCommand = new(async _ => {
                try {
                    this.IsBusy = true;
                    this.Navigation.Navigate(typeof(EditorPage));
                } finally {
                    this.IsBusy = false;
                }
            });



        }
        public WhisperModelViewModel SelectedItem {
            get => this._item;
            set => this.Set(nameof(this.SelectedItem), ref this._item, value);
        }

        public ObservableCollection<WhisperModelViewModel> Models {
            get => this._models;
            set => this.Set(nameof(this.Models), ref this._models, value);
        }
        public ObservableCollection<string> Texts {
            get => this._texts;
            set => this.Set(nameof(this.Texts), ref this._texts, value);
        }

        public override async Task LoadAsync() {
            // The value MakeBusy returns is disposed when the method exits, whether it returns or
            // throws, so it spans the whole load.
            using var _ = this.MakeBusy();
            using (this.customEvent.StartOp($"{nameof(GPTModelsPageViewModel)}_LoadAsync")) {

                if (this.Models.IsEmptyItems()) {


                    // On the first load, this reply gates everything: an empty reply skips
                    // building the list, so Models stays unset.
                    var s = await $"{GlobalApp.Host}/api/llama/paths".GetUrlStringAsync();
                    if (s.IsNotEmptyItems()) {
                        this.IsServerActive = s.IsNotEmptyItems();

                        var paths = s.FromJSONObject<LlamaPaths>();

                        // The model catalogue comes from the runtime configs under the key
                        // gptmodels.json, not from the server reply.
                        var rjs = SystemHelper.TryGetValue(RuntimeService.RuntimeConfigs, "gptmodels.json");
                        if (rjs.IsNotEmptyItems()) {
                            var folder = AppGlobalSettings.LlamaModelsFolder;
                            var info = rjs.FromJSONObject<WhisperModelInfo>();
                            // Each catalogue entry becomes a view model pointing at the current
                            // models folder; ordering by Item.Size puts the smallest first, e.g.
                            // sizes 500, 100 and 300 become 100, 300, 500.
                            var items = info.models.Select(c => new WhisperModelViewModel {
                                Item = c,
                                WhisperModelsFolder = folder,
                                ShooterHash = true,
                            }).OrderBy(c => c.Item.Size).ToList();
                            foreach (var item in items) {
                                // The handler captures item and the local items list. Clicking an
                                // available model selects it; clicking any other model opens a
                                // download dialog. Handlers are attached before Models is
                                // assigned.
                                item.Clicked += async (a, b) => {

                                    this.customEvent.TrackEvent($"ClickModel", new() { ["Size"] = item.Size, ["Name"] = item.Item.Name, ["IsAvailable"] = item.IsAvailable.ToString() });
                                    if (item.IsAvailable) {
                                        // The choice is stored in settings and ModelFilePathForLLM
                                        // is cleared; every item then raises IsSelected so bound
                                        // views re-read it after the change.
                                        AppGlobalSettings.WhisperModelName = item.Item.Name;
                                        AppGlobalSettings.ModelFilePathForLLM = string.Empty;
                                        items.ForEach(c => c.RaisePropertyChanged(nameof(c.IsSelected)));
                                        this.SelectedItem = item;
                                    } else {

                                        // Telemetry properties for the dialog. The finally below
                                        // sends them even if the lookup, dialog or download
                                        // throws; ContentDialogResult is added only once the
                                        // dialog returns.
                                        var eh = new Dictionary<string, string> { ["Size"] = item.Size, ["Name"] = item.Item.Name, ["IsAvailable"] = item.IsAvailable.ToString() };

                                        try {

                                            // Each source is the first catalogue entry containing
                                            // the given host string; either may be null, and its
                                            // dialog button is set only when it is non-empty.
                                            var urls = info.sources.FirstOrDefault(c => c.Contains("huggingface.co"));
                                            var cnurl = info.sources.FirstOrDefault(c => c.Contains("lorrovex.com"));

                                            var dialog = new ContentDialog();

                                            // XamlRoot must be set in the case of a ContentDialog running in a Desktop app
                                            dialog.XamlRoot = this.GetXamlRootCallback?.Invoke();
                                            dialog.Style = Application.Current.Resources["DefaultContentDialogStyle"] as Style;
                                            dialog.Title = Extension.Translate("DownloadThisModel");

                                            string modelUrl = null;

                                            if (urls.IsNotEmptyItems()) {
                                                try {
                                                    this.IsBusy = true;
                                                    // The first source is combined with the lower-cased
                                                    // model name, e.g. name Model-7B.gguf is appended as
                                                    // model-7b.gguf, and resolved with GetRealUrlAsync.
                                                    var realUrl = await $"{urls}{item.Item.Name.ToLowerInvariant()}".GetRealUrlAsync();
                                                    if (realUrl.IsNotEmptyItems() && Uri.TryCreate(realUrl, UriKind.Absolute, out var uri) && uri.PathAndQuery.IsNotEmptyItems() && uri.PathAndQuery.Length > 1) {
                                                        modelUrl = realUrl;
                                                        dialog.PrimaryButtonText = "huggingface.co";
                                                    }

                                                } finally {
                                                    // IsBusy covers only the address lookup, not the
                                                    // dialog that follows.
                                                    this.IsBusy = false;
                                                }
                                            }
                                            if (cnurl.IsNotEmptyItems()) {
                                                dialog.SecondaryButtonText = "lorrovex.com";
                                            }

                                            dialog.CloseButtonText = Extension.Translate("Cancel");
                                            // In a ContentDialog, a button whose text is left
                                            // empty is not shown, so Primary can be the default
                                            // yet absent.
                                            dialog.DefaultButton = ContentDialogButton.Primary;
                                            dialog.Content = $"{item.Item.Name} ({item.Size})";



                                            // The primary choice downloads with the first source
                                            // and the secondary with the second. Both pass
                                            // modelUrl, which stays null when the lookup was
                                            // skipped or rejected.
                                            var result = await dialog.ShowAsync();

                                            /// The user clicked the CloseButton, pressed MENU, or pressed ESC
                                            if (result == ContentDialogResult.None) {
                                                eh["ContentDialogResult"] = result.ToString();
                                            } else if (result == ContentDialogResult.Primary) {
                                                eh["ContentDialogResult"] = result.ToString();
                                                await item.DownloadAsync(urls, modelUrl);
                                            } else if (result == ContentDialogResult.Secondary) {
                                                eh["ContentDialogResult"] = result.ToString();
                                                await item.DownloadAsync(cnurl, modelUrl);
                                            }




                                        } finally {
                                            this.customEvent.TrackEvent($"DownloadThisModel", eh);
                                        }


                                    }

                                };

                            }

                            // Models is assigned a new collection copied from items before
                            // availability is checked; the checks then run one item at a time in
                            // sorted order.
                            this.Models = [.. items];

                            foreach (var item in items) {
                                await item.UpdateAvailableAsync();
                            }

                        }
                    }


                } else {
                    // On later loads, this reply only sets IsServerActive. Each item is pointed at
                    // the current LlamaModelsFolder, which may have changed since the first load,
                    // and rechecked.
                    var pathsStr = await $"{GlobalApp.Host}/api/llama/paths".GetUrlStringAsync();
                    if (this.Models.IsNotEmptyItems()) {
                        foreach (var item in this.Models) {
                            item.WhisperModelsFolder = AppGlobalSettings.LlamaModelsFolder;
                            await item.UpdateAvailableAsync();
                        }
                    }

                    this.IsServerActive = pathsStr.IsNotEmptyItems();


                }
                // Custom entries are added only when a list exists and the configured folder
                // exists on disk.
                if (this.Models.IsNotEmptyItems()) {
                    var customfolder = AppGlobalSettings.LlamaModelsFolder;
                    if (customfolder is not null && customfolder.IsNotEmptyItems() && Directory.Exists(customfolder)) {
                        var files = Directory.GetFiles(customfolder);
                        foreach (var file in files) {
                            var fi = new FileInfo(file);
                            // The extension is lower-cased first, so .GGUF qualifies. The name
                            // check runs against Models, which keeps custom entries from earlier
                            // loads, so repeated loads do not add the same file twice.
                            if (fi.Extension.ToLower().Contains("gguf") && !this.Models.Any(c => c.Item.Name.IsEqualToInsensitive(fi.Name)) is true) {
                                var newItem = new WhisperModelViewModel {
                                    Item = new WhisperModel {
                                        Name = fi.Name,
                                        Size = fi.Length
                                    },
                                    ShooterHash = true,
                                    WhisperModelsFolder = customfolder,
                                    IsCustom = true,
                                    Icon = "FilePicker.png"
                                };
                                // A click on a custom entry only selects it when available; there
                                // is no download path. Models is copied with ToList because
                                // ForEach is a List method.
                                newItem.Clicked += ((a, b) => {

                                    this.customEvent.TrackEvent($"ClickModel", new() { ["Size"] = newItem.Size, ["Name"] = newItem.Item.Name, ["IsAvailable"] = newItem.IsAvailable.ToString(), ["IsCustom"] = newItem.IsCustom.ToString() });
                                    if (newItem.IsAvailable) {
                                        AppGlobalSettings.WhisperModelName = newItem.Item.Name;
                                        AppGlobalSettings.ModelFilePathForLLM = string.Empty;
                                        this.Models.ToList().ForEach(c => c.RaisePropertyChanged(nameof(c.IsSelected)));
                                        this.SelectedItem = newItem;
                                    }

                                });
                                // Availability is checked before the entry joins the list.
                                await newItem.UpdateAvailableAsync();
                                this.Models.Add(newItem);
                            }
                        }
                    }
                }

                // IsServerActive is a plain auto-property with no change notification of its own,
                // so it is announced explicitly once per load.
                this.RaisePropertyChanged(nameof(this.IsServerActive));


            }

        }
        public bool IsServerActive { get; set; }
    }
}
