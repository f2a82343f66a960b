/*
 * Lists the speech models from the `whispermodels.json` runtime config and handles what happens
 * when one is clicked. On the first `LoadAsync` it pings the local server's whisper options
 * endpoint. It then builds one `WhisperModelViewModel` per catalog entry, attaches a `Clicked`
 * handler to each, publishes the list and checks each item's availability in turn. Later loads
 * only recheck the existing items and ping the server again. Clicking a model shows an upgrade
 * prompt if a feature flag marks it as too large for an unlicensed user. Otherwise an available
 * model becomes the selected one, and a missing model gets a dialog offering a download source.
 */
using System.Collections.ObjectModel;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Humanizer;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using WinUIEx;

namespace WhisperUI;

[Singleton]
public class ModelsPageViewModel : dalnefen.Toolkit14.ViewModelBase
{
    private WhisperModelViewModel _item;
    private ObservableCollection<WhisperModelViewModel> _models;

    /// <summary>
    /// Telemetry sink used for the operation scope in `LoadAsync` and for the click and dialog
    /// events.
    /// </summary>
    private readonly ICustomEvent customEvent;

    public INavigation Navigation { get; }

    public ModelsPageViewModel(INavigation navigation, ICustomEvent customEvent)
    {
        Navigation = navigation;
        this.customEvent = customEvent;
        UseLocalDispather = true;
        // Commands are created in the constructor so the public fields are non-null before any
        // view binds to them.
        InitCommands();
    }

    /// <summary>
    /// Initialized at declaration so `Texts` is never null at first, unlike `_models`, which stays
    /// unset until `LoadAsync` builds the list.
    /// </summary>
    private ObservableCollection<string> _texts = new();

    private void InitCommands()
    {
        RecodingCommand = new XamlCommand<string>(async c =>
         {
             try
             {
                 IsBusy = true;
             }
             finally
             {
                 IsBusy = false;
             }
         });
        StopCommand = new XamlCommand<string>(async c =>
         {
             try
             {
                 IsBusy = true;
             }
             finally
             {
                 IsBusy = false;
             }
         });
        EditorCommand = new XamlCommand<string>(async (c) =>
         {
         });
    }

    public XamlCommand<string> EditorCommand;
    public XamlCommand<string> StopCommand;
    public XamlCommand<string> RecodingCommand;
    /// <summary>
    /// Set by the view so the dialogs built here can get a `XamlRoot`; if it is unset, the `?.`
    /// passes null as the `XamlRoot`.
    /// </summary>
    public Func<XamlRoot> GetXamlRootCallback;

    public WhisperModelViewModel SelectedItem
    {
        get => _item;
        set => Set(ref _item, value);
    }

    public ObservableCollection<WhisperModelViewModel> Models
    {
        get => _models;
        set => Set(ref _models, value);
    }

    public ObservableCollection<string> Texts
    {
        get => _texts;
        set => Set(ref _texts, value);
    }

    /// <summary>
    /// Plain auto-property with no change notification of its own; `LoadAsync` raises
    /// `PropertyChanged` for it once at the end.
    /// </summary>
    public bool IsServerActive
    {
        get;
        set;
    }

