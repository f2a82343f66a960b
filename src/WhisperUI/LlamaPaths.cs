/*
 * Plain holder for three settable path strings, with no logic or validation.
 */
namespace WhisperUI
{
    public class LlamaPaths
    {
        public string llama { get; set; }
        public string llama_gpu { get; set; }
        public string models_folder { get; set; }
    }
}
