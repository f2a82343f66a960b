/*
 * Process-wide static slots for People and CollectionPlaylist arrays, shared by any code that
 * reads them. Both stay null until assigned.
 */
using dalnefen.Toolkit14;
using MoviesFinder;

namespace WhisperUI;

public static class HomeCache
{
    public static People[]? Peoples { get; set; }

    public static CollectionPlaylist[]? CollectionPlaylistPlaylists { get; set; }
}