    public async override Task LoadAsync()
    {
        // Both scopes are disposed when the method leaves, including when a request or await
        // throws.
        using var _ = MakeBusy();
        using var __ = customEvent.StartOp("ModelsPageViewModel_LoadAsync");
        {
            // The first branch builds the list from scratch; the else branch only refreshes items
            // that already exist.
            if (this.Models.IsEmptyItems())
            {
                // The response is discarded, so only reaching the server matters; if the request
                // throws, the exception leaves `LoadAsync` and `IsServerActive` stays unchanged.
                await (GlobalApp.Host + "/api/whisper/options?whisper=" + System.Uri.EscapeDataString(NativeResource.WhisperCppMainExe)).GetUrlStringAsync();
                IsServerActive = true;
                // If the config entry is missing or empty, nothing is built and `Models` keeps its
                // previous value.
                var json = RuntimeService.RuntimeConfigs.TryGetValue("whispermodels.json");
                if (json.IsNotEmptyItems())
                {
                    var info = json.FromJSONObject<WhisperModelInfo>();
                    // Sorted by raw byte size in ascending order, so the smallest model is listed
                    // first.
                    var items = info.models.Select(c =>
                    {
                        return new WhisperModelViewModel { Item = c, WhisperModelsFolder = AppGlobalSettings.LlamaModelsFolder };
                    }).OrderBy(c => c.Item.Size).ToList();
                    foreach (var item in items)
                    {
                        // The handler closes over `items` and `info`, so every click sees the
                        // whole list and the catalog's download sources.
                        item.Clicked += async (a, b) =>
                        {
                            customEvent.TrackEvent("ClickModel", new Dictionary<string, string> { ["Size"] = item.Size, ["Name"] = item.Item.Name, ["IsAvailable"] = item.IsAvailable.ToString() });

                            // Zero means there is no size gate; a missing flag, a non-numeric flag
                            // or a value of zero or below leaves it at zero.
                            var buyProMinSizeMB = 0;
                            var flag = extensionfeatureflag.GetFeatureFlag("BuyProMinSizeMB");
                            if (flag != null && int.TryParse(flag, out var minSize) && minSize > 0)
                            {
                                buyProMinSizeMB = minSize;
                            }

                            // Worked example: a flag of "500" gives 500 × 1024 × 1024 =
                            // 524,288,000 bytes. A 600,000,000-byte model is then over the limit
                            // and gets the prompt, unless a license is active.
                            if (buyProMinSizeMB > 0 && item.Item.Size > buyProMinSizeMB.Megabytes().Bytes && !AppGlobalSettings.IsLicenseActive)
                            {
                                var eventProperties_ = new Dictionary<string, string> { ["Size"] = item.Size, ["Name"] = item.Item.Name, ["IsAvailable"] = item.IsAvailable.ToString() };
                                try
                                {
                                    var dialog = new ContentDialog
                                    {
                                        XamlRoot = GetXamlRootCallback?.Invoke(),
                                        Style = (Application.Current.Resources["DefaultContentDialogStyle"] as Style)!,
                                        Title = "UpgradeToProVersion".Translate(),
                                        PrimaryButtonText = "UpgradeToProVersionTakeMeThere".Translate(),
                                        CloseButtonText = "Cancel".Translate(),
                                        DefaultButton = ContentDialogButton.Primary,
                                        Content = $"{item.Item.Name} ({item.Size})"
                                    };
                                    // Whatever button is pressed, the handler returns afterwards
                                    // without selecting the model; the `finally` still records the
                                    // event if `ShowAsync` throws.
                                    var result = await dialog.ShowAsync();
                                    switch (result)
                                    {
                                        case ContentDialogResult.None:
                                            eventProperties_["ContentDialogResult"] = "None";
                                            break;
                                        case ContentDialogResult.Primary:
                                            eventProperties_["ContentDialogResult"] = "Primary";
                                            break;
                                        case ContentDialogResult.Secondary:
                                            eventProperties_["ContentDialogResult"] = "Secondary";
                                            break;
                                    }
                                }
                                finally
                                {
                                    customEvent.TrackEvent("UpgradeToProVersion", eventProperties_);
                                }
                                return;
                            }

                            // `IsSelected` on each item is computed from
                            // `AppGlobalSettings.WhisperModelName`. So after saving the name,
                            // every item re-raises that property so the view updates the old and
                            // the new selection.
                            if (item.IsAvailable)
                            {
                                AppGlobalSettings.WhisperModelName = item.Item.Name;
                                items.ForEach(c =>
                                {
                                    c.RaisePropertyChanged(nameof(item.IsSelected));
                                });
                                this.SelectedItem = item;
                                WhisperUITools.UpdateModelInfo();
                            }
                            else
                            {
                                var eventProperties_ = new Dictionary<string, string> { ["Size"] = item.Size, ["Name"] = item.Item.Name, ["IsAvailable"] = item.IsAvailable.ToString() };
                                try
                                {
                                    // Sources are matched by substring. When a source is absent,
                                    // its button text is left unset and WinUI does not show that
                                    // button.
                                    var huggingFaceSource = info.sources.FirstOrDefault(c => c.Contains("huggingface.co"));
                                    var mirrorSource = info.sources.FirstOrDefault(c => c.Contains("models-mirror.example"));
                                    var dialog = new ContentDialog
                                    {
                                        XamlRoot = GetXamlRootCallback?.Invoke(),
                                        Style = (Application.Current.Resources["DefaultContentDialogStyle"] as Style)!,
                                        Title = "DownloadThisModel".Translate()
                                    };
                                    if (huggingFaceSource.IsNotEmptyItems())
                                    {
                                        dialog.PrimaryButtonText = "huggingface.co";
                                    }
                                    if (mirrorSource.IsNotEmptyItems())
                                    {
                                        dialog.SecondaryButtonText = "models-mirror.example";
                                    }
                                    dialog.CloseButtonText = "Cancel".Translate();
                                    dialog.DefaultButton = ContentDialogButton.Primary;
                                    dialog.Content = $"{item.Item.Name} ({item.Size})";
                                    var result = await dialog.ShowAsync();
                                    switch (result)
                                    {
                                        case ContentDialogResult.None:
                                            eventProperties_["ContentDialogResult"] = "None";
                                            break;
                                        case ContentDialogResult.Primary:
                                            eventProperties_["ContentDialogResult"] = "Primary";
                                            // `DownloadAsync` appends the model name directly to
                                            // this source string, so the source's own trailing
                                            // separator decides the final URL.
                                            await item.DownloadAsync(huggingFaceSource);
                                            break;
                                        case ContentDialogResult.Secondary:
                                            eventProperties_["ContentDialogResult"] = "Secondary";
                                            await item.DownloadAsync(mirrorSource);
                                            break;
                                    }
                                }
                                finally
                                {
                                    customEvent.TrackEvent("DownloadThisModel", eventProperties_);
                                }
                            }
                        };
                    }
                    // The list is published before hashing starts, so it appears at once while
                    // each item's availability is filled in one after another.
                    this.Models = new ObservableCollection<WhisperModelViewModel>(items);

                    foreach (var item in items)
                    {
                        await item.UpdateAvailableAsync();
                    }
                }
            }
            else
            {
                // This branch rechecks availability before pinging the server, the reverse of the
                // first-load order.
                foreach (var item in this.Models)
                {
                    await item.UpdateAvailableAsync();
                }

                await (GlobalApp.Host + "/api/whisper/options?whisper=" + System.Uri.EscapeDataString(NativeResource.WhisperCppMainExe)).GetUrlStringAsync();
                IsServerActive = true;
            }
            RaisePropertyChanged(nameof(IsServerActive));
        }
    }
}
