namespace WhisperUI;

/// <summary>
/// Keys of the telemetry and authentication services (implemented by <see cref="AIKeyProvider"/>).
/// </summary>
public interface IAIKeyProvider
{
    string AuthenticationApiKey { get; }

    /// <summary>
    /// Application Insights connection string.
    /// </summary>
    string ConnectionString { get; }

    bool TrackDependency { get; }
}
