/*
 * Describes one configurable option as a mutable record with its key, description, value type,
 * default, accepted values, parent group and enabled flag, and lists group names as string
 * constants.
 */
using Microsoft.Windows.ApplicationModel.Resources;

namespace WhisperUI.Apps.Downloader
{
    public class AriaOptions
    {
        public string Key { get; set; }
        public string Descrition { get; set; }
        /// <summary>
        /// The CLR type the option's value is expected to have, kept apart from Default so callers
        /// can check or convert values.
        /// </summary>
        public Type Type { get; set; }
        public object Default { get; set; }
        /// <summary>
        /// Typed as object, so the shape of the accepted values is left to the code that reads it.
        /// </summary>
        public object AccpetedValues { get; set; }
        public string Parent { get; set; }

        public bool Enable { get; set; }
    }

    public class AriaOptionsConstant
    {
        public const string BitTorrentSpecificOptions = "BitTorrentSpecificOptions";
        public const string BasicOptions = "BasicOptions";
        public const string HTTPSpecificOptions = "HTTPSpecificOptions";
        public const string MetalinkSpecificOptions = "MetalinkSpecificOptions";
        public const string FTPSFTPSpecificOptions = "FTPSFTPSpecificOptions";
        public const string RPCOptions = "RPCOptions";
        public const string HTTPFTPSFTPOptions = "HTTPFTPSFTPOptions";
        public const string AdvancedOptions = "AdvancedOptions";
    }
}
