/*
 * Turns audio into timestamped transcripts and raises Arrived for each one, from three sources
 * that Start can run side by side on background tasks. The first source is queued files in
 * AudioFiles, handled by a pool of worker tasks. The second is a playlist item, cut into
 * fixed-length chunks. The third is a live capture device, whose loudness feeds a shared display
 * buffer. All of these tasks share one cancellation token, and Dispose cancels it.
 */
using System.Collections.Concurrent;
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using dalnefen.Toolkit14;
using Microsoft.Psi;
using Microsoft.Psi.Audio;
using Windows.Foundation;
namespace WhisperUI;
public class AudioSessionDir(string outputFile, string sessionId, string workDir) : IDisposable
{
    public string outputFile { get; } = outputFile;
    public string sessionId { get; } = sessionId;
    public string workDir { get; } = workDir;
    public FileSystemWatcher? Watcher;
    /// <summary>
    /// Each entry is a file path paired with an offset. A worker adds the offset to every segment
    /// time, so a chunk's transcript lines up with its place in the whole recording.
    /// </summary>
    public readonly ConcurrentQueue<(string, TimeSpan)> AudioFiles = [];
    CancellationTokenSource? CancellationTokenSource;
    /// <summary>
    /// Turns off watcher events before disposing the watcher and cancels the shared token so every
    /// loop in Start ends. Queued files that were not yet handled are dropped.
    /// </summary>
    public void Dispose()
    {
        if (Watcher != null)
        {
            Watcher.EnableRaisingEvents = false;
            Watcher.Dispose();
        }
        CancellationTokenSource?.Cancel();
        AudioFiles.Clear();
    }
    #region 不同输入源
    /// <summary>
    /// Call this once per session: it replaces the token source, so a second call would leave the
    /// earlier tasks tied to a token that Dispose no longer cancels. Each source starts only if its
    /// argument is given: a non-null playlist item, a non-empty device name, and skipAudioFiles
    /// left false for the queue workers.
    /// </summary>
    public void Start(string? deviceName, Action? deviceLostCallback, Action? compeletedCallback, IPlayListItem? playListItem, bool skipAudioFiles = false)
    {
        CancellationTokenSource = new CancellationTokenSource();
        var token = CancellationTokenSource.Token;
        if (skipAudioFiles == false)
        {
            // Starts AppGlobalSettings.ParallelThreadCount workers that share the queue.
            // ConcurrentQueue.TryDequeue makes sure no two workers take the same file.
            for (int i = 0; i < AppGlobalSettings.ParallelThreadCount; i++)
            {
                var customEvent = IOC.Container.GetInstance<ICustomEvent>();
                _ = Task.Run(async () =>
                {
                    ConstantValues.SoundSinusWave = true;
                    while (!token.IsCancellationRequested)
                    {
                        // The workers poll every 10 ms instead of blocking, so they notice
                        // cancellation quickly even when the queue is empty.
                        await Task.Delay(10);
                        if (AudioFiles.TryDequeue(out var res))
                        {
                            using (customEvent.StartOp("AudioSessionDir_AudioFiles"))
                            {
                                var transcribe = await CLIToolBox.TranscribeTheFileAsync(null, res.Item1);
                                if (transcribe != null)
                                {
                                    var tstr = transcribe.FromJSONObject<TypedTranscript>();
                                    var offset = res.Item2;
                                    // Times are shifted only for a positive offset. For example,
                                    // with an offset of 60 s, a segment at 0:05–0:09 becomes
                                    // 1:05–1:09.
                                    if (offset > TimeSpan.Zero)
                                    {
                                        foreach (var item in tstr.Segments)
                                        {
                                            item.StartTime = item.StartTime + offset;
                                            item.EndTime = item.EndTime + offset;
                                        }
                                    }
                                    // Source records which file produced this transcript.
                                    tstr.Source = res.Item1;
                                    Arrived?.Invoke(this, new()
                                    {
                                        Value = tstr
                                    });
                                }
                            }
                        }
                    }
                    // The flag is shared by all tasks, so whichever task exits first clears it.
                    ConstantValues.SoundSinusWave = false;
                }, token);
            }
        }


        if (playListItem != null)
        {
            _ = Task.Run(async () =>
             {
                 ConstantValues.SoundSinusWave = true;
                 var position = TimeSpan.Zero;
                 var customEvent = IOC.Container.GetInstance<ICustomEvent>();
                 while (true)
                 {
                     if (token.IsCancellationRequested)
                     {
                         break;
                     }
                     // If the item has no known duration, the loop stops at once, and the
                     // completion callback still runs.
                     if (playListItem.NaturalDuration is not { } duration)
                     {
                         break;
                     }
                     // Chunks start at 0 and step by LiveTranscriptDurationSeconds. For a 2:30
                     // item with a 30 s step, positions 0, 30, 60, 90 and 120 are processed, then
                     // 150 is not below the duration and the loop ends.
                     if (duration > TimeSpan.Zero && position < duration)
                     {
                         var tempF = Path.GetTempPath();
                         // The chunk file name includes the path hash, the model settings, the
                         // position and the chunk length. Changing any of these gives a new name,
                         // so an old trim or an old cached transcript is never reused for
                         // different settings.
                         string name = $"{playListItem.Path.GetStringStableHashCode()}_{AppGlobalSettings.WhisperModelName}_{AppGlobalSettings.WhisperSourceLanguage}_{AppGlobalSettings.WhisperSourceMaxLen}_{AppGlobalSettings.WhisperTaskTranslate}_{position.ToString("hh\\_mm\\_ss")}_{TranscriptService.LiveTranscriptDurationSeconds.ToString("hh\\_mm\\_ss")}.mp3";
                         string tmpMp3 = Path.Combine(tempF, name);
                         // Deleting the existing trimmed file forces it to be cut again. A failed
                         // delete is ignored.
                         if (AppGlobalSettings.IgnoreTrimCacheCache)
                         {
                             try
                             {
                                 if (File.Exists(tmpMp3))
                                 {
                                     File.Delete(tmpMp3);
                                 }
                             }
                             catch (Exception)
                             {
                             }
                         }
                         if (await CLIToolBox.GetTrimFileAsync(playListItem.Path, tmpMp3, position) is { Length: > 0 })
                         {
                             using (customEvent.StartOp("AudioSessionDir_PlaylistItem"))
                             {
                                 string? transcribe = null;
                                 string? cacheTranscriptPath = null;
                                 // The transcript cache is keyed by the chunk's file name. When
                                 // IgnoreCache is set, the path stays null, so the cache is
                                 // neither read nor written.
                                 if (AppGlobalSettings.IgnoreCache == false)
                                 {
                                     cacheTranscriptPath = Path.Combine(FileSystemService.TranscriptCache, new FileInfo(tmpMp3).Name);
                                     if (File.Exists(cacheTranscriptPath))
                                     {
                                         var cacheStr = File.ReadAllText(cacheTranscriptPath);
                                         if (cacheStr is { Length: > 0 })
                                         {
                                             transcribe = cacheStr;
                                         }
                                     }
                                 }
                                 if (transcribe is not { Length: > 0 })
                                 {
                                     transcribe = await CLIToolBox.TranscribeTheFileAsync(null, tmpMp3);
                                 }
                                 // A fresh or cached transcript is written back to the cache,
                                 // which refreshes a cached one with the same text.
                                 if (transcribe is { Length: > 0 })
                                 {
                                     if (cacheTranscriptPath is { Length: > 0 })
                                     {
                                         File.WriteAllText(cacheTranscriptPath, transcribe);
                                     }
                                     var tstr = transcribe.FromJSONObject<TypedTranscript>();
                                     // Unlike the queue workers, this path raises Arrived only
                                     // when there are segments.
                                     if (tstr.Segments.IsNotEmptyItems())
                                     {
                                         foreach (var item in tstr.Segments)
                                         {
                                             item.StartTime = item.StartTime + position;
                                             item.EndTime = item.EndTime + position;
                                         }
                                         Arrived?.Invoke(this, new()
                                         {
                                             Value = tstr
                                         });
                                     }
                                 }
                             }
                         }


                     }
                     else
                     {
                         break;
                     }
                     position += TranscriptService.LiveTranscriptDurationSeconds;
                 }
                 // Runs on every exit: end of media, missing duration or cancellation.
                 compeletedCallback?.Invoke();
                 ConstantValues.SoundSinusWave = false;
             });
        }
        if (deviceName is { Length: > 0 })
        {
            _ = Task.Run(async () =>
            {
                using var pipeline = Pipeline.Create();
                // Capture is set to 16 kHz, mono, 16-bit PCM for the acoustic feature extractor.
                AudioCaptureConfiguration config = new()
                {
                    Format = WaveFormat.Create16kHz1Channel16BitPcm(),
                    DropOutOfOrderPackets = true,
                    DeviceName = deviceName,
                    OptimizeForSpeech = true
                };

                AudioCapture.GetAvailableDevices();
                var audio = new AudioCapture(pipeline, config);
                var features = new AcousticFeaturesExtractor(pipeline);
                audio.PipeTo(features);
                var unkownFunctions = IOC.Container.GetInstance<IUnkownFunctions>();
                // Every 10 ms, the log energy divided by 20 is written into every element of the
                // shared buffer, or zeros when the flag is off. The buffer is then handed to
                // CopyFromFloats.
                _ = features.LogEnergy.Sample(TimeSpan.FromMilliseconds(10)).Do(logEnergy =>
                 {
                     if (ConstantValues.HeightBufferBytes != null)
                     {
                         for (int i = 0; i < ConstantValues.HeightBufferBytes.Length; i++)
                         {
                             if (ConstantValues.SoundSinusWave)
                             {
                                 ConstantValues.HeightBufferBytes[i] = logEnergy / 20;
                             }
                             else
                             {
                                 ConstantValues.HeightBufferBytes[i] = 0;
                             }
                         }
                         unkownFunctions.CopyFromFloats(ConstantValues.HeightBufferBytes);
                     }
                 });
                pipeline.RunAsync();
                // Polls every 300 ms. When device-lost detection is on and the device is no longer
                // listed, the callback fires once and the loop ends. Leaving the loop disposes the
                // pipeline through the using.
                while (!token.IsCancellationRequested)
                {
                    if (AppGlobalSettings.UseDetectDeviceLost)
                    {
                        var devices = AudioCapture.GetAvailableDevices();
                        if (devices.IsEmptyItems() || !devices.Contains(config.DeviceName))
                        {
                            deviceLostCallback?.Invoke();
                            break;
                        }
                    }
                    await Task.Delay(300);
                }
            });
        }
    }
    public event TypedEventHandler<AudioSessionDir, TypedEventArgs<TypedTranscript>>? Arrived;
    #endregion


}
