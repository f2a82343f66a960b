// Stand-in for the ComputeSharp.WinUI package (not served by NuGet here): IShaderRunner, ShaderRunner<T>
// and AnimatedComputeShaderPanel, only the members the project calls. Instead of a DirectX swap chain the
// panel renders the shader on the CPU at a reduced resolution into a WriteableBitmap shown by an Image.
using System.Runtime.InteropServices.WindowsRuntime;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;

namespace ComputeSharp.WinUI
{
    /// <summary>Produces the frames of an animated shader.</summary>
    public interface IShaderRunner
    {
        /// <summary>Renders the frame at <paramref name="time"/> as width x height RGBA colours in [0, 1].</summary>
        Float4[] Render(TimeSpan time, int width, int height);
    }

    /// <summary>Runs the shader that <c>shaderFactory</c> builds for each frame time.</summary>
    public sealed class ShaderRunner<T> : IShaderRunner
        where T : struct, IPixelShader<Float4>
    {
        private readonly Func<TimeSpan, T> shaderFactory;

        public ShaderRunner(Func<TimeSpan, T> shaderFactory)
        {
            this.shaderFactory = shaderFactory ?? throw new ArgumentNullException(nameof(shaderFactory));
        }

        public Float4[] Render(TimeSpan time, int width, int height)
        {
            var shader = shaderFactory(time);
            return PixelShaderDispatcher.Run<T, Float4>(shader, width, height);
        }
    }

    /// <summary>A panel that shows an <see cref="IShaderRunner"/> animation while not paused.</summary>
    public sealed class AnimatedComputeShaderPanel : UserControl
    {
        private const int MaxRenderWidth = 320;
        private const int MaxRenderHeight = 180;

        private readonly Image image = new() { Stretch = Stretch.Fill };
        private readonly System.Diagnostics.Stopwatch clock = new();
        private Microsoft.UI.Dispatching.DispatcherQueueTimer? timer;
        private WriteableBitmap? bitmap;
        private bool isPaused = true;
        private bool isLoaded;

        public AnimatedComputeShaderPanel()
        {
            Content = image;
            IsHitTestVisible = false;
            Loaded += (_, _) => { isLoaded = true; UpdateTimer(); };
            Unloaded += (_, _) => { isLoaded = false; UpdateTimer(); };
        }

        public IShaderRunner? ShaderRunner { get; set; }

        public bool IsPaused
        {
            get => isPaused;
            set
            {
                isPaused = value;
                UpdateTimer();
            }
        }

        private void UpdateTimer()
        {
            bool run = isLoaded && !isPaused;
            if (run)
            {
                if (timer is null)
                {
                    timer = DispatcherQueue.CreateTimer();
                    timer.Interval = TimeSpan.FromMilliseconds(33);
                    timer.Tick += (_, _) => RenderFrame();
                }
                clock.Start();
                timer.Start();
            }
            else
            {
                timer?.Stop();
                clock.Stop();
            }
        }

        private void RenderFrame()
        {
            if (ShaderRunner is not { } runner || ActualWidth < 1 || ActualHeight < 1)
            {
                return;
            }

            // Unlike ComputeSharp's swap-chain panel, which draws at the panel's size, this caps
            // the frame at 320 x 180 and stretches it. For example, 1280 x 1000 gives scale 0.18,
            // which renders 230 x 180.
            double scale = Math.Min(1d, Math.Min(MaxRenderWidth / ActualWidth, MaxRenderHeight / ActualHeight));
            int width = Math.Max(1, (int)(ActualWidth * scale));
            int height = Math.Max(1, (int)(ActualHeight * scale));

            if (bitmap is null || bitmap.PixelWidth != width || bitmap.PixelHeight != height)
            {
                bitmap = new WriteableBitmap(width, height);
                image.Source = bitmap;
            }

            var pixels = runner.Render(clock.Elapsed, width, height);
            var bytes = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                var p = pixels[i];
                float a = Math.Clamp(p.W, 0f, 1f);
                // BGRA, premultiplied alpha.
                bytes[i * 4 + 0] = (byte)(Math.Clamp(p.Z, 0f, 1f) * a * 255);
                bytes[i * 4 + 1] = (byte)(Math.Clamp(p.Y, 0f, 1f) * a * 255);
                bytes[i * 4 + 2] = (byte)(Math.Clamp(p.X, 0f, 1f) * a * 255);
                bytes[i * 4 + 3] = (byte)(a * 255);
            }

            using (var stream = bitmap.PixelBuffer.AsStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            bitmap.Invalidate();
        }
    }
}
