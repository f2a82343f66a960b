/*
 * Exposes static app identity, version and device details, with fallbacks for when the app runs
 * without package identity or a platform call throws. Identity and version getters first consult
 * AppGlobalSettings.AppDebuggingIdentity and the Virtual constants, and otherwise read
 * Package.Current or the nested Info class. Info fills its values once, in its static constructor,
 * from three separately guarded blocks. CurrentDeviceFamily maps the platform device-family string
 * onto DeviceFamily.
 */
using System;
using System.Linq;

using Windows.ApplicationModel;
using Windows.Foundation.Metadata;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.System.Profile;

using WhisperUI;
using Windows.UI.ViewManagement;

namespace WhisperUI
{
    public class AppInfo
    {
        #region Virtual

        /// <summary>
        /// Any value still containing the text VirtualIdentity or VirtualVersion counts as unset in
        /// the Contains checks below.
        /// </summary>
        public const string VirtualIdentity = "VirtualIdentityPlaceholder";
        public const string VirtualVersion = "VirtualVersionPlaceholder";

        public static string PackageVersion => $"v{PackageVersionNumber}";
        public static string PackageFamilyName
        {
            get
            {
                // A non-empty debugging identity wins over both the constant and the package, and
                // is returned before Package.Current is touched.
                if (AppGlobalSettings.AppDebuggingIdentity.IsNotEmptyItems()) return AppGlobalSettings.AppDebuggingIdentity;
                if (VirtualIdentity.Contains("VirtualIdentity"))
                {
                    // Removes every occurrence of DEBUG, so AppDEBUG_abc becomes App_abc.
                    return Package.Current.Id.FamilyName.Replace("DEBUG", string.Empty);
                }
                else
                {
                    return VirtualIdentity;
                }
            }
        }
        public static string PackageDisplayName
        {
            get
            {
                try
                {
                    // Package.Current throws without package identity. The fallback calls
                    // PackageFamilyName only when that getter returns the override or
                    // VirtualIdentity before reaching Package.Current.
                    return Package.Current.DisplayName.Replace("DEBUG", string.Empty);
                }
                catch (Exception)
                {
                    // unpackaged (WindowsPackageType None): the app's identity, where the build or AppDebuggingIdentity gives one
                    return VirtualIdentity.Contains("VirtualIdentity") && AppGlobalSettings.AppDebuggingIdentity.IsEmptyItems() ? Info.ApplicationName : PackageFamilyName;
                }
            }
        }
        public static string PackageVersionNumber
        {
            get
            {
                if (VirtualVersion.Contains("VirtualVersion"))
                {
                    return Info.ApplicationVersion;
                }
                else
                {
                    return VirtualVersion;
                }
            }
        }

        #endregion

        #region Device Info

        /// <summary>
        /// Casts the helper's integer; 0 results when the family string matches none of the three
        /// checked values.
        /// </summary>
        public static DeviceFamily CurrentDeviceFamily => (DeviceFamily)CurrentDeviceFamilyInternal;
        private static int CurrentDeviceFamilyInternal
        {
            get
            {
                try
                {
                    // A Mobile family with mouse interaction counts as Desktop; if the
                    // view-settings call throws, it stays Mobile.
                    if (AnalyticsInfo.VersionInfo.DeviceFamily == "Windows.Mobile")
                    {
                        try
                        {
                            if (UIViewSettings.GetForCurrentView().UserInteractionMode == UserInteractionMode.Mouse)
                            {
                                return (int)DeviceFamily.Desktop;
                            }
                        }
                        catch (Exception) { }
                        return (int)DeviceFamily.Mobile;
                    }
                    if (AnalyticsInfo.VersionInfo.DeviceFamily == "Windows.Desktop")
                    {
                        return (int)DeviceFamily.Desktop;
                    }
                    if (AnalyticsInfo.VersionInfo.DeviceFamily == "Windows.Xbox")
                    {
                        return (int)DeviceFamily.Console;
                    }
                }
                catch
                {
                    // A failure reading the family string defaults to Desktop.
                    return (int)DeviceFamily.Desktop;
                }
                return 0;
            }
        }

        #endregion

        public static class Info
        {
            /// <summary>
            /// A default remains whenever its guarded block below throws before assigning it.
            /// </summary>
            public static string SystemFamily { get; } = "Unknown";
            public static string SystemVersion { get; } = "0.0.0.0";
            public static string SystemArchitecture { get; } = "Unknown";
            public static string ApplicationName { get; } = "App";
            public static string ApplicationVersion { get; } = "1.0.0.0";
            public static string DeviceManufacturer { get; } = "Unknown";
            public static string DeviceModel { get; } = "Unknown";

            static Info()
            {
                try
                {
                    SystemFamily = AnalyticsInfo.VersionInfo.DeviceFamily;
                    // The string is a decimal 64-bit value holding four 16-bit fields, highest
                    // first; hex 000A 0000 4A61 0001 yields 10.0.19041.1. A parse failure leaves
                    // SystemVersion at its default, while SystemFamily is already set.
                    ulong version = ulong.Parse(AnalyticsInfo.VersionInfo.DeviceFamilyVersion);
                    ulong major = (version & 0xFFFF000000000000L) >> 48;
                    ulong minor = (version & 0x0000FFFF00000000L) >> 32;
                    ulong build = (version & 0x00000000FFFF0000L) >> 16;
                    ulong revision = (version & 0x000000000000FFFFL);
                    SystemVersion = $"{major}.{minor}.{build}.{revision}";
                }
                catch { }

                try
                {
                    // Without package identity this throws first, leaving architecture, name and
                    // version at their defaults.
                    Package package = Package.Current;
                    SystemArchitecture = package.Id.Architecture.ToString();
                    ApplicationName = package.DisplayName;
                    PackageVersion version = package.Id.Version;
                    ApplicationVersion = string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
                }
                catch { }

                try
                {
                    // A throw before these assignments leaves manufacturer and model as Unknown.
                    EasClientDeviceInformation CustomerInformation = new();
                    DeviceManufacturer = CustomerInformation.SystemManufacturer;
                    DeviceModel = CustomerInformation.SystemProductName;
                }
                catch { }
            }
        }
    }
}
