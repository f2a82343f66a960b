using System;

namespace dalnefen.ScorpioPlayer.Core.SPRC
{
    /// <summary>Commands of the Scorpio Player Remote Control (SPRC) protocol (JSON payloads over UDP port 3320 / the device tunnel).</summary>
    public enum SPRCCommand
    {
        None = 0,
        Discover,
        Register,
        TogglePlayPause,
        GetPlayList,
        UserSeek,
        Rewind,
        FastForward,
        SendTogglePlayPause,
        SendGetPlayList,
        SendStartPlayFile,
    }

    /// <summary>One SPRC message.</summary>
    public class SPRCPayload
    {
        public SPRCCommand Command { get; set; }
        /// <summary>Seek target in seconds (UserSeek).</summary>
        public double Position { get; set; }
        /// <summary>Command specific data (file path, play list JSON ...).</summary>
        public string Data { get; set; }
    }

    /// <summary>Sends SPRC commands to a remote player.</summary>
    public interface IRemoteService
    {
        void SendTogglePlayPause();
        void SendGetPlayList();
        void SendCmd(string cmd);
        void SendCmd(SPRCPayload payload, string ip = null);
    }

    /// <summary>The local player that SPRC commands act on.</summary>
    public interface IMediaController
    {
        TimeSpan Position { get; }
        void TogglePlayPause();
        void Seek(TimeSpan position);
    }
}
