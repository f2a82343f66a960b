/*
 * Holds the add-word page's commands and the callbacks through which the view model reads and
 * clears the editor and finds the XamlRoot for dialogs. The view assigns these callbacks after
 * construction, and PickFileCommand calls them directly, so they must be set before that command
 * runs. Every command opens an operation scope from customEvent.StartOp, named after the command,
 * and disposes it when its handler finishes. PickFileCommand takes the trimmed editor text, loads
 * or creates the matching word, saves it, clears the editor and reports the result in a dialog.
 */
using System;
using System.Runtime;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Newtonsoft.Json;
using Windows.ApplicationModel.DataTransfer;
using Windows.Media.Core;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Search;
using dalnefen.Toolkit14;


namespace WhisperUI
{
    public class AddWordPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Assigned by the page; supplies the XamlRoot that the result dialog is shown in.
        /// </summary>
        public Func<XamlRoot> GetXamlRootCallback;
        public XamlCommand<string> PickFileCommand;
        public XamlCommand<string> ConvertCommand;
        public XamlCommand<string> TranslateCommand;
        public Func<string> GetTextCallback;
        public Action<string> SetTextCallback;

        object _item;

        public INavigation Navigation { get; }
        readonly ICustomEvent customEvent;
        /// <summary>
        /// Commands are built here, so they exist once construction ends, but the callbacks stay
        /// null until the view assigns them.
        /// </summary>
        public AddWordPageViewModel(INavigation navigation, ICustomEvent customEvent)
        {
            Navigation = navigation;
            this.customEvent = customEvent;
            UseLocalDispather = true;
            InitCommands();
        }

        public string SuggestFile { get; set; }

        private void InitCommands()
        {
            TranslateCommand = new XamlCommand<string>(async (_) =>
            {
                using var loop = customEvent.StartOp("AddWordPageViewModel_TranslateCommand");
            });
            ConvertCommand = new XamlCommand<string>(async (_) =>
            {
                using var loop = customEvent.StartOp("AddWordPageViewModel_ConvertCommand");
            });
            PickFileCommand = new XamlCommand<string>(async (_) =>
            {
                using var loop = customEvent.StartOp("AddWordPageViewModel_PickFileCommand");
                // Trimming makes " cat " and "cat" look up the same word.
                var text = GetTextCallback().Trim();
                var isnew = false;
                // A null result means no word is stored for this text, so a new one is created and
                // isnew is set; in both cases the word is then saved.
                var word = Word.Load(text);
                if (word == null)
                {
                    isnew = true;
                    word = Word.Create(text);
                }
                word.Save();
                // Attaches the trimmed text to the operation scope under the key "newword" before
                // the scope is disposed.
                loop.AddUpdate("newword", text);
                this.SetTextCallback(string.Empty);
                // The dialog shows the word's name and isnew as the text "True" or "False".
                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), word.Name, isnew.ToString());


            });
        }

        public object SelectedItem
        {
            get => _item;
            set => Set(nameof(SelectedItem), ref _item, value);
        }

        public override async Task LoadAsync()
        {
        }
    }
}
