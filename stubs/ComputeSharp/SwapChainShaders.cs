// The background shaders the main window animates (namespace ComputeSharp.SwapChain.Shaders, as in the
// ComputeSharp samples the project started from): SoundSinusWave draws sine waves whose amplitude follows
// the live audio level written into a buffer, ParticleShader draws drifting glowing dots. Written against
// the ComputeSharp stand-in (CPU evaluation of IPixelShader<Float4>).
namespace ComputeSharp.SwapChain.Shaders
{
    /// <summary>Sine waves whose height follows the audio levels in <c>heights</c>.</summary>
    public readonly struct SoundSinusWave : IPixelShader<Float4>
    {
        private readonly float time;
        private readonly ReadWriteBuffer<float>? heights;

        public SoundSinusWave(float time, ReadWriteBuffer<float>? heights)
        {
            this.time = time;
            this.heights = heights;
        }

        public Float4 Execute()
        {
            var uv = ThreadIds.Normalized;
            int count = heights?.Length ?? 0;
            float level = 0;
            if (count > 0)
            {
                // The level of the band this column falls into.
                int band = Math.Clamp((int)(uv.X * count), 0, count - 1);
                level = Math.Clamp(heights![band], 0f, 1f);
            }

            float intensity = 0;
            for (int i = 0; i < 3; i++)
            {
                float frequency = 6f + i * 3f;
                float amplitude = (0.04f + level * 0.35f) / (i + 1);
                float wave = 0.5f + amplitude * MathF.Sin(uv.X * frequency + time * (1.5f + i * 0.7f));
                float distance = MathF.Abs(uv.Y - wave);
                intensity += 0.004f / MathF.Max(distance, 0.002f);
            }

            intensity = Math.Clamp(intensity, 0f, 1f);
            return new Float4(0.25f * intensity, 0.55f * intensity, intensity, intensity);
        }
    }

    /// <summary>Glowing particles drifting upwards.</summary>
    public readonly struct ParticleShader : IPixelShader<Float4>
    {
        private const int ParticleCount = 24;

        private readonly float time;

        public ParticleShader(float time)
        {
            this.time = time;
        }

        public Float4 Execute()
        {
            var uv = ThreadIds.Normalized;
            float glow = 0;
            for (int i = 0; i < ParticleCount; i++)
            {
                // A fixed pseudo-random start and speed per particle.
                float seed = Fract(MathF.Sin(i * 12.9898f) * 43758.5453f);
                float speed = 0.03f + 0.07f * Fract(seed * 7.13f);
                float x = Fract(seed + 0.05f * MathF.Sin(time * 0.5f + i));
                float y = 1f - Fract(seed * 3.7f + time * speed);
                float dx = uv.X - x;
                float dy = uv.Y - y;
                float d2 = dx * dx + dy * dy;
                glow += 0.00004f / MathF.Max(d2, 0.00001f);
            }

            glow = Math.Clamp(glow, 0f, 1f);
            return new Float4(glow, 0.8f * glow, 0.5f * glow, glow);
        }

        private static float Fract(float v) => v - MathF.Floor(v);
    }
}
