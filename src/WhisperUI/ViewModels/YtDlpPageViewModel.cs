/*
 * Takes links typed into the page's query text and starts one download per link through the
 * injected downloader, collecting the resulting item view models in Messages. DownloadNowCommand
 * splits QueryText into lines and trims them. It then starts StartDownloadAsync for each non-empty
 * line, all sharing one busy token from MakeBusy, and awaits them together. The downloader's
 * callback adds each item to Messages on the UI thread and clears QueryText. Delete removes items
 * by SessionID, and CloseCommand only clears the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Numerics;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI;
using WinUIEx;
using WhisperUI;
using dalnefen.Toolkit14;
using System.IO.Compression;
using CliWrap;
using CliWrap.Buffered;
using CommunityToolkit.WinUI.UI.Controls;
using H.NotifyIcon;
using LLama.Common;
using LLama.Sampling;
using LLama;
using Newtonsoft.Json;
using Windows.Storage.Pickers;
using Microsoft.Win32;
using dalnefen.ScorpioPlayer.Core;
using Microsoft.ApplicationInsights.DataContracts;
using System.Collections.Concurrent;

namespace WhisperUI
{
    [Singleton]
    public class YtDlpPageViewModel : ViewModelBase
    {

        #region  Events 

        public void Delete(YtDlpItemViewModel item)
        {
            // Matches by SessionID rather than by reference and removes only the first match; a
            // null item compares against a null SessionID.
            YtDlpItemViewModel? com = Messages.FirstOrDefault(c => c.SessionID == item?.SessionID); if (com != null) Messages.Remove(com);
        }
        #endregion Events

        #region Private properties

        private YtDlpItemViewModel? _item;
        #endregion Private properties
        /// <summary>
        /// Set by the view; invoked once per download to fill YtDlpParam.Source, which stays null
        /// when no callback is assigned.
        /// </summary>
        public Func<Microsoft.UI.Xaml.XamlRoot>? GetXamlRootCallback;
        #region Public properties
        public ObservableCollection<YtDlpItemViewModel> Messages = new();
        public Dictionary<string, Microsoft.UI.Xaml.Controls.Frame> Frames = new();
        private string? _query;
        public XamlCommand<string> DownloadNowCommand;
        public XamlCommand<string> CloseCommand;

        readonly IYtDlpDownloader downloadManager;

        #endregion Public properties

        #region Cnstr

        public YtDlpPageViewModel(ICustomEvent customEvent, IYtDlpDownloader downloadManager, INavigation navigation)
        {
            InitCommands();
            UseLocalDispather = true;
            this.CustomEvent = customEvent;
            this.downloadManager = downloadManager;         
            this.Navigation = navigation;
        }

        private void InitCommands()
        {
            // The command can execute only while QueryText is non-empty, re-checked when QueryText
            // or StorageFile changes.
            DownloadNowCommand = new XamlCommand<string>(async (string param) =>
            {
                if (QueryText.IsNotEmptyItems())
                {
                    //a link per line
                    var lines = QueryText.ReadAllLines();
                    if (lines != null && lines.IsNotEmptyItems())
                    {
                        var me = MakeBusy();

                        List<Task> tasks = new();
                        // Blank and whitespace-only lines are dropped, so "a\n  \nb" starts
                        // exactly two downloads, a and b.
                        foreach (var link in lines?.Select(c => c?.Trim())
                            .Where(c => c.IsNotEmptyItems()))
                        {                     
                            // bool.Parse accepts only "true" or "false" in any case; any other
                            // parameter throws FormatException before the first download starts.
                            var t = StartDownloadAsync(link, bool.Parse(param), me);
                            tasks.Add(t);
                        }

                        // All downloads run concurrently; a failure in any of them surfaces here
                        // once every task has finished.
                        await Task.WhenAll(tasks);
                    }

                }
            }, this, new string[] { nameof(QueryText), "StorageFile" },
            new Func<object, bool>[] { c => QueryText.IsNotEmptyItems() });

            CloseCommand = new XamlCommand<string>(async (_) =>
            {
                QueryText = string.Empty;
            });
        }
        public YtDlpItemViewModel? SelectedItem
        {
            get => _item;
            set
            {
                Set(nameof(SelectedItem), ref _item, value);
            }
        }
        #endregion Cnstr

        private async Task<bool> StartDownloadAsync(string link, bool display, IDisposable disposable)
        {
            if (link.IsNotEmptyItems())
            {
                // Surrounding quotes are trimmed from the link, so a pasted 'abc' becomes abc; an
                // info JSON file is always requested and output is read as UTF-8.
                await downloadManager.NewDownloadAsync(new YtDlpParam
                {
                    Url = link?.Trim('\'', '\"'),
                    DisplayConsole = display,
                    WriteInfoJSON = true,
                    Source = GetXamlRootCallback?.Invoke(),
                    Encoding = Encoding.UTF8,
                    Callback = new Action<YtDlpItemViewModel>(c =>
                     {
                         // Routed through RunAtUI so Messages and QueryText only change on the UI
                         // thread.
                         RunAtUI(() =>
                         {
                             QueryText = string.Empty;
                             this.Messages.Add(c);
                         });
                     })
                });

                // Checked after each link's call returns, so with two links the token is released
                // only once every listed item is finished or cancelled. An empty Messages also
                // counts as done.
                if (Messages.All(c => c.Finished || c.Cancelled))
                {
                    disposable.Dispose();
                }

                return true;
            }
            return false;
        }
        public string? QueryText { get => _query;
            set
        {
            Set(nameof(QueryText), ref _query, value);             
        }
        }
        public INavigation Navigation { get; }

        public ICustomEvent CustomEvent { get; }

        /// <summary>
        /// No loading work is done for this page.
        /// </summary>
        public override async Task LoadAsync()
        {           
             
        }
    }
}
