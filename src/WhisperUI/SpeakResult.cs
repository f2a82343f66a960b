/*
 * Record pairing a path with an execution string.
 */
namespace WhisperUI;

record SpeakResult(string path, string execution)
{
}
