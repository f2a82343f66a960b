/*
 * A chat bubble view model that finds an image path in a message's JSON and offers commands to
 * view, open, download or save that image. LoadAsync reads the "output" field of Item.Message and
 * fills ImagePath, and also FolderPath when the output names a directory. The commands then read
 * those paths, so Item has to be set and LoadAsync run before they find anything. Each command
 * runs inside a StartOp scope from the injected custom event, which is disposed when the command
 * ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json.Linq;
using dalnefen.Toolkit14;

namespace WhisperUI
{
    public class ChatImageBubbleControlViewModel : ViewModelBase
    {
        #region ChatImageBubbleControlViewModel 构造函数
        public ChatImageBubbleControlViewModel(ICustomEvent customEvent)
        {
            CustomEvent = customEvent;

            // Parses Item.Message as JSON and shows its "message" string and then its "error"
            // string in a notepad display, each only when it is non-empty; a null or empty message
            // does nothing.
            LogsCommand = new SimpleCommand(async (c) => {   
                using (var r = customEvent.StartOp("ChatImageBubbleControlViewModel_OpenCommand"))
                {
                    var d = Item?.Message;
                    if (d != null && d.IsNotEmptyItems())
                    {
                        var t = d?.TryFromJSONObject<JObject>();
                        var m = t?.GetStringValue("message");
                        if (m.IsNotEmptyItems())
                        {
                            GlobalApp.DisplayNotePad(m);
                        }
                        var e = d?.TryFromJSONObject<JObject>();
                        var f = e?.GetStringValue("error");
                        if (f.IsNotEmptyItems())
                        {
                            GlobalApp.DisplayNotePad(f);
                        }
                    }
                }
            });

            // Opens the image file first, then its folder as a second step when LoadAsync found
            // one.
            OpenCommand = new SimpleCommand(async (c) =>
            {
                using (var r = customEvent.StartOp("ChatImageBubbleControlViewModel_OpenCommand"))
                {
                    if (ImagePath.IsNotEmptyItems())
                    {
                        await GlobalApp.OpenFileAsync(ImagePath);
                    }

                    // The folder is opened only if it still exists and holds more than one file,
                    // so a folder with zero or one file is never opened.
                    if (FolderPath.IsNotEmptyItems() && Directory.Exists(FolderPath) && Directory.GetFiles(FolderPath).Length > 1)
                    {
                        await GlobalApp.OpenFileAsync(FolderPath);
                    }
                }
            });

            // Copies the image under its own file name into the configured download location, for
            // example "x/a.png" becomes "<download>/a.png"; the overwrite flag replaces an
            // existing file of that name.
            DownloadCommand = new SimpleCommand(async (c) => {   
                using (var r = customEvent.StartOp("ChatImageBubbleControlViewModel_DownloadCommand"))
                {
                    var d = await AppGlobalSettings.GetDownloadLocationAsync();
                    if (d.IsNotEmptyItems() && ImagePath.IsNotEmptyItems())
                    {
                        var top = Path.GetFileName(ImagePath);
                        var d1 = Path.Combine(d, top);
                        File.Copy(ImagePath, d1, true);
                    }
                }
            });

            SaveCommand = new SimpleCommand(async (c) => {   
                using (var r = customEvent.StartOp("ChatImageBubbleControlViewModel_SaveCommand"))
                {
                    if (ImagePath.IsNotEmptyItems())
                    {
                        var top = Path.GetFileName(ImagePath);
                        var picker = new Windows.Storage.Pickers.FileSavePicker
                        {
                            SuggestedStartLocation =
                            Windows.Storage.Pickers.PickerLocationId.Downloads
                        };

                        if (top.IsNotEmptyItems())
                        {
                            picker.SuggestedFileName = top;
                        }

                        // The picker is passed to GlobalApp.Initialize before PickSaveFileAsync; a
                        // WinUI desktop picker has to be tied to a window handle before it can be
                        // shown.
                        GlobalApp.Initialize(picker);

                        // Dropdown of file types the user can save the file as
                        picker.FileTypeChoices.Add("png", new List<string> { ".png" });

                        var file = await picker.PickSaveFileAsync();
                        // A null file means the dialog was cancelled and nothing is written;
                        // otherwise the whole image is read into memory and written to the chosen
                        // path.
                        if (file != null)
                        {
                            var rimagebyte = File.ReadAllBytes(ImagePath);
                            await File.WriteAllBytesAsync(file.Path, rimagebyte);
                        }
                    }
                }
            });
        }
        #endregion

        #region ChatImageBubbleControlViewModel 变量

        /// <summary>
        /// 只读custom事件
        /// </summary>
        public ICustomEvent CustomEvent { get; }

        public SimpleCommand DownloadCommand;

        public SimpleCommand SaveCommand;

        public SimpleCommand OpenCommand;

        public SimpleCommand LogsCommand;

        #endregion

        #region ChatImageBubbleControlViewModel 数据绑定属性

        private MessageItem _item;
        /// <summary>
        /// Set raises the change notification, but ImagePath and FolderPath stay as they were until
        /// LoadAsync runs again.
        /// </summary>
        public MessageItem Item { get => _item; set => Set(nameof(Item), ref _item, value); }

        /// <summary>
        /// Filled only when the message output names a directory.
        /// </summary>
        public string FolderPath { get; set; }

        public string ImagePath { get; set; }


        public bool HasImage => ImagePath.IsNotEmptyItems(); 


        public bool IsNotPixelPioneerApp => !AppGlobalSettings.IsPixelPioneerApp;

        public Action Callback { get; set; }

        #endregion

        #region ChatImageBubbleControlViewModel 函数

        /// <summary>
        /// Reads "output" from the message JSON. If it names a file, that path becomes ImagePath.
        /// If it names a directory, the directory's first file becomes ImagePath and the directory
        /// becomes FolderPath.
        /// </summary>
        public override async Task LoadAsync()
        {
            var json = Item?.Message;
            if (json != null && json.IsNotEmptyItems())
            {
                var r = json.TryFromJSONObject<JObject>();
                var error = r?.GetStringValue("output");
                if (error.IsNotEmptyItems() && File.Exists(error))
                {
                    ImagePath = error;
                }

                if (error.IsNotEmptyItems() && Directory.Exists(error) )
                {
                    // The image is whatever entry Directory.GetFiles returns first, and that
                    // method does not promise any order.
                    var t = Directory.GetFiles(error).FirstOrDefault();
                    if (t.IsNotEmptyItems() && File.Exists(t))
                    {
                        FolderPath = error;
                        ImagePath = t;
                    }
                }
            }

            // Both notifications are raised even when no path was found. HasImage is derived from
            // ImagePath, so it needs its own notification.
            RaisePropertyChanged(nameof(ImagePath));
            RaisePropertyChanged(nameof(HasImage));

        }
        #endregion
    }
}
