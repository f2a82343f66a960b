using PDFAnalyzer.VectorDB;

namespace WhisperUI;

/// <summary>
/// HasMessageGenerator is true exactly when MessageGenerator is non-null.
/// </summary>
public class MessageItem: IHasReferences
{
    /// <summary>
    /// 发送者
    /// </summary>
    public string Sender { get; set; }
    /// <summary>
    /// 消息
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// 嵌入式图片
    /// </summary>
    public string[] ImagePath { get; set; }

    /// <summary>
    /// 生成器
    /// </summary>
    public IAsyncEnumerable<string> MessageGenerator { get; set; }

    /// <summary>
    /// 有生成器
    /// </summary>
    public bool HasMessageGenerator => MessageGenerator != null;

    public bool IsSystemMessage { get; set; }

    /// <summary>
    /// Stays null unless assigned.
    /// </summary>
    public List<TextChunk> References { get; set; }
}
