namespace Platform.Shared.Models;

/// <summary>
/// 文档聊天消息基类
/// </summary>
public abstract class DocumentChatMessageBase
{
    /// <summary>
    /// 用户问题
    /// </summary>
    public string Question { get; set; }

    /// <summary>
    /// AI回答
    /// </summary>
    public string Answer { get; set; }

    /// <summary>
    /// 消息时间
    /// </summary>
    public DateTime Timestamp { get; set; }
}
