namespace WhisperUI;

public static partial class AppGlobalSettings
{
    /// <summary>The subtitle search service of the subtitle downloader (SubhubPageViewModel.base_url is its /api/hub).</summary>
    public static string CaptionHubHost { get => Get("https://api.captionhub.example"); set => Set(value); }

    /// <summary>The shooter subtitle API that CaptionService posts a picked video's hash to ({host}/api/subapi.php).</summary>
    public static string ShooterHost { get => Get("https://www.shooter.cn"); set => Set(value); }
}
