// Stand-in for the ComputeSharp package (not served by NuGet here): GraphicsDevice, ReadWriteBuffer<T>,
// the Float2/Float4 vector types, ThreadIds/DispatchSize and the IPixelShader<T> interface, only what the
// project's shaders and callers use. Buffers live in CPU memory and shaders run on the CPU, one pixel per
// call of Execute(): enough for the code to run without a DirectX 12 device.
namespace ComputeSharp
{
    /// <summary>A 2-component float vector (HLSL float2).</summary>
    public struct Float2
    {
        public float X;
        public float Y;

        public Float2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Float2 operator +(Float2 a, Float2 b) => new(a.X + b.X, a.Y + b.Y);
        public static Float2 operator -(Float2 a, Float2 b) => new(a.X - b.X, a.Y - b.Y);
        public static Float2 operator *(Float2 a, float s) => new(a.X * s, a.Y * s);

        public override string ToString() => $"<{X}, {Y}>";
    }

    /// <summary>A 4-component float vector (HLSL float4), used for RGBA colours in [0, 1].</summary>
    public struct Float4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Float4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static Float4 operator +(Float4 a, Float4 b) => new(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W);
        public static Float4 operator *(Float4 a, float s) => new(a.X * s, a.Y * s, a.Z * s, a.W * s);

        public override string ToString() => $"<{X}, {Y}, {Z}, {W}>";
    }

    /// <summary>A shader that produces one value of <typeparamref name="T"/> for each pixel of its target.</summary>
    public interface IPixelShader<T>
        where T : unmanaged
    {
        T Execute();
    }

    /// <summary>Coordinates of the pixel being computed by the current <see cref="IPixelShader{T}.Execute"/> call.</summary>
    public static class ThreadIds
    {
        [ThreadStatic] private static int x;
        [ThreadStatic] private static int y;

        public static int X => x;
        public static int Y => y;

        /// <summary>The pixel coordinates divided by the target size, in [0, 1).</summary>
        public static Float2 Normalized => new(
            DispatchSize.X == 0 ? 0 : (float)x / DispatchSize.X,
            DispatchSize.Y == 0 ? 0 : (float)y / DispatchSize.Y);

        internal static void Set(int px, int py)
        {
            x = px;
            y = py;
        }
    }

    /// <summary>Size of the target the current shader dispatch covers.</summary>
    public static class DispatchSize
    {
        [ThreadStatic] private static int x;
        [ThreadStatic] private static int y;

        public static int X => x;
        public static int Y => y;

        internal static void Set(int width, int height)
        {
            x = width;
            y = height;
        }
    }

    /// <summary>Runs a pixel shader over a width x height target on the CPU.</summary>
    public static class PixelShaderDispatcher
    {
        public static T[] Run<TShader, T>(in TShader shader, int width, int height)
            where TShader : struct, IPixelShader<T>
            where T : unmanaged
        {
            var result = new T[width * height];
            DispatchSize.Set(width, height);
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    ThreadIds.Set(i, j);
                    result[j * width + i] = shader.Execute();
                }
            }
            return result;
        }
    }

    /// <summary>The device buffers are allocated on. Here: the CPU.</summary>
    public sealed class GraphicsDevice
    {
        private static readonly GraphicsDevice defaultDevice = new();

        private GraphicsDevice()
        {
        }

        public string Name => "CPU";

        public static GraphicsDevice GetDefault() => defaultDevice;

        public ReadWriteBuffer<T> AllocateReadWriteBuffer<T>(int length)
            where T : unmanaged
            => new(this, length);

        public ReadWriteBuffer<T> AllocateReadWriteBuffer<T>(T[] source)
            where T : unmanaged
        {
            var buffer = new ReadWriteBuffer<T>(this, source.Length);
            buffer.CopyFrom(source);
            return buffer;
        }
    }

    /// <summary>A typed buffer shaders can read and write.</summary>
    public sealed class ReadWriteBuffer<T> : IDisposable
        where T : unmanaged
    {
        private readonly T[] data;

        internal ReadWriteBuffer(GraphicsDevice device, int length)
        {
            ArgumentOutOfRangeException.ThrowIfNegative(length);
            GraphicsDevice = device;
            data = new T[length];
        }

        public GraphicsDevice GraphicsDevice { get; }

        public int Length => data.Length;

        public bool IsDisposed { get; private set; }

        /// <summary>Element access, as a shader reads and writes it.</summary>
        public ref T this[int index] => ref data[index];

        public void CopyFrom(T[] source) => CopyFrom(source.AsSpan());

        public void CopyFrom(ReadOnlySpan<T> source)
        {
            ObjectDisposedException.ThrowIf(IsDisposed, this);
            if (source.Length > data.Length)
                throw new ArgumentException("The source is longer than the buffer.", nameof(source));
            source.CopyTo(data);
        }

        public void CopyTo(T[] destination) => CopyTo(destination.AsSpan());

        public void CopyTo(Span<T> destination)
        {
            ObjectDisposedException.ThrowIf(IsDisposed, this);
            data.AsSpan(0, Math.Min(data.Length, destination.Length)).CopyTo(destination);
        }

        public T[] ToArray()
        {
            ObjectDisposedException.ThrowIf(IsDisposed, this);
            return (T[])data.Clone();
        }

        public void Dispose() => IsDisposed = true;
    }
}
