/*
 * Holds whisper.cpp JSON output: the detected language under result, and transcription entries
 * that each carry text plus an integer from/to offset pair. The lowercase names mirror the JSON
 * keys.
 */
namespace WhisperUI
{
    /// <summary>
    /// whisper.cpp json 返回的结果
    /// </summary>
    public class WhisperCPPJsonRaw
    {
        public Result result { get; set; }

        /// <summary>
        /// Transcript 这是一个字幕！
        /// </summary>
        public Transcription[] transcription { get; set; }

        public class Result
        {
            public string language { get; set; }
        }

        public class Transcription
        {
            public Offsets offsets { get; set; }
            public string text { get; set; }

        }
        public class Offsets
        {
            public int from { get; set; }

            public int to { get; set; }
        }
    }
}
