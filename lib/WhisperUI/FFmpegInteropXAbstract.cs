using System.Globalization;
using CliWrap;
using CliWrap.Buffered;
using dalnefen.Toolkit14;
using FFmpegInteropX;

namespace WhisperUI;

/// <summary>
/// Video helpers on top of FFmpeg: the picture size of a video and single frames as PNG files.
/// </summary>
public interface IFFmpegInteropXAbstract
{
    /// <summary>
    /// Width and height of the first video stream of <paramref name="path"/>, and the size as text
    /// ("[WIDTHXHEIGHT]", empty when the file has no video) to put into file names.
    /// </summary>
    Task<(int width, int height, string formatstring)> GetWidthHeightAsync(string path);

    /// <summary>The frame at <paramref name="position"/> of <paramref name="videoPath"/> as a temporary PNG file; null when it fails.</summary>
    Task<string?> ExtractVideoFrameAsPngFileAsync(TimeSpan position, string videoPath);
}

public class FFmpegInteropXAbstract : IFFmpegInteropXAbstract
{
    public async Task<(int width, int height, string formatstring)> GetWidthHeightAsync(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return (0, 0, string.Empty);
        }
        using var source = await FFmpegMediaSource.CreateFromUriAsync(path);
        if (source.CurrentVideoStream is { PixelWidth: > 0, PixelHeight: > 0 } video)
        {
            return (video.PixelWidth, video.PixelHeight, $"[{video.PixelWidth}X{video.PixelHeight}]");
        }
        return (0, 0, string.Empty);
    }

    public async Task<string?> ExtractVideoFrameAsPngFileAsync(TimeSpan position, string videoPath)
    {
        if (string.IsNullOrEmpty(videoPath) || !File.Exists(videoPath))
        {
            return null;
        }
        if (position < TimeSpan.Zero)
        {
            position = TimeSpan.Zero;
        }

        var pngFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
        var result = await Cli.Wrap(NativeResource.FFmpegExecutable)
            .WithArguments(new[]
            {
                "-hide_banner", "-y",
                "-ss", position.TotalSeconds.ToString("0.###", CultureInfo.InvariantCulture),
                "-i", videoPath,
                "-frames:v", "1",
                pngFile,
            })
            .WithValidation(CommandResultValidation.None)
            .ExecuteBufferedAsync();

        return result.ExitCode == 0 && File.Exists(pngFile) ? pngFile : null;
    }
}
