namespace WhisperUI;

/// <summary>
/// Base class for document file items (PDF, Epub, etc.)
/// </summary>
public abstract class DocumentFileItemBase
{
    /// <summary>
    /// Full path to the document file
    /// </summary>
    public string FilePath { get; set; } = null!;
    
    /// <summary>
    /// File name for display
    /// </summary>
    public string FileName { get; set; } = null!;
    
    /// <summary>
    /// File size in bytes
    /// </summary>
    public long FileSize { get; set; }
    
    /// <summary>
    /// Formatted file size for display (e.g., "3.8 MB")
    /// </summary>
    public string DisplaySize { get; set; } = null!;
}
