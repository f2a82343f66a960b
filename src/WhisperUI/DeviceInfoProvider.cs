/*
 * Reports device and app details through IDeviceInfoProvider. Hardware model, manufacturer,
 * friendly name and OS text come from the nested DeviceInfoHelper. Package name and version come
 * from the app package, and language comes from the user's globalization preferences. Nothing is
 * cached beyond the one helper instance, so each property read queries the system again. Fixed
 * values report a desktop, non-sideloaded Windows build.
 */
using dalnefen.Toolkit14;
using XPackage = Windows.ApplicationModel.Package;
using CPackage = Windows.ApplicationModel.PackageVersion;
using dalnefen.ScorpioPlayer.Core;
using static WhisperUI.AppGlobalSettings;

namespace WhisperUI;
public class DeviceInfoProvider : IDeviceInfoProvider
{
    DeviceInfoHelper helper = new();

    /// <summary>
    /// Keeps the text before the first underscore of the package family name, so "MyApp_abc123"
    /// gives "MyApp".
    /// </summary>
    public string PackageName => AppInfo.PackageFamilyName.Split('_')[0];
    public string Model => helper.Model;

    public string Manufacturer => helper.Manufacturer;

    public string Name => helper.Name;

    public string VersionString => helper.VersionString;

    public string Platform => helper.Platform;

    public string Idiom => "Desktop";

    public string DeviceType => "WinUI3";

    public Dictionary<string, string> RuntimeFlags => RuntimeService.RuntimeFlags;

    public Version Version
    {
        get
        {
            // When IsSkiaMacOSApp holds, the version string is parsed instead, and Version throws
            // if that text is not a valid version.
            if (IsSkiaMacOSApp)
                return new Version(XamarinExtension.VersionString());

            var v = XPackage.Current.Id.Version;
            return new Version(v.Major, v.Minor, v.Build, v.Revision);
        }
    }

    public string Language
    {
        get
        {
            // Indexing [0] throws when the preference list is empty, and any exception falls back
            // to "unknown", so callers always get a string.
            try
            {
                return Windows.System.UserProfile.GlobalizationPreferences.Languages[0];
            }
            catch (Exception)
            {
                return "unknown";
            }
        }
    }

    public bool Sideload => false;

    public DeviceFamily DeviceFamily => DeviceFamily.Windows;

    /// <summary>
    /// Each property builds its own EasClientDeviceInformation, so every read asks the OS afresh
    /// instead of sharing one snapshot.
    /// </summary>
    public class DeviceInfoHelper
    {
        public string Model
        {
            get
            {
                Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation eas =
                new Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation();
                return eas.SystemProductName;
            }
        }

        public string Manufacturer
        {
            get
            {
                Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation eas =
                new Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation();
                return eas.SystemManufacturer;
            }
        }

        public string Name
        {
            get
            {
                Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation eas =
                new Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation();
                return eas.FriendlyName;
            }
        }

        public string VersionString
        {
            get
            {
                Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation eas =
                new Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation();
                return eas.OperatingSystem;
            }
        }

        /// <summary>
        /// Returns the device family text reported by AnalyticsInfo, which is separate from the
        /// fixed Idiom and DeviceType values.
        /// </summary>
        public string? Platform
        {
            get
            {
                return Windows.System.Profile.AnalyticsInfo.VersionInfo.DeviceFamily;
            }
        }
    }
}
