/*
 * Supplies fixed telemetry settings: an authentication API key, a connection string holding an
 * instrumentation key with ingestion and live endpoints, and dependency tracking turned off.
 */
using dalnefen.Toolkit14;

namespace WhisperUI
{
    public class AIKeyProvider : IAIKeyProvider
    {
        public string AuthenticationApiKey => "<authentication-api-key>";
        public string ConnectionString => "InstrumentationKey=<instrumentation-key>;IngestionEndpoint=https://australiaeast-1.in.applicationinsights.azure.com/;LiveEndpoint=https://australiaeast.livediagnostics.monitor.azure.com/";
        public bool TrackDependency => false;
    }
}
