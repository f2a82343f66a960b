/*
 * Record of path, ffmpeg, start and end strings, with remote defaulting to false.
 */
namespace WhisperUI;

record Voice(string path, string ffmpeg, string start, string end,bool remote = false)
{
}
