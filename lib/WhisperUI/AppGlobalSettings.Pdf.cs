namespace WhisperUI;

public static partial class AppGlobalSettings
{
    /// <summary>Host of the Stirling-PDF server the PDF converter posts its tools to ({host}/api/v1/{tool}); its default address.</summary>
    public static string PDFConverterHost { get => Get("http://localhost:8080"); set => Set(value); }
}
