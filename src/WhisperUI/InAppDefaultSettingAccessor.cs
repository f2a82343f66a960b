/*
 * Reads and writes settings through SettingService and raises a property change for each written
 * key. Two reset keys clear groups of stored settings and restart the app without storing
 * anything. Language, backdrop, background image and native library changes also restart the app
 * after being stored. GetDouble and GetInt return 0 for any key.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using static WhisperUI.AppGlobalSettings;

namespace WhisperUI
{
    public class InAppDefaultSettingAccessor : SettingsAccessor
    {

        public double GetDouble(string key) => default;
        public int GetInt(string key) => default;
        public string GetValue(string key, string defaultValue) => SettingService.Get(key, defaultValue).IfEmptyUse(defaultValue);
        public string GetValue(string key) => GetValue(key, null);

        /// <summary>
        /// The default is passed as "True" or "False" so a missing key parses back to it;
        /// bool.Parse throws on any other stored text.
        /// </summary>
        public bool GetBool(string key, bool defaultValue = false)
        {
            var str = GetValue(key, defaultValue.ToString());
            if (str != null)
                return bool.Parse(str);

            return defaultValue;
        }

        public void ResetAll()
        {
            // A predicate that is always true clears every stored key.
            SettingService.Clear((k) => true);
        }

        public void SetValue(string key, string value)
        {
            // Removes keys that start with the inference prefix but keeps the exact prefix key, so
            // XChatGPTChatLLMInferenceParamsTemp goes and XChatGPTChatLLMInferenceParams stays;
            // bool.Parse throws if value is not a boolean.
            if (key == "ResetXChatGPTChatLLMInferenceParams" && bool.Parse(value))
            {
                SettingService.Clear((k) =>
                {
                    if (k.StartsWith("XChatGPTChatLLMInferenceParams") &&
                    k != "XChatGPTChatLLMInferenceParams")
                    {
                        return true;
                    }
                    return false;
                });
                IOC.Container.GetInstance<IUnkownFunctions>().AppInstanceRestart();
                return;
            }

            // Unlike the inference reset, the bare XChatGPTChatLLMModelParams key also matches
            // StartsWith and is cleared.
            if (key == "ResetXChatGPTChatLLMModelParams" && bool.Parse(value))
            {
                SettingService.Clear((k) =>
                {
                    if (k.StartsWith("XChatGPTChatLLMModelParams"))
                    {
                        return true;
                    }
                    return false;
                });
                IOC.Container.GetInstance<IUnkownFunctions>().AppInstanceRestart();
                return;
            }

            // The value is stored and listeners are notified before any restart request below.
            SettingService.Set(key, value);
            RaisePropertyChanged(key);
            switch (key)
            {
                case "Language":
                    break;
                case "SystemBackdrops":
                case "UseBackgroundImage":
                case "NativeLibrary":
                    IOC.Container.GetInstance<IUnkownFunctions>().AppInstanceRestart();
                    break;
                default:
                    break;
            }

            // Language is left out of the switch and handled here, so SetUserLanguage runs before
            // the restart is requested.
            if (key == "Language")
            {
                SetUserLanguage();
                IOC.Container.GetInstance<IUnkownFunctions>().AppInstanceRestart();
                return;
            }
        }
    }
}
