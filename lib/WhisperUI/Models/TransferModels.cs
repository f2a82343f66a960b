namespace WhisperUI
{
    /// <summary>Message put on a server queue for a native handler (HttpHelper.EnqueuePOST): who asked, and the handler's payload as JSON.</summary>
    public class UserProfileItem
    {
        public string UserId { get; set; }
        public int ProfileId { get; set; }
        public string Payload { get; set; }
    }

    /// <summary>A subtitle file sent to a remote player over the TCP media server (Get_Subtitles): file name and base64 content.</summary>
    public class SubtitlePackage
    {
        public string Name { get; set; }
        public string Base64 { get; set; }
    }
}
