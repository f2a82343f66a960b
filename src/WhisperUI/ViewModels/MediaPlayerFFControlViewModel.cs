/*
 * Turns a video file path into a still preview frame for a chosen seek position. Setting VideoPath
 * and raising its change makes the constructor's handler read the file's duration, reset the
 * position stack to zero and extract a frame. Pushing a position and raising VideoPosition
 * extracts a new frame. Each extracted PNG path lands in ImagePath, whose change notification the
 * view uses to show the image.
 */
using dalnefen.Toolkit14;
using System.Collections.Concurrent;
using Microsoft.UI.Xaml;


namespace WhisperUI;

public class MediaPlayerFFControlViewModel : ViewModelBase,IDisposable
{
    public Func<XamlRoot> GetXamlRootCallback;

    /// <summary>
    /// Resets to the empty state and notifies; with VideoPath null, the constructor's handler skips
    /// the VideoPath branch, so no media probe or extraction follows.
    /// </summary>
    public void Dispose()
    {
        this.VideoPosition.Clear();
        VideoPath = null;
        VideoDuration = 0;
        this.RaisePropertyChanged(nameof(VideoPath));
        this.RaisePropertyChanged(nameof(VideoDuration));
        this.RaisePropertyChanged(nameof(HasImage));
    }

    /// <summary>
    /// True once VideoPath holds a value, not once a frame has actually been extracted.
    /// </summary>
    public bool HasImage
    {
        get
        {
            return VideoPath.IsNotEmptyItems();
        }
    }

    public string VideoPath { get; set; }
    public double VideoDuration { get; set; }
    /// <summary>
    /// Positions in milliseconds; only the top, most recent push is read, so older values from a
    /// slider drag stay below it until a new video load or Dispose clears the stack.
    /// </summary>
    public ConcurrentStack<double> VideoPosition { get; } = new ();
    public string ImagePath { get; set; }
    public ICustomEvent CustomEvent { get; }

    public XamlCommand<string> CopyCommand;
    public SimpleCommand DownloadCommand;
    public SimpleCommand SaveCommand;
    public SimpleCommand OpenCommand;


    public MediaPlayerFFControlViewModel(ICustomEvent customEvent)
    {
        this.CustomEvent = customEvent;
        InitCommands();
        // The auto-properties raise nothing themselves, so this handler only runs when a caller
        // sets a value and then raises its name through RaisePropertyChanged.
        this.PropertyChanged += async (_, e) =>
        {
            if (e.PropertyName == nameof(this.VideoPath) && this.VideoPath.IsNotEmptyItems())
            {

                var ffmpeg = await CLIToolBox.OpenMediaInfoFileAsync(VideoPath);    
                // Duration is kept in milliseconds, the same unit as the VideoPosition entries; a
                // 90-second file gives 90000.
                VideoDuration = ffmpeg.GetDuration().TotalMilliseconds;
                this.VideoPosition.Clear();
                // Seeding the stack with 0 makes the first preview the frame at the start of the
                // video.
                VideoPosition.Push(0);
                this.RaisePropertyChanged(nameof(VideoDuration));
                this.RaisePropertyChanged(nameof(HasImage));
                await UpdateVideoFrameAsync();
            }
            if (e.PropertyName == nameof(this.VideoPosition))
            {
                await UpdateVideoFrameAsync();
            }

        };
    }
    void InitCommands()
    {
        OpenCommand = new SimpleCommand( async c =>
        {
            using var op = CustomEvent.StartOp($"{nameof(ChatImageBubbleControlViewModel)}_{nameof(OpenCommand)}");
            if (ImagePath.IsNotEmptyItems())
            {
                await GlobalApp.OpenFileAsync(ImagePath);
            }
        });
        DownloadCommand = new SimpleCommand( async c =>
        {
            using var op = CustomEvent.StartOp($"{nameof(ChatImageBubbleControlViewModel)}_{nameof(DownloadCommand)}");
            
        });
        SaveCommand = new SimpleCommand( async c =>
        {

            using var op = CustomEvent.StartOp($"{nameof(ChatImageBubbleControlViewModel)}_{nameof(SaveCommand)}");
            
        });
        
    }

    private async Task UpdateVideoFrameAsync()
    {
        

        if (VideoPath.IsNotEmptyItems())
        {
            
            // 设置输出文件路径
            var outputFilePath = SystemExtension.GetTmpFileWithExtension("png");
           

            // Peek reads the newest position without removing it, so repeated calls reuse it; a
            // push of 1500 becomes TimeSpan 00:00:01.5. An empty stack skips extraction, but
            // ImagePath is still raised below.
            var success = VideoPosition.TryPeek(out var ticks);

            if (success)
            {
                string result = await CLIToolBox.ExtractVideoFrameAsync(VideoPath, outputFilePath, TimeSpan.FromMilliseconds(ticks));

                if (result != null)
                {
                    Console.WriteLine("Frame extracted to: " + result);
                    // The previous temp frame is removed before being replaced; a delete failure
                    // is swallowed so the new frame is still assigned.
                    if (ImagePath.IsNotEmptyItems() && File.Exists(ImagePath))
                    {
                        try
                        {
                            File.Delete(ImagePath);
                        }
                        catch (Exception)
                        {

                        }
                    }
                    ImagePath = result;

                }
                else
                {
                    // When extraction fails, the preview is cleared rather than left on the old
                    // frame.
                    ImagePath = null;
                    Console.WriteLine("Failed to extract frame.");
                }

            }
            
        }
        // Raised on every call, even without a video path, so the view always re-reads ImagePath.
        this.RaisePropertyChanged(nameof(ImagePath));


    }

}
