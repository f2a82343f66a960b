using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>
/// The signed-in user's identity (user id, profile, device code of the device sign-in), kept in the app settings.
/// </summary>
public class AppSettings : IAppSettings
{
    public string UserID
    {
        get => SettingService.Get<string>(nameof(AppSettings) + "_" + nameof(UserID), string.Empty);
        set => SettingService.Set(nameof(AppSettings) + "_" + nameof(UserID), value ?? string.Empty);
    }

    public int ProfileID
    {
        get => SettingService.Get(nameof(AppSettings) + "_" + nameof(ProfileID), 0);
        set => SettingService.Set(nameof(AppSettings) + "_" + nameof(ProfileID), value);
    }

    /// <summary>
    /// Code shown to sign this device in from another device.
    /// </summary>
    public string DeviceCode
    {
        get => SettingService.Get<string>(nameof(AppSettings) + "_" + nameof(DeviceCode), string.Empty);
        set => SettingService.Set(nameof(AppSettings) + "_" + nameof(DeviceCode), value ?? string.Empty);
    }
}
