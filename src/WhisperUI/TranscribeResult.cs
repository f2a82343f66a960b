/*
 * A data holder with two settable strings, DisplayName and JSON, and no logic.
 */
namespace WhisperUI;


public class TranscribeResult
{
    public string DisplayName { get; set; }
    public string JSON { get; set; }
}
