/*
 * Builds and runs the conversation-style picker. LoadAsync fills MenuItems with four
 * inference-parameter presets and hooks each one so that selecting it saves its parameters (as
 * JSON) and profile id to AppGlobalSettings, raises MenuItemSelected and clears every other
 * selection. It then selects the item whose ColorProfile matches the stored profile id.
 * DisplayConfigCommand uses the same Selected flags to open the chosen item and close the others.
 * LoadAsync adds items without clearing the collection first, so each call appends another four.
 */
using dalnefen.Toolkit14;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace WhisperUI
{
    public class ConversationStyleControlViewModel : ViewModelBase
    {
        public SimpleCommand DisplayConfigCommand;
        public ObservableCollection<ConversationStyleMenuItem> MenuItems = new ObservableCollection<ConversationStyleMenuItem>();
        private string _ConnectionState;
        private string _ConnectionUpload;
        private string _ConnectionDownload;
        private string _Message;
        public ConversationStyleControlViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor)
        {
            InitCommands();
            Navigation = navigation;
            this.customEvent = customEvent;
            WindowAccessor = windowAccessor;
        }
        #region Private
        private readonly ICustomEvent customEvent;
        private void InitCommands()
        {
            // Sets IsOpen to true on every selected item and to false on every unselected one, so
            // only the chosen style shows its options. ToList is needed because ForEach is a List
            // method.
            DisplayConfigCommand = new SimpleCommand(async (_) =>
            {

                MenuItems.Where(c => c.Selected).ToList().ForEach(c => c.IsOpen = true);
                MenuItems.Where(c => !c.Selected).ToList().ForEach(c => c.IsOpen = false);

            });
        }
        #endregion
        public string ConnectionState
        {
            get => _ConnectionState;
            set => Set(nameof(ConnectionState), ref _ConnectionState, value);
        }
        public string ConnectionUpload
        {
            get => _ConnectionUpload;
            set => Set(nameof(ConnectionUpload), ref _ConnectionUpload, value);
        }
        public string ConnectionDownload
        {
            get => _ConnectionDownload;
            set => Set(nameof(ConnectionDownload), ref _ConnectionDownload, value);
        }
        public string Message
        {
            get => _Message;
            set => Set(nameof(Message), ref _Message, value);
        }

        public INavigation Navigation { get; }
        public IWindowAccessor WindowAccessor { get; }

        public override async Task LoadAsync()
        {
            // Both scopes are disposed when the block exits, including when it exits through an
            // exception.
            using (MakeBusy())
            using (customEvent.StartOp("ConversationStyleControlViewModel_LoadAsync"))
            {
                // The object initializer runs after the constructor, so its values replace the
                // constructor arguments. Precise, for example, passes 0.7 to the constructor but
                // ends up with Temperature 0.5 and TopP 0.2.
                MenuItems.Add(new ConversationStyleMenuItem
                {
                    ColorProfile = (int)ConversationColorProfileEnum.Balanced,
                    Key = "XChatGPT_Code_Balanced",
                    DisplayName = "Balanced",
                    Subtitle = new dalnefen.Toolkit14.SetttingsGroup.Translatable { Key = "XChatGPT_Code_More", DisplayName = "More" },
                    Params = new TheInferenceParams(0.7f, 0.4f, 40, 1.18f, 4096, 64)
                    {
                        Temperature = 0.7f
                      , TopP = 0.4f
                      , TopK = 40
                      , RepeatPenalty = 1.18f
                      , MaxTokens = 4096
                      , RepeatLastTokensCount = 64
                    }
                });
                MenuItems.Add(new ConversationStyleMenuItem
                {
                    ColorProfile = (int)ConversationColorProfileEnum.Precise,
                    Key = "XChatGPT_Code_Precise",
                    DisplayName = "Precise",
                    Subtitle = new dalnefen.Toolkit14.SetttingsGroup.Translatable { Key = "XChatGPT_Code_More", DisplayName = "More" },
                    Params = new TheInferenceParams(0.7f, 0.4f, 40, 1.18f, 4096, 64)
                    {
                        Temperature = 0.5f
                      , TopP = 0.2f
                      , TopK = 40
                      , RepeatPenalty = 1.4f
                      , MaxTokens = 4096
                      , RepeatLastTokensCount = 64
                    }
                });
                MenuItems.Add(new ConversationStyleMenuItem
                {
                    ColorProfile = (int)ConversationColorProfileEnum.Creative,
                    Key = "XChatGPT_Code_Creative",
                    DisplayName = "Creative",
                    Subtitle = new dalnefen.Toolkit14.SetttingsGroup.Translatable { Key = "XChatGPT_Code_More", DisplayName = "More" },
                    Params = new TheInferenceParams(0.7f, 0.4f, 40, 1.18f, 4096, 64)
                    {
                        Temperature = 0.9f
                      , TopP = 0.6f
                      , TopK = 40
                      , RepeatPenalty = 1.0f
                      , MaxTokens = 4096
                      , RepeatLastTokensCount = 64
                    }
                });
                // This preset copies the user's stored parameters at the moment LoadAsync runs.
                // Unlike the other three presets, it has no Subtitle.
                MenuItems.Add(new ConversationStyleMenuItem
                {
                    ColorProfile = (int)ConversationColorProfileEnum.Customize,
                    Key = "XChatGPT_Code_Customize",
                    DisplayName = "Customize",
                    Params = new TheInferenceParams(0.7f, 0.4f, 40, 1.18f, 4096, 64)
                    {
                        Temperature = AppGlobalSettings.XChatGPTChatLLMInferenceParamsTemperature
                      , TopP = AppGlobalSettings.XChatGPTChatLLMInferenceParamsTopP
                      , TopK = AppGlobalSettings.XChatGPTChatLLMInferenceParamsTopK
                      , RepeatPenalty = AppGlobalSettings.XChatGPTChatLLMInferenceParamsRepeatPenalty
                      , MaxTokens = AppGlobalSettings.XChatGPTChatLLMInferenceParamsMaxTokens
                      , RepeatLastTokensCount = AppGlobalSettings.XChatGPTChatLLMInferenceParamsRepeatLastTokensCount
                    }
                });
                foreach (var item in MenuItems)
                {
                    item.PropertyChanged += (a, b) =>
                    {
                        // The handler only acts when an item becomes selected. Clearing the other
                        // items below also raises PropertyChanged on them, but Selected is false
                        // for those items, so the handler does not run again for them.
                        if (b.PropertyName == nameof(item.Selected) && item.Selected)
                        {
                            // Saving here keeps the global settings matched to the latest choice,
                            // whether the user made it or the startup selection below made it.
                            AppGlobalSettings.XChatGPTChatLLMInferenceParams = item.Params.ToJSONString();
                            AppGlobalSettings.ConversationStyleProfileID = item.ColorProfile;
                            MenuItemSelected?.Invoke(this, item);
                            // Keeps at most one item selected. Choosing Creative, for example,
                            // sets Balanced, Precise and Customize to false.
                            MenuItems.Where(c => c != item).ToList().ForEach(c => c.Selected = false);
                        }
                    };
                }
                // Falls back to the first item, Balanced, when the stored profile id matches none
                // of the four presets.
                var firstSelected = MenuItems.FirstOrDefault(c => c.ColorProfile == AppGlobalSettings.ConversationStyleProfileID) ?? MenuItems.FirstOrDefault();
                if (firstSelected != null)
                {
                    firstSelected.Selected = true;
                    // The parameters are written here as well, so the setting holds this item's
                    // values even when setting Selected raises no change notification.
                    AppGlobalSettings.XChatGPTChatLLMInferenceParams = firstSelected.Params.ToJSONString();
                }
            }

        }
        /// <summary>
        /// Raised with the newly selected item, after its parameters and profile id have been
        /// saved.
        /// </summary>
        public EventHandler<ConversationStyleMenuItem> MenuItemSelected;
    }
}
