namespace WhisperUI;

/// <summary>Hosts of the IxreVik services (CDN for logos and images).</summary>
public interface IIXREVIKHostProvider
{
    string DefaultCDN { get; }
}

/// <summary>The ScorpioX host provider; same contract (implemented by scorpioxhostprovider).</summary>
public interface ISCORPIOXHostProvider : IIXREVIKHostProvider
{
}
