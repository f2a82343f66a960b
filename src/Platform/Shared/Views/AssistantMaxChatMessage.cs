/*
 * Holds the display data for one chat message (text, icon, colour brushes, timestamp and font
 * settings), and its role string decides which of three flags is true.
 */
using Microsoft.UI.Xaml.Media;

namespace Platform.Shared.Views;

// 智能助手聊天消息模型
public class AssistantMaxChatMessage
{
    public string Header
    {
        get; set;
    }
    public string Content
    {
        get; set;
    }
    public string Icon
    {
        get; set;
    }
    public SolidColorBrush IconColor
    {
        get; set;
    }
    public SolidColorBrush ContentColor
    {
        get; set;
    }
    public string Timestamp
    {
        get; set;
    }
    public string Role
    {
        get; set;
    }
    /// <summary>
    /// These comparisons are exact and case-sensitive, so a role such as "User" or null leaves all
    /// three flags false.
    /// </summary>
    public bool IsUserMessage => Role == "user";
    public bool IsAssistantMessage => Role == "assistant";
    public bool IsSystemMessage => Role == "system";
    public string FontFamily
    {
        get; set;
    } = "Segoe UI";
    public double FontSize
    {
        get; set;
    } = 14;
}
