/*
 * Holds a deserialized transcript: the detected language plus segments with float start and end
 * times, text and optional word-level timings. The lowercase property names match the JSON keys
 * directly.
 */
namespace WhisperUI
{
    public class TypedTranscriptRaw
    {
        public SegmentRaw[] segments { get; set; }
        public string language { get; set; }

        public class SegmentRaw
        {
            public float start { get; set; }
            public float end { get; set; }
            public string text { get; set; }
            /// <summary>
            /// 有的会分词
            /// </summary>
            public SegmentWord[] words { get; set; }

        }
        public class SegmentWord
        {
            public float start { get; set; }
            public float end { get; set; }
            public string word { get; set; }
        }
    }
}
