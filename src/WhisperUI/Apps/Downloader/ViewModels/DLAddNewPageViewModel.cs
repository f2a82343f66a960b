/*
 * Backs a page where the user types a link or picks a torrent or metalink file, then starts a
 * download now or queues it for later. The browse commands open a file picker, read the chosen
 * file and keep it only when its contents suit that command. Setting the file refreshes the flag
 * and label derived from its name. Both download commands are enabled when QueryText is non-empty
 * or a file is held, and both go through StartDownloadAsync, which prefers the typed text over the
 * file. For a file it tries raw torrent bytes, then metalink contents, then a magnet link.
 */
using Microsoft.ML.OnnxRuntimeGenAI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Animation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Security.Credentials.UI;
using Windows.Security.Cryptography;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;
using Windows.UI;
using dalnefen.Toolkit14;
using WhisperUI;
using WhisperUI.Apps.Downloader;
using Whisper.net;
using Whisper.net.Ggml;
using Whisper.net.Logger;
using System.Formats.Tar;
using System.IO.Compression;
using Newtonsoft.Json;
using System.Text.Json;

namespace WhisperUI.Apps.Downloader
{
    public class DLAddNewPageViewModel : ViewModelBase
    {
        #region Variables
         

        /// <summary>
        /// Stays null until a browse command accepts a file; StartDownloadAsync and the enable
        /// checks read it through StorageFile.
        /// </summary>
        private StorageFile _storageFile;
        private string _item;
        public XamlCommand<string> DownloadNowCommand;
        public XamlCommand<string> DownloadLaterCommand;
        public XamlCommand<string> CloseCommand;
        public SimpleCommand BrowseTorrentCommand;
        public SimpleCommand BrowseAnyCommand;
        public SimpleCommand BrowseMagnetCommand;
        #endregion

        #region Private props
        private readonly IDownloadManager downloadManager;
        #endregion

