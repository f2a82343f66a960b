/*
 * Backs an editor page whose text lives in the view and is reached only through GetTextCallback
 * and SetTextCallback, which the page must assign before any command runs. The translate command
 * sends the current text and SuggestFile to TranslatePage. The convert command passes the text to
 * CLIToolBox and loads the resulting file back into the editor. The pick-file command writes the
 * text to a path the user chooses. Each command opens a customEvent operation and sets IsBusy, and
 * clears it in a finally block even when the work throws.
 */
using dalnefen.Toolkit14;
using FFmpegInteropX;
using Microsoft.UI.Xaml;
using System;
using Whisper.net.Wave;
using Windows.Media;
using Windows.Media.Editing;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace WhisperUI.Apps.WhisperUI
{
    public class EditorPageViewModel : ViewModelBase
    {
        /// <summary>
        /// All three commands ignore their string parameter.
        /// </summary>
        public XamlCommand<string> PickFileCommand, ConvertCommand, TranslateCommand;
        public Func<string> GetTextCallback;
        public Action<string> SetTextCallback;

        private object _item;
        private readonly ICustomEvent customEvent;

        public INavigation Navigation { get; }

        public EditorPageViewModel(INavigation navigation, ICustomEvent customEvent)
        {
            this.Navigation = navigation;
            this.customEvent = customEvent;
            UseLocalDispather = true;
            InitCommands();
        }

        public string SuggestFile { get; set; }

        private void InitCommands()
        {
            TranslateCommand = new XamlCommand<string>(async (_) =>
            {
                using var c = customEvent.StartOp("EditorPageViewModel_TranslateCommand");

                try
                {
                    IsBusy = true;

                    // Because of the null-conditional call, JSON is null when no GetTextCallback
                    // has been assigned.
                    Navigation.Navigate(typeof(TranslatePage), new TranscribeResult()
                    {
                        JSON = GetTextCallback?.Invoke(),
                        DisplayName = SuggestFile

                    });


                }
                finally
                {
                    IsBusy = false;
                }
            });
            ConvertCommand = new XamlCommand<string>(async (_) =>
            {

                using var c = customEvent.StartOp("EditorPageViewModel_ConvertCommand");

                try
                {
                    IsBusy = true;
                    await ConvertToSubtitleAsync();
                }
                finally
                {
                    IsBusy = false;
                }
            });
            PickFileCommand = new XamlCommand<string>(async (_) =>
            {
                using var c = customEvent.StartOp("EditorPageViewModel_PickFileCommand");

                try
                {
                    IsBusy = true;

                    var picker = new FileSavePicker();
                    // The suggested name is applied and logged only when SuggestFile passes
                    // IsNotEmptyItems, so an empty value leaves the picker's default name.
                    if (SuggestFile.IsNotEmptyItems())
                    {
                        c.AddUpdate("SuggestFile", SuggestFile);
                        picker.SuggestedFileName = SuggestFile;
                    }
                    GlobalApp.Initialize(picker);
                    // A single file-type choice is offered, built by prefixing a dot, so a format
                    // setting of "srt" gives ".srt".
                    picker.FileTypeChoices.Add("subtitle", new List<string>() { "." + AppGlobalSettings.WhisperSubtitleFormat });

                    StorageFile saveFile = await picker.PickSaveFileAsync();
                    // PickSaveFileAsync returns null when the user cancels, and then nothing is
                    // written.
                    if (saveFile != null)
                    {
                        c.AddUpdate("savefilepath", saveFile.Path);
                        var json = GetTextCallback.Invoke();
                        // Any existing content at the chosen path is replaced by the editor text.
                        File.WriteAllText(saveFile.Path, json);
                    }
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }


        /// <summary>
        /// Sends the current editor text to CLIToolBox and receives a file path. Only a path that
        /// passes IsNotEmptyItems is read, and its contents replace the editor text, so a failed
        /// conversion leaves the editor unchanged.
        /// </summary>
        public async Task ConvertToSubtitleAsync()
        {
            var savePath = await CLIToolBox.ConvertToSubtitleAsync(GetTextCallback.Invoke());
            if (savePath.IsNotEmptyItems())
            {
                var text = File.ReadAllText(savePath);
                SetTextCallback.Invoke(text);
            }

        }
        


        public object SelectedItem
        {
            get => _item;
            set
            {
                Set(ref _item, value);
            }
        }

        public override async Task LoadAsync()
        {

        }


    }
}
