/*
 * Stores and reads typed values in a named container of the app's local or roaming settings,
 * creating the container on demand. Set and Get both swallow every exception, so a failure shows
 * up only as a missing write or the default value. The DateTime helpers store a fixed-format
 * string in local settings through the same Set and Get.
 */
using System;
using Windows.Storage;

namespace PasswordHello.Services
{
    public class SettingService//setting
    {
        public static void Set<T>(string key, T value, string containerName = "settings", bool useRoaming = false)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            try
            {
                Windows.Storage.ApplicationDataContainer localSettings;
                if (useRoaming == false)
                {
                    localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
                }
                else
                {
                    localSettings = Windows.Storage.ApplicationData.Current.RoamingSettings;
                }

                // CreateContainer with Always opens the container if it already exists, so
                // repeated calls don't reset stored values.
                localSettings.CreateContainer(containerName, Windows.Storage.ApplicationDataCreateDisposition.Always);
                if (localSettings.Containers.ContainsKey(containerName))
                {
                    localSettings.Containers[containerName].Values[key] = value;
                }
            }
            catch (Exception)
            {

            }
        }

        public static T Get<T>(string key, T defaultValue, string containerName = "settings", bool useRoaming = false)
        {
            try
            {
                if (string.IsNullOrEmpty(key))
                {
                    return defaultValue;
                }

                Windows.Storage.ApplicationDataContainer localSettings;
                if (useRoaming == false)
                {
                    localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
                }
                else
                {
                    localSettings = Windows.Storage.ApplicationData.Current.RoamingSettings;
                }
                localSettings.CreateContainer(containerName, Windows.Storage.ApplicationDataCreateDisposition.Always);
                if (localSettings.Containers.ContainsKey(containerName) &&
                    localSettings.Containers[containerName].Values[key] != null)
                {
                    // A stored value of another type throws InvalidCastException, which the catch
                    // turns into defaultValue.
                    return (T)localSettings.Containers[containerName].Values[key];
                }
            }
            catch (Exception)
            {

            }
            return defaultValue;
        }

        public static void SetDateTime(string key, DateTime value, string containerName = "settings")
        {
            // The format keeps whole seconds only, so milliseconds and the DateTimeKind are lost
            // on the round trip; these helpers never pass useRoaming.
            Set(key, value.ToString("yyyyMMddHHmmss", new System.Globalization.CultureInfo("en-US")), containerName);
        }

        public static DateTime GetDateTime(string key, DateTime defaultValue, string containerName = "settings")
        {
            string str = Get<string>(key, string.Empty, containerName);
            if (string.IsNullOrEmpty(str))
            {
                return defaultValue;
            }
            // A stored string not in this 14-digit format throws FormatException here, since this
            // call sits outside any catch.
            return DateTime.ParseExact(str, "yyyyMMddHHmmss", new System.Globalization.CultureInfo("en-US"));
        }
    }
}
