/*
 * Wraps a MonoTorrent ITorrentFileInfo as a view-model item that exposes the file's path, length
 * and percent complete, plus its piece bitfield as text. Every property reads the torrent file
 * info live, so nothing is cached between calls.
 */
using dalnefen.Toolkit14;

using MonoTorrent;
using MonoTorrent.Client;

namespace WhisperUI
{
    public class DLItemFile : ViewModelBase, IDLItemFile, dalnefen.Toolkit14.IItem
    {
        readonly ITorrentFileInfo torrentFileInfo;
        public DLItemFile(ITorrentFileInfo torrentFileInfo)
        {
            this.torrentFileInfo = torrentFileInfo;
        }

        public string Name => torrentFileInfo.Path;
        public double Progress => torrentFileInfo.BitField.PercentComplete;
        public double Size => torrentFileInfo.Length;

        /// <summary>
        /// Produces one character per bitfield entry, in order: '1' for a set entry and '0'
        /// otherwise. For example, pieces [true, false, true] give "101". Returns null when
        /// IsNotEmptyItems rejects the bitfield.
        /// </summary>
        public string? Bits
        {
            get
            {
                if (torrentFileInfo.BitField.IsNotEmptyItems())
                {
                    System.Text.StringBuilder bits = new System.Text.StringBuilder();

                    foreach (var item in torrentFileInfo.BitField)
                    {
                        bits.Append(item ? "1" : "0");

                    }
                    return bits.ToString();
                }
                return default;
            }
        }
    }
}
