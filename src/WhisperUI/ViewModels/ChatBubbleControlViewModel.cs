/*
 * A view model for one chat message bubble, with commands to copy the message, show its
 * references, show logged text, and open, download or save an image the message points to.
 * LoadAsync reads the "output" field of the message's JSON and fills ImagePath, plus FolderPath
 * when that field names a directory. The image commands only act once ImagePath has been set,
 * either by LoadAsync or from outside. The copy and reference commands are each built with this
 * view model, the Item property name and a check that decides when they are enabled.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using dalnefen.Toolkit14;
using Toolkit14 = dalnefen.Toolkit14;

namespace WhisperUI
{
    public class ChatBubbleControlViewModel : ViewModelBase
    {
        /// <summary>
        /// The event object is stored before InitCommands runs because every command body opens an
        /// operation scope on CustomEvent.
        /// </summary>
        public ChatBubbleControlViewModel(Toolkit14.ICustomEvent customEvent)
        {
            this.CustomEvent = customEvent;
            this.InitCommands();
        }

        /// <summary>
        /// Supplies the XamlRoot that the references dialog is shown under; while it is null,
        /// ReferenceCommand shows nothing.
        /// </summary>
        public Func<Microsoft.UI.Xaml.XamlRoot> GetXamlRootCallback;

        public XamlCommand<string> CopyCommand;
        public XamlCommand<string> ReferenceCommand;
        public SimpleCommand DownloadCommand;
        public SimpleCommand SaveCommand;
        public SimpleCommand OpenCommand;
        public SimpleCommand LogsCommand;

        private void InitCommands()
        {
            // Parses the message as a JSON object and shows its "message" field and then its
            // "error" field in separate notepad displays; each is skipped when it is empty, and
            // both are skipped if parsing gives null.
            this.LogsCommand = new SimpleCommand(async (c) =>
            {
                using (this.CustomEvent.StartOp("ChatImageBubbleControlViewModel_OpenCommand"))
                {
                    var json = this.Item?.Message;
                    if (json?.IsNotEmptyItems() == true)
                    {
                        var value = json.TryFromJSONObject<JObject>()?.GetStringValue("message");
                        if (value?.IsNotEmptyItems() == true)
                        {
                            GlobalApp.DisplayNotePad(value);
                        }
                        var error = json.TryFromJSONObject<JObject>()?.GetStringValue("error");
                        if (error?.IsNotEmptyItems() == true)
                        {
                            GlobalApp.DisplayNotePad(error);
                        }
                    }
                }
                return;
            });
            this.OpenCommand = new SimpleCommand(async (c) =>
            {
                using (this.CustomEvent.StartOp("ChatImageBubbleControlViewModel_OpenCommand"))
                {
                    if (this.ImagePath.IsNotEmptyItems())
                    {
                        await GlobalApp.OpenFileAsync(this.ImagePath);
                    }
                    // The folder is opened only when it holds more than one file; a folder with a
                    // single image opens just that image through the call above.
                    if (this.FolderPath.IsNotEmptyItems() && Directory.Exists(this.FolderPath) && Directory.GetFiles(this.FolderPath).Length > 1)
                    {
                        await GlobalApp.OpenFileAsync(this.FolderPath);
                    }
                }
                return;
            });
            // Copies the image into the configured download folder under its own file name,
            // replacing any file of that name already there; nothing happens if either the folder
            // setting or ImagePath is empty.
            this.DownloadCommand = new SimpleCommand(async (c) =>
            {
                using (this.CustomEvent.StartOp("ChatImageBubbleControlViewModel_DownloadCommand"))
                {
                    var directory = await AppGlobalSettings.GetDownloadLocationAsync();
                    if (directory.IsNotEmptyItems() && this.ImagePath.IsNotEmptyItems())
                    {
                        var filename = Path.GetFileName(this.ImagePath);
                        var destinationPath = Path.Combine(directory, filename);
                        File.Copy(this.ImagePath, destinationPath, true);
                    }
                }
            });
            this.SaveCommand = new SimpleCommand(async (c) =>
            {
                using (this.CustomEvent.StartOp("ChatImageBubbleControlViewModel_SaveCommand"))
                {
                    if (this.ImagePath.IsNotEmptyItems())
                    {
                        var savePicker = new Windows.Storage.Pickers.FileSavePicker
                        {
                            SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.Downloads,
                        };
                        var filename = Path.GetFileName(this.ImagePath);
                        if (filename.IsNotEmptyItems())
                        {
                            savePicker.SuggestedFileName = filename;
                        }
                        GlobalApp.Initialize(savePicker);
                        // Only the .png type is offered; the source file is copied byte for byte
                        // to the chosen path, replacing an existing file.
                        savePicker.FileTypeChoices.Add("png", [".png"]);
                        var file = await savePicker.PickSaveFileAsync();
                        // PickSaveFileAsync returns null when the user cancels the picker, so
                        // nothing is written.
                        if (file != null)
                        {
                            File.Copy(this.ImagePath, file.Path, true);
                        }
                    }
                }
            });
            this.CopyCommand = new XamlCommand<string>((_) =>
            {
                using (this.CustomEvent.StartOp("ChatBubbleControlViewModel_CopyCommand"))
                {
                    var item = this.Item;
                    var message = item?.Message;
                    if (message?.IsNotEmptyItems() == true)
                    {
                        message.SetClipboard();
                    }
                }
                return;
            }, this, [nameof(this.Item)], [(c) =>
            {
                // Enabled only when there is an item whose message is not empty and whose
                // HasMessageGenerator is false.
                if (this.Item != null && this.Item.HasMessageGenerator == false && this.Item.Message.IsNotEmptyItems())
                {
                    return true;
                }
                return false;
            }]);
            this.ReferenceCommand = new XamlCommand<string>(async (_) =>
            {
                using (this.CustomEvent.StartOp("ChatBubbleControlViewModel_ReferenceCommand"))
                {
                    // Shows the item's references in a RAGReferencesControl inside a dialog, with
                    // a LogoControl as the dialog's other content.
                    if (this.Item.References.IsNotEmptyItems())
                    {
                        var transcribe = new RAGReferencesControl()
                        {
                            References = this.Item.References,
                        };
                        var GetXamlRootCallback1 = this.GetXamlRootCallback;
                        if (GetXamlRootCallback1 != null)
                        {
                            await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback1(), new LogoControl(), transcribe);
                        }
                    }
                }
            }, this, [nameof(this.Item)], [(c) =>
            {
                if (this.Item != null && this.Item.References.IsNotEmptyItems())
                {
                    return true;
                }
                return false;
            }]);
        }

        public string FolderPath { get; set; }
        public string ImagePath { get; set; }

        /// <summary>
        /// Computed from ImagePath, so LoadAsync raises a change for HasImage alongside ImagePath.
        /// </summary>
        public bool HasImage => this.ImagePath.IsNotEmptyItems();

        private MessageItem _item;
        /// <summary>
        /// True only when neither the PixelPioneer flag nor the SkiaMacOS flag is set.
        /// </summary>
        public bool IsNotPixelPioneerApp => AppGlobalSettings.IsPixelPioneerApp == false && AppGlobalSettings.IsSkiaMacOSApp == false;

        public Toolkit14.ICustomEvent CustomEvent { get; }

        public MessageItem Item
        {
            get
            {
                return this._item;
            }
            set
            {
                this.Set(nameof(Item), ref this._item, value);
            }
        }

        public Action Callback { get; set; }

        /// <summary>
        /// For example, if "output" names an existing file, that file becomes ImagePath. If it
        /// names a directory holding a.png and b.png, the directory becomes FolderPath and
        /// whichever file GetFiles lists first becomes ImagePath.
        /// </summary>
        public async override Task LoadAsync()
        {
            var json = this.Item?.Message;
            if (json?.IsNotEmptyItems() == true)
            {
                var value = json.TryFromJSONObject<JObject>()?.GetStringValue("output");
                if (value?.IsNotEmptyItems() == true && File.Exists(value))
                {
                    this.ImagePath = value;
                }
                if (value?.IsNotEmptyItems() == true && Directory.Exists(value))
                {
                    var f = Directory.GetFiles(value).FirstOrDefault();
                    if (f?.IsNotEmptyItems() == true && File.Exists(f))
                    {
                        this.FolderPath = value;
                        this.ImagePath = f;
                    }
                }
            }
            // Both changes are raised every time, even when nothing was set, because the
            // auto-properties above do not raise change notifications themselves.
            this.RaisePropertyChanged(nameof(this.ImagePath));
            this.RaisePropertyChanged(nameof(this.HasImage));
        }
    }
}
