/*
 * Read-through view of global app settings for the device interface; TrailerPlayed is the only
 * writable property and writes straight to ConstantValues, while TryVibration delegates to
 * AppGlobalSettings.
 */
using dalnefen.Toolkit14;
using WhisperUI;

namespace WhisperUI;


public class devicesettings : IDeviceSettings
{
    public bool CastToDevice => AppGlobalSettings.CastToDevice;
    public string CurrentDevice => AppGlobalSettings.CurrentDevice;
    public bool PreferLevel30Playback => AppGlobalSettings.PreferLevel30Playback;
    public bool UseProxy => AppGlobalSettings.UseProxy;
    public int TrailerPlayedReview => ConstantValues.TrailerPlayedReview;
    public int TrailerPlayed { get => ConstantValues.TrailerPlayed; set => ConstantValues.TrailerPlayed = value; }

    public void RequestReview()
    {
    }

    public void TryVibration()
    {
        AppGlobalSettings.TryVibration();
    }
}
