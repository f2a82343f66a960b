using System;
using Microsoft.UI;
using Microsoft.UI.Xaml.Media;

namespace WhisperUI;

/// <summary>
/// Base class for chat messages in document Q&A (PDF, Epub, etc.)
/// </summary>
public abstract class DocumentChatMessageBase
{
    /// <summary>
    /// Header/title to display above the message content (e.g., "You", "AI Assistant")
    /// </summary>
    public string Header { get; set; } = null!;
    
    /// <summary>
    /// Content text of the message
    /// </summary>
    public string Content { get; set; } = null!;
    
    /// <summary>
    /// Icon glyph character (from Segoe MDL2 Assets font)
    /// </summary>
    public string Icon { get; set; } = null!;
    
    /// <summary>
    /// Color of the icon
    /// </summary>
    public SolidColorBrush IconColor { get; set; } = null!;
    
    /// <summary>
    /// Color of the message content text
    /// </summary>
    public SolidColorBrush ContentColor { get; set; } = null!;
    
    /// <summary>
    /// Formatted timestamp string
    /// </summary>
    public string Timestamp { get; set; } = null!;
    
    /// <summary>
    /// Role of the message: "user", "assistant", or "system"
    /// </summary>
    public string Role { get; set; } = null!;
    
    /// <summary>
    /// Whether this message is from the user
    /// </summary>
    public bool IsUserMessage => Role == "user";
    
    /// <summary>
    /// Whether this message is from the AI assistant
    /// </summary>
    public bool IsAssistantMessage => Role == "assistant";
    
    /// <summary>
    /// Whether this message is a system message
    /// </summary>
    public bool IsSystemMessage => Role == "system";
    
    /// <summary>
    /// Gets the formatted timestamp (alias for backward compatibility)
    /// </summary>
    [Obsolete("Use Timestamp property directly as string")]
    public string TimestampFormatted => Timestamp;
    
    /// <summary>
    /// Font family for the message content
    /// </summary>
    public string FontFamily { get; set; } = "Segoe UI";
    
    /// <summary>
    /// Font size for the message content
    /// </summary>
    public double FontSize { get; set; } = 14;
}
