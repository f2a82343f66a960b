namespace Platform.Shared.Models;

/// <summary>
/// 文档文件项基类
/// </summary>
public abstract class DocumentFileItemBase
{
    /// <summary>
    /// 文件名
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// 文件路径
    /// </summary>
    public string FilePath { get; set; }
}
