/*
 * Holds one chat message's text, header, icon, colors, font and role for display, and derives
 * read-only values from Role and Header so bindings can style and place each message.
 */
using System;
using System.Linq;

namespace WhisperUI
{
    public class MediaToolkitChatMessage
    {
        public string Header { get; set; }
        public string Content { get; set; }
        public string Icon { get; set; }
        public Microsoft.UI.Xaml.Media.SolidColorBrush IconColor { get; set; }
        public Microsoft.UI.Xaml.Media.SolidColorBrush ContentColor { get; set; }
        public string Timestamp { get; set; }
        public string FontFamily { get; set; } = "Segoe UI";
        public double FontSize { get; set; } = 14.0;
        public string Role { get; set; }

        // Helper properties to simplify binding and styling
        public bool IsUserMessage => Role == "user";
        /// <summary>
        /// Case-sensitive match on "Command" or "Generated"; a null Header yields false rather than
        /// throwing.
        /// </summary>
        public bool IsCommandMessage => Header?.Contains("Command") == true || Header?.Contains("Generated") == true;
        /// <summary>
        /// Only the exact role "user" aligns right; any other or null Role aligns left.
        /// </summary>
        public Microsoft.UI.Xaml.HorizontalAlignment MessageAlignment => 
            Role == "user" ? Microsoft.UI.Xaml.HorizontalAlignment.Right : Microsoft.UI.Xaml.HorizontalAlignment.Left;
    }
}
