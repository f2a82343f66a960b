using WhisperUI.Services;

namespace WhisperUI;

/// <summary>
/// XLSX 问答对话消息模型
/// 继承自 DocumentChatMessageBase 以复用文档问答消息基础设施
/// </summary>
public class XLSXQnAChatMessage : DocumentChatMessageBase
{
}
