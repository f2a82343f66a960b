/*
 * Runs a subtitle search page where the user types a query, picks a local media file, or both. The
 * download command sends any query text to a caption hub endpoint built from base_url and fills
 * Messages with item view models from the JSON reply. For a selected file it hashes the file, asks
 * CaptionService for caption packages and saves each one. Picking a file also fills QueryText, so
 * both paths then run in turn. SelectedMediaFilePath and QueryText are the shared state that the
 * commands and the can-execute check read, and GetXamlRootCallback must be set before dialogs are
 * shown.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit;
using dalnefen.Toolkit.App;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Windows.Globalization;
using Windows.Storage.Pickers;
using Windows.System.UserProfile;


namespace WhisperUI.Apps.Downloader;

[Singleton]
public class SubhubPageViewModel : ViewModelBase
{
    /// <summary>
    /// Backed by _item; because DownloadNowCommand lists this property, a change here makes the
    /// command re-check whether it can run.
    /// </summary>
    public string SelectedMediaFilePath
    {
        get { return _item; }
        set { Set(nameof(SelectedMediaFilePath), ref _item, value); }
    }
    /// <summary>
    /// Matches by SessionID and removes only the first hit. With a null item the lookup compares
    /// against a null SessionID, so an entry whose SessionID is null would be removed.
    /// </summary>
    public void Delete(SubhubPageItemViewModel item)
    {
        var findItem = Messages.FirstOrDefault(c => c.SessionID == item?.SessionID);
        if (findItem != null) { Messages.Remove(findItem); }
    }

    void InitCommands()
    {
        // Opens the selected media file through GlobalApp; it does nothing while no file is
        // selected.
        this.PlaybackCommand = new SimpleCommand(async (param) =>
        {
            using var _ = CustomEvent.StartOp( nameof(SubhubPageViewModel) + "_" + nameof(PlaybackCommand));
            using var __ = this.MakeBusy();
            if (SelectedMediaFilePath.IsNotEmptyItems()) { await GlobalApp.OpenFileAsync(SelectedMediaFilePath); }
        });
        this.PickLocalFileCommand = new SimpleCommand(async (_) =>
        {
            using var __ = CustomEvent.StartOp( nameof(SubhubPageViewModel) + "_" + nameof(PickLocalFileCommand));

            try
            {
                // IsBusy is set by hand inside try/finally so it is cleared even if the picker
                // throws.
                IsBusy = true; await this.PickFileToUseAsync();
            }
            finally
            {
                IsBusy = false;
            }
        });
        // The two branches are independent, not either/or. Picking C:\v\movie.mkv sets QueryText
        // to "movie", so one run first searches the hub for "movie" and then does the hash-based
        // download. Only the query branch is wrapped in MakeBusy. Can-execute is true while either
        // value is non-empty.
        this.DownloadNowCommand = new XamlCommand<string>(async (param) =>
        {
            if (QueryText is string query && query.IsNotEmptyItems())
            {
                using var __ = this.MakeBusy();
                await StartDownloadAsync(query);
            }

            if (SelectedMediaFilePath.IsNotEmptyItems())
            {

                await this.StartDownloadAsync();
            }

        }, this, new string[] { nameof(QueryText), nameof(SelectedMediaFilePath) },
            new Func<object, bool>[] { (c) => QueryText.IsNotEmptyItems() || SelectedMediaFilePath.IsNotEmptyItems() });

        // Resets the query, the selected file, the result list and the selection, returning the
        // page to its empty state.
        this.CloseCommand = new XamlCommand<string>(async (_) =>
            {
                QueryText = string.Empty;
                SelectedMediaFilePath = string.Empty;
                Messages.Clear();
                SelectedItem = null;
            });

    }
    private async Task PickFileToUseAsync()
    {

        var fileOpenPicker = new FileOpenPicker
        {
            FileTypeFilter = { "*" },
        };
        GlobalApp.Initialize(fileOpenPicker);
        var theFile = await fileOpenPicker.PickSingleFileAsync();
        // The picker returns null when the user cancels, and then the current selection stays
        // unchanged.
        if (theFile != null)
        {
            SelectStorageFile(theFile);
        }
    }
    /// <summary>
    /// Files that fail GlobalApp.IsAvailable are ignored without any message. An accepted file also
    /// replaces QueryText with its name without extension.
    /// </summary>
    public void SelectStorageFile(Windows.Storage.StorageFile theFile)
    {
        if (theFile != null)
        {
            if (GlobalApp.IsAvailable(theFile))
            {
                SelectedMediaFilePath = theFile.Path;
                QueryText = Path.GetFileNameWithoutExtension(theFile.Path);
                RaisePropertyChanged(nameof(SelectedMediaFilePath));
            }
        }
    }
    string _item;

    /// <summary>
    /// Read from settings on every access, so a changed host applies to the next request.
    /// </summary>
    public static string base_url => AppGlobalSettings.CaptionHubHost + "/api/hub";
    public Dictionary<string, Frame> Frames = new();



    string _query;


    public SimpleCommand PlaybackCommand;
    public SimpleCommand PickLocalFileCommand;

    SubhubPageItemViewModel _selectedItem;
    public SubhubPageItemViewModel SelectedItem
    {
        get { return _selectedItem; }
        set { Set(nameof(SelectedItem), ref _selectedItem, value); }
    }
    /// <summary>
    /// The first preferred user language decides first, with any tag containing "zh" giving "chn".
    /// A non-empty app override then wins if it contains "zh" or "en", and any other override keeps
    /// the user-preference result. For example, user "zh-Hans-CN" with override "en-US" gives false
    /// and "eng".
    /// </summary>
    public static bool IsChinaLanguage(out string lang)
    {
        var isChina = false;
        var userLang = GlobalizationPreferences.Languages[0];
        var language = "eng";
        if (userLang.Contains("zh"))
        {
            language = "chn";
            isChina = true;
        }

        if (!string.IsNullOrEmpty(ApplicationLanguages.PrimaryLanguageOverride))
        {
            if (ApplicationLanguages.PrimaryLanguageOverride.Contains("zh"))
            {
                language = "chn";
                isChina = true;
            }
            else if (ApplicationLanguages.PrimaryLanguageOverride.Contains("en"))
            {
                language = "eng";
                isChina = false;
            }
        }

        lang = language;
        return isChina;
    }
    /// <summary>
    /// Returns false when no file is selected or no packages come back, and true once packages are
    /// returned, whatever number of them is saved.
    /// </summary>
    private async Task<bool> StartDownloadAsync()
    {

        if (SelectedMediaFilePath.IsNotEmptyItems())
        {
            // One content hash of the media file fills both hash fields of the request, and the Id
            // is a stable hash of the path, so the same path always yields the same Id.
            var shooterHash = File.OpenRead(SelectedMediaFilePath).GetShooterHashString();
            var captionRequest = new CaptionService.CaptionRequest
            {
                Id = SelectedMediaFilePath.GetStringStableHashCode().ToString(),
                displayName = Path.GetFileNameWithoutExtension(SelectedMediaFilePath),
                isAudioOnly = Path.GetExtension(SelectedMediaFilePath).IsAudioType(),
                languageTag = AppGlobalSettings.LanguageIso6392,
                musicTitle = Path.GetFileNameWithoutExtension(SelectedMediaFilePath),
                opensubtitleHash = shooterHash,
                shooterHash = shooterHash
            };


           var packages= await new CaptionService(captionRequest).DownloadCaptionsAsync();
           if (packages.IsNotEmptyItems())
           {
               // On this flag every package gets its own save picker; cancelling one picker skips
               // only that package.
               if (AppGlobalSettings.IsSkiaMacOSApp)
               {
                   foreach (var package in packages)
                   {
                       var hash = package.Stream.GetShooterHashString().GetStringStableHashCode();

                       if (package.Stream!= null)
                       {
                           // The name is displayName, then a hash of the caption content, then the
                           // file type with its dots trimmed. For example, "movie", 12345 and
                           // ".srt" give "movie.12345.srt", so different captions for one video
                           // get distinct names.
                           var suggestedFileName = $"{captionRequest.displayName }" + $".{hash}." + package.FileType?.Trim('.');
                           var picker = new FileSavePicker();
                           var suggestedFileNameWithNoPath = Path.GetFileName(suggestedFileName);
                           if (suggestedFileNameWithNoPath.IsNotEmptyItems())
                           {
                               picker.SuggestedFileName = suggestedFileNameWithNoPath;
                           }
                           GlobalApp.Initialize(picker);
                           // The only type choice offered is the extension of the suggested name,
                           // such as ".srt".
                           picker.FileTypeChoices.Add("subtitle", new List<string>() { Path.GetExtension(suggestedFileName) });
                           var theFile = await picker.PickSaveFileAsync();
                           if (theFile != null)
                           {
                               await File.WriteAllBytesAsync(theFile.Path, package.Stream.ToArray());
                           }

                       }
                   }
               }
               else
               {
                   // Captions are written beside the media file; File.WriteAllBytesAsync
                   // overwrites an existing file with the same name.
                   var location = new FileInfo(SelectedMediaFilePath).Directory.FullName;
                   foreach (var package in packages)
                   {
                       var hash = package.Stream.GetShooterHashString().GetStringStableHashCode();

                       if (package.Stream != null && location.IsNotEmptyItems())
                       {

                           await File.WriteAllBytesAsync(System.IO.Path.Combine(location, $"{captionRequest.displayName }" + $".{hash}." + package.FileType?.Trim('.')), package.Stream.ToArray());
                       }
                   }

                   // The count shown is packages.Length, which includes any package skipped for a
                   // null stream. The dialog button opens the folder only if it still exists.
                   await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback.Invoke(), Extension.Translate("WM_SubtitleFounded_Part1"), $"{packages.Length}", new(Extension.Translate("SCORPIOX_Code_OpenFolder"), async () => { if (Directory.Exists(location)) { await GlobalApp.OpenFileAsync(location); } }));
               }

               return true;
           }
        }
        else { return false; }

        return false;
    }

    public XamlCommand<string> DownloadNowCommand;
    public XamlCommand<string> CloseCommand;

    readonly IYtDlpDownloader downloadManager;
    readonly IDeviceInfoProvider deviceInfoProvider;
    /// <summary>
    /// Searches the hub by name. The query is escaped with Uri.EscapeDataString, and the method is
    /// sent as the enum's integer value. Returns false only for an empty link; a search that finds
    /// nothing still returns true.
    /// </summary>
    private async Task<bool> StartDownloadAsync(string link)
    {
        if (link.IsNotEmptyItems())
        {
            var url = $"{base_url}?method={(int)SCORPIOPlayerAPIMethod.SubHub}&name={Uri.EscapeDataString(link)}&lang={AppGlobalSettings.LanguageIso6392}&InstalledID={AppGlobalSettings.InstalledID}&source={deviceInfoProvider.PackageName}";


            var requestJson = await dalnefen.ScorpioPlayer.Core.Extension.GetUrlStringAsync(url); ;
            // The old results and selection are cleared before the reply is checked, so an empty
            // reply leaves an empty list along with the not-found dialog.
            this.Messages.Clear();
            SelectedItem = null;
            if (requestJson.IsNotEmptyItems())
            {
                // One token source is shared by every item from this search.
                var cts = new CancellationTokenSource();
                var text = requestJson;
                var localSubtitleSelection = JsonConvert.DeserializeObject<SubtitleSelection[]>(text);
                if (localSubtitleSelection.IsNotEmptyItems())
                {

                    // Each item carries the media path selected at search time. Its title is the
                    // subtitle's File value.
                    Messages.AddRange(localSubtitleSelection.Select(c => new SubhubPageItemViewModel { SubtitleSelectionItem = c, CancellationToken = cts ,DeviceInfoProvider = this.deviceInfoProvider,Source= this.GetXamlRootCallback?.Invoke(),Title = c.File, SelectedVideoFilePath= this.SelectedMediaFilePath  }));
                }


            }
            else { await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback.Invoke(), Extension.Translate("WM_SubtileNotFound")); }

            return true;
        }

        return false;
    }

    public string QueryText
    {
        get { return _query; }
        set { Set(nameof(QueryText), ref _query, value); }
    }

    public INavigation Navigation { get; }
    public ICustomEvent CustomEvent { get; }
    /// <summary>
    /// Called without a null check when a dialog is shown, so the view must assign it first. Item
    /// creation uses ?. and tolerates it being unset.
    /// </summary>
    public Func<Microsoft.UI.Xaml.XamlRoot> GetXamlRootCallback;
    public SubhubPageViewModel(ICustomEvent customEvent, INavigation navigation, IDeviceInfoProvider deviceInfoProvider)
    {
        
        // The command lambdas read CustomEvent only when they run, so creating them before the
        // dependencies are assigned is fine.
        InitCommands();
        UseLocalDispather = true;
        CustomEvent = customEvent; Navigation = navigation;this.deviceInfoProvider = deviceInfoProvider;
    }

    public ObservableCollection<SubhubPageItemViewModel> Messages = new ObservableCollection<SubhubPageItemViewModel>();

    public override async Task LoadAsync()
    {
    }
}