        #region Public props
        public Dictionary<string, Frame> Frames = new  ();
        #endregion
        #region Constructor
        public DLAddNewPageViewModel(ICustomEvent customEvent,IDownloadManager downloadManager,INavigation navigation)
        {
            InitCommands();

            UseLocalDispather = true;
            CustomEvent = customEvent;
            this.downloadManager = downloadManager;
            Navigation = navigation;
        }
       /// <summary>
       /// HasFile and TypeFileLabel have no setters and are computed from this file's name, so the
       /// setter raises their change notifications by hand; without that the bound labels would
       /// keep showing the previous file.
       /// </summary>
       public StorageFile StorageFile
        {
            set { 
                Set(nameof(StorageFile), ref _storageFile, value);
                base.RaisePropertyChanged(nameof(HasFile));

                base.RaisePropertyChanged(nameof(TypeFileLabel));
            }
            get
            {
                return _storageFile;
            }
        }
        public bool HasFile
        {
            get
            {

                var file = StorageFile?.Name;
                if (file is not null && file.IsNotEmptyItems()) return true;
                return false;
            }
        }
        /// <summary>
        /// The ".torrent" check lowercases the extension first, so "a.TORRENT" gives "Torrent
        /// File". Any other extension gives "Metalink File", including a ".txt" accepted by
        /// BrowseAnyCommand. A missing file or a name without an extension gives the translated
        /// "Links".
        /// </summary>
        public string TypeFileLabel
        {
            get
            {
                var file = StorageFile?.Name;
                if (file is not null && file.IsNotEmptyItems() && Path.HasExtension(file))
                {
                    var extention = Path.GetExtension(file);
                    if(extention is not null && extention.IsNotEmptyItems())
                    {
                        return extention?.ToLower() == ".torrent" ? "Torrent File" : "Metalink File";
                    }

                }
                return 
                    Extension.Translate(
                        "Links"
                        );
            }
        }
        #endregion
        #region Commands
        private void InitCommands()
        {
            // The property names QueryText and StorageFile are passed with a predicate that is
            // true when text was typed or a file is held. The command's parameter is ignored, and
            // true selects an immediate download.
            DownloadNowCommand = new XamlCommand<string>(async (param) =>
            {

                await StartDownloadAsync(true);



            }, this, new[] { nameof(QueryText), nameof(StorageFile), }, new Func<object, bool>[]
            {
                   (c) =>
                   {
                       return QueryText.IsNotEmptyItems() || StorageFile != null;
                   } ,
            });

            // Same enable rule as DownloadNowCommand; false asks the download manager to queue
            // rather than start the download.
            DownloadLaterCommand = new XamlCommand<string>(async (param) =>
            {

                await StartDownloadAsync(false);



            }, this, new[] { nameof(QueryText), nameof(StorageFile), }, new Func<object, bool>[]
            {
                   (c) =>
                   {
                       return QueryText.IsNotEmptyItems() || StorageFile != null;
                   } ,
            });

            // Only navigates back; the typed text and the selected file are left as they are.
            CloseCommand = new XamlCommand<string>(async (param) =>
            {
                Navigation.TryGoBack();
            });
            BrowseTorrentCommand = new SimpleCommand(async (_) =>
            {
               // The file is kept only when its bytes pass IsTorrentFile. A rejected pick or a
               // cancelled picker (null) leaves the previous selection in place.
               var file = await PickFileAsync(".torrent");
                if (file != null)
                {
                    var content = await FileIO.ReadBufferAsync(file);
                    CryptographicBuffer.CopyToByteArray(content, out byte[] result);
                    if (this.downloadManager.IsTorrentFile(result))
                    {
                        StorageFile = file;
                    }
                }
            });
            BrowseMagnetCommand = new SimpleCommand(async (_) =>
            {
                // Unlike the torrent browse, a metalink pick is kept without checking its
                // contents; the content is checked later in StartDownloadAsync.
                var file = await PickFileAsync(".meta4",".metalink");
                if (file != null)
                {
                    await FileIO.ReadTextAsync(file);
                    StorageFile = file;
               
                }
            });
            BrowseAnyCommand = new SimpleCommand(async (_) =>
            {
                // The "*" filter allows any file. It is kept when its bytes form a torrent,
                // otherwise when its full text is a magnet link, otherwise the selection is
                // unchanged. The return after the torrent match skips reading the file a second
                // time as text.
                var file = await PickFileAsync("*");
                if (file != null)
                {
                    var content = await FileIO.ReadBufferAsync(file);
                    CryptographicBuffer.CopyToByteArray(content, out byte[] result);
                    if (downloadManager.IsTorrentFile(result))
                    {
                        StorageFile = file;
                        return;
                    }
                    if (downloadManager.IsMagnetLink(await FileIO.ReadTextAsync(file)))
                    {
                        StorageFile = file;
                    }
                }
            });
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns true once a download call has been made and false when nothing matched, for
        /// example an empty query with no file. Typed text wins even when a file is also selected.
        /// The file is read again here, so its contents at download time decide the route.
        /// </summary>
        private async Task<bool> StartDownloadAsync(bool downloadNow)
        {
            if (QueryText.IsNotEmptyItems())
            {
                await downloadManager.DownloadAsync(QueryText, downloadNow);
                return true;

            }
            else if (StorageFile != null)
            {
                {
                    var fileBuffer = await FileIO.ReadBufferAsync(StorageFile);
                    CryptographicBuffer.CopyToByteArray(fileBuffer, out byte[] result);
                    if (downloadManager.IsTorrentFile(result))
                    {
                        await downloadManager.DownloadTorrentAsync(result, downloadNow);
                        return true;
                    }
                    // The file was not a torrent, so it is read as text and tried in order:
                    // embedded torrent content from the metalink, then a torrent URL, then the
                    // text as a magnet link.
                    var tmpItem = await FileIO.ReadTextAsync(StorageFile);

                    string item = tmpItem;
                    var torrent = await Meta4MetalinkParser.GetTorrentAsync(item);
                    if (torrent.TorrentFileContent.IsNotEmptyItems())
                    {
                        await downloadManager.DownloadTorrentAsync(torrent.TorrentFileContent, downloadNow);
                        return true;
                    }
                    if (torrent.TorrentFileURL.IsNotEmptyItems())
                    {
                        await downloadManager.DownloadAsync(torrent.TorrentFileURL,downloadNow);
                        return true;
                    }
                    if (downloadManager.IsMagnetLink(item))
                    {
                        await downloadManager.DownloadAsync(item, downloadNow);
                        return true;
                    }
                }
            }
           
            return false;
        }
        #endregion
        #region Public static methods
        /// <summary>
        /// Each argument becomes a file-type filter. The picker starts in Downloads, and
        /// PickSingleFileAsync yields null when the user cancels, which every caller checks.
        /// </summary>
        public static async Task<StorageFile> PickFileAsync(params string[] types)
        {
            FileOpenPicker openPicker = new FileOpenPicker
            {
                ViewMode = PickerViewMode.Thumbnail,
                SuggestedStartLocation = PickerLocationId.Downloads
            };

            foreach (var t in types)
                openPicker.FileTypeFilter.Add(t);

            GlobalApp.Initialize(openPicker);
            var file = await openPicker.PickSingleFileAsync();
            return file;
        }
        #endregion
        /// <summary>
        /// Set raises the change for QueryText, and the download commands list this name so that
        /// their enabled state can follow what is typed.
        /// </summary>
        public string QueryText
        {
            set
            {
                Set(nameof(QueryText), ref _item, value);
            }
            get
            {
                return _item;
            }
        }

        public INavigation Navigation { get; }
        public ICustomEvent CustomEvent { get; }

        #region Public methods

       
        public override async Task LoadAsync()
        {

        }
        #region Actions
        /// <summary>
        /// Records the query with the tracking event, then starts an immediate download. Any
        /// exception from tracking or the download is caught without being rethrown, and the
        /// finally block clears IsBusy on every path.
        /// </summary>
        public async Task SearchOnUI(string query)
        {
            try
            {
                IsBusy = true;
                CustomEvent.TrackEvent(CustomEventNames.OpenSearchFromInternetPage, new Dictionary<string, string>
                {
                    ["Query"] = query
                });
          
                await downloadManager.DownloadAsync(query, true);
               
                return;

            }
            catch (Exception)
            {


            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
        #endregion
    }
}
