using Microsoft.UI.Xaml;
using WhisperUI.Services;

namespace WhisperUI;

/// <summary>
/// 表示一个 XLSX 文件项，包含文件信息和索引状态
/// 继承自 DocumentFileItemBase 以复用文档文件管理基础设施
/// </summary>
public class XLSXFileItem : DocumentFileItemBase
{
}
