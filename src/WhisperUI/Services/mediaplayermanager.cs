/*
 * Instance wrapper over the static MediaPlayerManager; each property reads and writes the matching
 * static member, so all instances share the current stream, file and IMDb progress.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using WhisperUI;

namespace WhisperUI;

public class mediaplayermanager : IMediaPlayerManager
{
    public IRandomAccessStreamOrNetStream CurrentStream { get => MediaPlayerManager.CurrentStream; set => MediaPlayerManager.CurrentStream = value; }
    public TheFile TheFile { get => MediaPlayerManager.TheFile; set => MediaPlayerManager.TheFile = value; }
    public IIMDbProgress CurrentIMDbProgress { get => MediaPlayerManager.CurrentIMDbProgress; set => MediaPlayerManager.CurrentIMDbProgress = value; }
}
