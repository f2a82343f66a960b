namespace WhisperUI;

/// <summary>
/// A command sent to a paired device through IDeviceTunnel.SendAsync as JSON
/// (e.g. Command = "MoviePage", Payload = IMDb id); the receiver reads it back with FromJSONObject&lt;DeviceCommand&gt;().
/// </summary>
public class DeviceCommand
{
    public string Command { get; set; }
    public string Payload { get; set; }
    public string UserId { get; set; }
    public int ProfileID { get; set; }
}
