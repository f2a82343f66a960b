/*
 * Deserialization shapes for a model catalog: source strings plus models, each with name, size and
 * MD5.
 */
namespace WhisperUI
{
    public class WhisperModelInfo
    {
        public string[] sources { get; set; }
        public WhisperModel[] models { get; set; }
    }
    public class WhisperModel
    {
        public string Name { get; set; }
        public long Size { get; set; }
        public string MD5 { get; set; }
    }
}
