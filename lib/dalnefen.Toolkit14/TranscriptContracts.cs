namespace dalnefen.Toolkit14;

/// <summary>A transcript of speech: timed text segments and the spoken language (stored as JSON).</summary>
public class TypedTranscript
{
    public class Segment
    {
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public string Text { get; set; }
    }

    public Segment[] Segments { get; set; }
    public string Language { get; set; }
    /// <summary>The audio file the transcript was made from.</summary>
    public string Source { get; set; }
}

/// <summary>An entry of a play list: a media file and its length once known.</summary>
public interface IPlayListItem
{
    string Path { get; }
    TimeSpan? NaturalDuration { get; set; }
}

/// <summary>A view that shows a state handed over as JSON.</summary>
public interface IStatusUpdatable
{
    void Apply(string json);
}
