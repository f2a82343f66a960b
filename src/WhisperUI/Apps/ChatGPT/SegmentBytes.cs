/*
 * A plain data shape holding a language string and an array of segments, each with start and end
 * time strings, text and an untyped lines value.
 */
namespace WhisperUI.Apps.ChatGPT
{
    public class SegmentBytes
    {
        public Segment[] segments { get; set; }
        public string language { get; set; }

        public class Segment
        {
            public string startTime { get; set; }
            public string endTime { get; set; }
            public string text { get; set; }
            public object lines { get; set; }
        }
    }
}
