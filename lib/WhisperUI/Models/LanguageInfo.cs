namespace WhisperUI
{
    /// <summary>One entry of the translator's language list (GetLanguageNames).</summary>
    public class LanguageInfo
    {
        public string code { get; set; }
        public string name { get; set; }
        public string nativeName { get; set; }
    }
}
