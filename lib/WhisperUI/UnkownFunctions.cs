using System;
using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>Windows implementation of the platform functions the shared code can't do itself.</summary>
public class UnkownFunctions : IUnkownFunctions
{
    /// <summary>Buffer that the audio level meter writes into (see AudioSessionDir / MainWindow background).</summary>
    public static float[] LevelBuffer { get; private set; }

    /// <summary>Set by the code that owns an audio session on the current device; stops it.</summary>
    public static Action StopAudioSession { get; set; }

    public void AppInstanceRestart()
    {
        Microsoft.Windows.AppLifecycle.AppInstance.Restart(string.Empty);
    }

    public void StopAudioSessionForCurrentDevice()
    {
        StopAudioSession?.Invoke();
    }

    ComputeSharp.ReadWriteBuffer<float> heightBuffer;

    /// <summary>The level buffer as a shader buffer (ComputeSharp.ReadWriteBuffer&lt;float&gt;), for the sound wave background.</summary>
    public object HeightBufferOjbect => heightBuffer;

    /// <summary>Takes the current audio levels (null releases the buffer).</summary>
    public void CopyFromFloats(float[] buffer)
    {
        LevelBuffer = buffer;
        if (buffer == null)
        {
            heightBuffer?.Dispose();
            heightBuffer = null;
            return;
        }
        if (heightBuffer == null || heightBuffer.Length != buffer.Length)
        {
            heightBuffer?.Dispose();
            heightBuffer = ComputeSharp.GraphicsDevice.GetDefault().AllocateReadWriteBuffer(buffer);
        }
        else
        {
            heightBuffer.CopyFrom(buffer);
        }
    }
}
