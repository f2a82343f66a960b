namespace WhisperUI;

/// <summary>
/// Sent as JSON to the whisper endpoints. Task is filled only when translation is enabled.
/// </summary>
public class WhisperCPPPayload
{
    /// <summary>
    /// 文件
    /// </summary>
    public string FileName { get; set; }
    /// <summary>
    /// 生成非英语语言,没有这个参数,模型会自动翻译为英语
    /// </summary>
    public string? Language { get; set; }
    /// <summary>
    /// 任务
    /// </summary>
    public string? Task { get; set; }
    /// <summary>
    /// 切割成字母
    /// </summary>
    public string? MaxLen { get; set; }
    /// <summary>
    /// 转按格式
    /// </summary>
    public string? Ffmpeg { get; set; }

    /// <summary>
    /// Full model path, or null when no model file was found.
    /// </summary>
    public string ExecutingModel { get; set; }

    public string? WhisperCppExe { get; set; }
    /// <summary>
    /// 删除文件
    /// </summary>
    public bool? DeleteFile { get; set; }
}
