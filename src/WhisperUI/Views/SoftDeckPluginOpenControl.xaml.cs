using System;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using Windows.Storage.Pickers;
using Windows.Storage;
using Microsoft.UI.Xaml;
using WinRT;
using Extension = SCORPIOXINC.Toolkit.Std.Extension;
using System.Threading.Tasks;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI
{
    /// <summary>
    ///  A plugin for soft deck that allows users to open a file or folder
    /// </summary>
    [DisplayName("Open")]
    [SoftDeckCategory("System")]
    public sealed partial class SoftDeckPluginOpenControl : UserControl, ISoftDeckPluginItemExecuter,
        ISoftDeckPluginItemSaver, ISoftDeckPluginItem, INotifyPropertyChanged, ISoftDeckPluginItemLoader
    {
        public SimpleCommand PickFileCommand;
        public SimpleCommand PickFolderCommand;

        /// <summary>
        /// Identifies the <see cref="Title"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(SoftDeckPluginOpenControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="Source"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(object), typeof(SoftDeckPluginOpenControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="Link"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LinkProperty =
            DependencyProperty.Register(nameof(Link), typeof(string), typeof(SoftDeckPluginOpenControl),
                new PropertyMetadata(null));

        /// <summary>
        /// The supress changes
        /// </summary>
        private bool supressChanges;

        /// <summary>
        /// The payload
        /// </summary>
        private JObject _payload;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftDeckPluginOpenControl"/> class.
        /// </summary>
        public SoftDeckPluginOpenControl()
        {
            this.InitializeComponent();

            this.PickFileCommand = new SimpleCommand(async storageFile =>
            {
                // A StorageFile passed as the command parameter skips the picker; any other
                // parameter, including null, opens it.
                var file = storageFile as StorageFile;
                if (file == null)
                {
                    var picker = new FileOpenPicker
                    {
                        ViewMode = PickerViewMode.Thumbnail,
                        SuggestedStartLocation = PickerLocationId.PicturesLibrary
                    };

                    // A picker with an empty filter list fails to open; "*" accepts every file
                    // type.
                    picker.FileTypeFilter.Add("*");
                    GlobalApp.Initialize(picker);

                    // Pick single file
                    file = await picker.PickSingleFileAsync();
                }

                // Runs for a passed-in file and a picked one alike; a cancelled picker yields
                // null, which leaves Title and Link unchanged.
                if (file != null && GlobalApp.IsAvailable(file))
                {
                    // Suppress the per-property notifications so listeners get a single "Link"
                    // change after both Title and Link hold the new file, never a state where only
                    // one of them is updated.
                    this.supressChanges = true;
                    this.Title = file.DisplayName;
                    this.Link = file.Path;
                    this.supressChanges = false;

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Link"));
                }
            });

            this.PickFolderCommand = new SimpleCommand(async p =>
            {
                var picker = new FolderPicker
                {
                    SuggestedStartLocation = PickerLocationId.VideosLibrary
                };

                // The filter is set here too, although the picker returns a folder.
                picker.FileTypeFilter.Add("*");
                picker.CommitButtonText = Extension.Translate("UseAsSharingLocation");

                GlobalApp.Initialize(picker);

                var folder = await picker.PickSingleFolderAsync();

                if (folder != null)
                {
                    // Same batching as for files: Title and Link change together and only "Link"
                    // is raised. No availability check is made for folders.
                    this.supressChanges = true;
                    this.Title = folder.DisplayName;
                    this.Link = folder.Path;
                    this.supressChanges = false;

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Link"));
                }
            });

            // Relays Title changes made outside the pick commands, such as bindings or LoadAsync,
            // to INotifyPropertyChanged listeners.
            this.RegisterPropertyChangedCallback(TitleProperty, (a, b) =>
            {
                if (this.supressChanges) return;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Title"));
            });

            // Same relay for Link; skipped while a pick command sets Title and Link together.
            this.RegisterPropertyChangedCallback(LinkProperty, (a, b) =>
            {
                if (this.supressChanges) return;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Link"));
            });
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public object Source
        {
            get { return GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the link.
        /// </summary>
        /// <value>
        /// The link.
        /// </value>
        public string Link
        {
            get { return (string)GetValue(LinkProperty); }
            set { SetValue(LinkProperty, value); }
        }

        /// <summary>
        /// PropertyChanged event (per <see cref="INotifyPropertyChanged" />).
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public async Task ExecuteAsync()
        {
            // Nothing is opened unless Link passes IsNotEmptyItems.
            if (this.Link.IsNotEmptyItems())
            {
                await GlobalApp.OpenFileAsync(this.Link);
            }
        }

        /// <summary>
        /// Saves to a json string or something
        /// </summary>
        /// <param name="location"></param>
        /// <param name="plugin">The plugin.</param>
        /// <returns></returns>
        public async Task<string> SaveAsync(SoftDeckLocation location, SoftDeckPluginItem plugin)
        {
            // The JSON keys Id, Title and Link are fixed here but read back in LoadAsync by
            // nameof, so renaming a property changes only the key that is read.
            var item = new
            {
                Id = this.Id,
                Title = this.Title,
                Link = this.Link,
                Location = location,
                Plugin = plugin
            };

            return item.ToJSONString(true, true);
        }

        /// <summary>
        /// Loads this instance.
        /// </summary>
        /// <param name="json">The string.</param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public async Task LoadAsync(JObject json, SoftDeckPluginItemHandler handler)
        {
            // A null json leaves the current values and the stored payload untouched.
            if (json != null)
            {
                // The same JObject is kept and returned by GetPayload, which returns null until a
                // non-null json is loaded.
                this._payload = json;

                var link = json.GetStringValue(nameof(Link));
                var title = json.GetStringValue(nameof(Title));
                var id = json.GetStringValue(nameof(Id));

                // Title is set before the handler callback. These sets are not suppressed, so
                // Title and Link each raise their own notification; Id raises none.
                this.Title = title;
                handler.SetupTextCallback?.Invoke(title);

                this.Link = link;
                this.Id = id;
            }
        }

        /// <summary>
        /// Gets the payload.
        /// </summary>
        /// <returns></returns>
        public JObject GetPayload()
        {
            return this._payload;
        }
    }
}
