/*
 * Builds a fixed list of three Whisper model choices, keeps one of them selected, and writes the
 * chosen model name and profile ID into AppGlobalSettings. LoadAsync fills MenuItems and hooks
 * each item's PropertyChanged, so selecting an item stores its settings, raises MenuItemSelected
 * and clears the other items. It then restores the stored profile, or falls back to the first
 * item. DisplayConfigCommand opens the selected item's panel and closes the rest. The connection
 * and message strings are bindable properties that raise change notifications through Set.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using static dalnefen.Toolkit14.SetttingsGroup;
#nullable enable
namespace WhisperUI
{
    public class ModelStyleControlViewModel : ViewModelBase
    {
        public ModelStyleControlViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor)
        {
            InitCommands();
            Navigation = navigation;
            this.customEvent = customEvent;
            WindowAccessor = windowAccessor;
        }
        private void InitCommands()
        {
            // Sets IsOpen to match Selected on every item, so only the selected entry's panel is
            // open. ToList takes a snapshot before ForEach runs.
            DisplayConfigCommand = new(async (_) =>
            {
                MenuItems.Where(c => c.Selected).ToList().ForEach(c => c.IsOpen = true);
                MenuItems.Where(c => !c.Selected).ToList().ForEach(c => c.IsOpen = false);
            });
        }
        public override async Task LoadAsync()
        {
            // The busy scope and the named timing operation both end when the using blocks exit,
            // even if loading throws.
            using (MakeBusy())
            {
                using (customEvent.StartOp(nameof(ModelStyleControlViewModel) + "_" + nameof(LoadAsync)))
                {
                    // Items are appended, not replaced, so the list holds exactly three entries
                    // only if it starts empty. ColorProfile also serves as the persisted profile
                    // ID: 0, 1 and 2 map to tiny, small and medium.
                    MenuItems.Add(new ConversationStyleMenuItem()
                    {
                        ColorProfile = 0,
                        Key = "FasterWhisper_Code_Faster",
                        DisplayName = "Faster",
                        Subtitle = new Translatable { Key = "FasterWhisper_Code_More", DisplayName = "More" },
                        WhisperModelName = "tiny",
                    });
                    MenuItems.Add(new ConversationStyleMenuItem()
                    {
                        ColorProfile = 1,
                        Key = "FasterWhisper_Code_Balanced",
                        DisplayName = "Balanced",
                        Subtitle = new Translatable { Key = "FasterWhisper_Code_More", DisplayName = "More" },
                        WhisperModelName = "small",
                    });
                    MenuItems.Add(new ConversationStyleMenuItem()
                    {
                        ColorProfile = 2,
                        Key = "FasterWhisper_Code_Precise",
                        DisplayName = "Precise",
                        Subtitle = new Translatable { Key = "FasterWhisper_Code_More", DisplayName = "More" },
                        WhisperModelName = "medium"
                    });

                    foreach (var item in MenuItems)
                    {
                        // Each foreach iteration has its own item variable, so every handler
                        // refers to the item it was attached to.
                        item.PropertyChanged += (a, b) =>
                        {
                            if (b.PropertyName == nameof(item.Selected) && item.Selected)
                            {
                                AppGlobalSettings.FasterWhisperModelName = item.WhisperModelName;
                                AppGlobalSettings.FasterWhisperProfileID = item.ColorProfile;
                                MenuItemSelected?.Invoke(this, item);
                                // Clearing the other items raises their PropertyChanged, but the
                                // item.Selected check stops any recursion. Example: selecting
                                // Precise stores medium and ID 2, then sets Faster and Balanced to
                                // false.
                                MenuItems.Where(c => c != item).ToList().ForEach(c => c.Selected = false);
                            }
                        };
                    }
                    // Example: a stored ID of 1 picks Balanced. An ID of 7 matches no item, so
                    // Faster, the first item, is used.
                    var selected = MenuItems.FirstOrDefault(c => c.ColorProfile == AppGlobalSettings.FasterWhisperProfileID) ?? MenuItems.FirstOrDefault();
                    if (selected is { })
                    {
                        selected.Selected = true;
                        // The model name is written here directly, whether or not the Selected
                        // change reaches the handler.
                        AppGlobalSettings.FasterWhisperModelName = selected.WhisperModelName;
                    }
                }
            }
        }
        private readonly ICustomEvent customEvent;
        /// <summary>
        /// Public delegate field, raised with this view model as the sender and the newly selected
        /// item as the argument.
        /// </summary>
        public EventHandler<ConversationStyleMenuItem>? MenuItemSelected;

        public SimpleCommand DisplayConfigCommand;
        #region Connection status
        private string _ConnectionState;

        public string ConnectionState {
            get { return _ConnectionState; }
            set { Set(nameof(ConnectionState), ref _ConnectionState, value); }
        }

        private string _ConnectionUpload;

        public string ConnectionUpload {
            get { return _ConnectionUpload; }
            set { Set(nameof (ConnectionUpload), ref _ConnectionUpload ,value); }
        }

        private string _ConnectionDownload;

        public string ConnectionDownload {
            get { return _ConnectionDownload; }
            set { Set(nameof(ConnectionDownload), ref _ConnectionDownload ,value); }
        }
        #endregion
        public INavigation Navigation { get; }
        public IWindowAccessor WindowAccessor { get; }
        /// <summary>
        /// The collection the view binds to. It starts empty and is filled by LoadAsync.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ConversationStyleMenuItem> MenuItems = new();
        
        #region Message
        private string _Message;

        public string Message {
            get { return _Message; }
            set { Set(nameof(Message), ref _Message, value); }
        }
        #endregion
    }

}
