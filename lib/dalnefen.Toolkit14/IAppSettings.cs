namespace dalnefen.Toolkit14;

/// <summary>The signed-in user's identity settings.</summary>
public interface IAppSettings
{
    string UserID { get; set; }
    int ProfileID { get; set; }
    string DeviceCode { get; set; }
}
