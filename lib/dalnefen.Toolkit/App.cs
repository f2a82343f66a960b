namespace dalnefen.Toolkit.App;

/// <summary>The functions of the SCORPIO player web API ("method" query value).</summary>
public enum SCORPIOPlayerAPIMethod
{
    /// <summary>Subtitle search of the SubHub service.</summary>
    SubHub,
}
