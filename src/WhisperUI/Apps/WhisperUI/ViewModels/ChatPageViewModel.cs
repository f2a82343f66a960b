/*
 * Backs a page whose pick-file command asks the user for a save location and writes text there.
 * The text comes from GetTextCallback, which the view sets, and SuggestFile, when non-empty,
 * pre-fills the file name.
 */
using dalnefen.Toolkit14;

namespace WhisperUI.Apps.WhisperUI {
    public class ChatPageViewModel : ViewModelBase {
        public SimpleCommand PickFileCommand;
        public SimpleCommand ConvertCommand;

        /// <summary>
        /// Set by the view; PickFileCommand invokes it directly once a file is chosen, so it must
        /// be assigned before that command runs.
        /// </summary>
        public Func<string> GetTextCallback;
        public Action<string> SetTextCallback;
        public INavigation Navigation { get; }

        private object _item;
        private readonly ICustomEvent customEvent;

        public ChatPageViewModel(INavigation navigation, ICustomEvent customEvent) {
            this.Navigation = navigation;
            this.customEvent = customEvent;
            this.UseLocalDispather = true;
            this.InitCommands();

        }

        public string SuggestFile { get; set; }

        private void InitCommands() {

            this.ConvertCommand = new(async _ => {

            });

            this.PickFileCommand = new(async _ => {


                try {
                    using var op = this.customEvent.StartOp($"{nameof(EditorPageViewModel)}_PickFileCommand");
                    Windows.Storage.Pickers.FileSavePicker picker = new();
                    picker.SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary;

                    if (this.SuggestFile.IsNotEmptyItems()) {
                        picker.SuggestedFileName = this.SuggestFile;
                    }
                    GlobalApp.Initialize(picker);

                    // Only one file type is offered, its extension built from the setting, e.g. a
                    // format of srt gives .srt.
                    picker.FileTypeChoices.Add("subtitle", [$".{AppGlobalSettings.WhisperSubtitleFormat}"]);

                    var file = await picker.PickSaveFileAsync();
                    // A null file means the picker was cancelled, so nothing is written.
                    if (file is not null) {
                        var text = this.GetTextCallback();
                        await File.WriteAllTextAsync(file.Path, text);
                    }

                } finally {
                    // Runs whether the pick and write succeed or throw.
                    this.IsBusy = false;
                }
            });
        }

        public object SelectedItem {
            get => this._item;
            set => this.Set(nameof(this.SelectedItem), ref this._item, value);
        }

        public override async Task LoadAsync() {
        }
    }
}
