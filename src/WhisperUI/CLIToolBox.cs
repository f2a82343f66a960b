/*
 * Wraps external command-line tools (ffmpeg, ffprobe, whisper.cpp, an image-generation executable,
 * an upscaler, a Python TTS CLI and a Python face-swap script) behind static async helpers. Each
 * helper builds an argument list, runs it and, in most cases, judges success by whether the
 * expected output file or folder exists afterwards. ExecuteCLIAsync is the shared process runner.
 * It streams every output line to an optional callback, collects the text, and turns caller
 * cancellation into a graceful stop followed one second later by a forced kill. Transcription
 * flows from TranscribeTheFileAsync through GetWhisperCPPAsync, which first converts the source to
 * 16 kHz mono PCM with ConverToPCMAsync, and then through ToTypedTranscript. The voice methods try
 * an HTTP server first and fall back to the local CLI.
 */
using Microsoft.UI.Xaml;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using dalnefen.ScorpioPlayer.Core;
using Newtonsoft.Json.Linq;
using Windows.Storage;
using Toolkit14 = dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>
/// Every member is static; the only shared dependency, customEvent, is resolved again from the
/// container on each use.
/// </summary>
public static class CLIToolBox
{

    /// <summary>
    /// Finds propertyName case-insensitively and returns its value as text, or null when the object
    /// or the property is absent. A one-element array is unwrapped to its element and any other
    /// array length gives null, so ["x"] reads as "x" but [] and ["x","y"] read as null.
    /// FaceSwapImageAsync reads every face-fusion option through this.
    /// </summary>
    public static string? GetStringValueInvariant(this Newtonsoft.Json.Linq.JObject? json, string propertyName)
    {
        Newtonsoft.Json.Linq.JToken? val = json?.Properties().FirstOrDefault((Newtonsoft.Json.Linq.JProperty c) => c.Name.IsEqualToInsensitive(propertyName))?.Value;
        if (val != null && val is Newtonsoft.Json.Linq.JArray val2)
        {
            if (((Newtonsoft.Json.Linq.JContainer)val2).Count != 1)
            {
                return null;
            }

            val = val2.First;
        }

        // Float tokens are formatted with the invariant culture, so 0.5 becomes "0.5" even where
        // the current culture uses a comma decimal separator; the text ends up directly on a
        // command line.
        if (val != null && val.Type == Newtonsoft.Json.Linq.JTokenType.Float)
        {
            return val.Value<double>().ToString(CultureInfo.InvariantCulture);
        }

        // Other tokens use JToken.ToString, which gives the bare value for strings and "True" or
        // "False" for booleans; text that fails IsNotEmptyItems is reported as null.
        string? text = val?.ToString();
        if (text.IsNotEmptyItems())
        {
            return text;
        }

        return null;
    }
    /// <summary>
    /// Appends one line of tool output to sb; any exception from the append is swallowed so one bad
    /// line cannot fault the output pipe that calls this.
    /// </summary>
    private static void ProcessFfmpegLine(string input,StringBuilder sb)
    {
        try
        {
            sb.AppendLine((string?)input);
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Asks the app's local HTTP host to run an ffmpeg trim instead of starting ffmpeg here. Both
    /// paths are wrapped in double quotes before URL escaping, and the window runs from position
    /// for TranscriptService.LiveTranscriptDurationSeconds.
    /// </summary>
    private static async Task<string?> GetTrimFileAPIAsync(string sourceFile, string outfile, TimeSpan position)
    {
        string rem = string.Concat(GlobalApp.Host + "/api/whisper/ffmpeg/trim?ffmpeg=" + Uri.EscapeDataString(NativeResource.FFmpegExecutable));
        string tempFile = Path.Combine(FileSystemService.LiveTranscriptLocation.Path, outfile);
        // Times carry only hours, minutes and seconds; with position 00:01:30 and a 10-second
        // duration the query holds start_time=00:01:30 and end_time=00:01:40. The response body is
        // not inspected.
        await (rem + "&path=" + Uri.EscapeDataString("\"" + sourceFile + "\"") + "&outputFile=" + Uri.EscapeDataString("\"" + tempFile + "\"") + "&start_time=" + position.ToString("hh\\:mm\\:ss") + "&end_time=" + (position + TranscriptService.LiveTranscriptDurationSeconds).ToString("hh\\:mm\\:ss")).GetUrlStringAsync();
        if (File.Exists(outfile))
        {
            return outfile;
        }

        return null;
    }

    /// <summary>
    /// Mixes several audio files into one WAV through a single ffmpeg filter graph: each input is
    /// delayed to its start, all are mixed, then loudness-normalised and halved in volume. Throws
    /// InvalidOperationException when ffmpeg leaves no output file.
    /// </summary>
    public static async Task<string?> ConvertToMergeAudioAsync(MergeAudio inputText)
    {
        using IDisposable op = customEvent.StartOp("ConvertToMergeAudioAsync");
        try
        {
            List<string> list = new List<string>();
            // Each item becomes its own ffmpeg input, so input index i in the filter graph refers
            // to Items[i]; both loops must walk Items in the same order.
            foreach (MergeAudioItem item in inputText.Items)
            {
                list.Add("-i");
                list.Add(item.Path);
            }

            List<string> list2 = new List<string>();
            int delayMilli = 0;
            for (int i = 0; i < inputText.Items.Count(); i++)
            {
                // The delay accumulates per item: item i starts at its own StartTime plus i times
                // Delay. With StartTimes of 0 ms and 500 ms and a Delay of 1000 ms, the delays are
                // 0 and 1500 ms.
                int milli = (int)inputText.Items[i].StartTime.TotalMilliseconds + delayMilli;
                List<string> list3 = list2;
                // adelay takes one value per channel, so the same delay is given twice to shift
                // both channels of a stereo input; the delayed stream is labelled s0, s1 and so
                // on.
                list3.Add($"[{i}]adelay={milli}|{milli}[s{i}]");
                delayMilli += (int)inputText.Delay.TotalMilliseconds;
            }

            // Feeds every delayed stream into amix; for two items this yields
            // "[s0][s1]amix=inputs=2[a]".
            string collected = $"{string.Join("",inputText.Items.Select((MergeAudioItem c, int i) => $"[s{i}]"))}amix=inputs={inputText.Items.Count()}[a]";
            list2.Add(collected);
            // Loudness normalisation and a 0.5 volume factor run after the mix, each reusing the
            // [a] label. All chains are joined with ';' into one -filter_complex argument, and
            // -map [a] then selects it as the output.
            list2.Add("[a]loudnorm[a]");
            list2.Add("[a]volume=0.5[a]");
            string filter_complex = string.Join(';', list2.ToArray());
            list.Add("-filter_complex");
            list.Add(filter_complex);
            list.Add("-map");
            list.Add("[a]");
            string text = inputText.Output;
            // The file name is a stable hash of the whole argument list before the output path is
            // added, so identical inputs, start times and delays map to the same WAV name in the
            // Output folder.
            string output = Path.Combine(text, $"{string.Join(' ', list.ToArray()).GetStringStableHashCode()}.wav");
            // An older result with that name is removed first because no overwrite flag is passed
            // to ffmpeg, and the existence check after the run must reflect this run only.
            if (File.Exists(output))
            {
                File.Delete(output);
            }

            list.Add(output);
            // Uses the ffmpeg path carried by the MergeAudio request, not
            // NativeResource.FFmpegExecutable.
            await ExecuteCLIAsync(list.ToArray(), inputText.Ffmpeg);
            if (File.Exists(output))
            {
                op.AddUpdate("converted", true.ToString());
                return output;
            }

            op.AddUpdate("converted", false.ToString());
            throw new InvalidOperationException("Unable to convert file to " + output);
        }
        finally
        {
        }
    }

    /// <summary>
    /// Turns typed-transcript JSON into a subtitle file in the format named by
    /// AppGlobalSettings.WhisperSubtitleFormat. It writes an SRT file itself, then has ffmpeg
    /// convert it to the target extension. Empty input returns null, and a missing result throws
    /// InvalidOperationException.
    /// </summary>
    public static async Task<string?> ConvertToSubtitleAsync(string inputText)
    {
        using IDisposable op = customEvent.StartOp("ConvertToSubtitleAsync");
        try
        {
            if (inputText.IsEmptyItems())
            {
                return null;
            }

            string outputFormat = AppGlobalSettings.WhisperSubtitleFormat;
            string? inputFile = null;
            Toolkit14.TypedTranscript? typedTranscript = inputText.FromJSONObject<Toolkit14.TypedTranscript>();
            StringBuilder stringBuilder = new StringBuilder();
            int segmentNumber = 1;
            // Segments whose trimmed text is empty are skipped, and the number counts only written
            // blocks, so SRT indexes stay consecutive from 1.
            foreach (Toolkit14.TypedTranscript.Segment segment in typedTranscript!.Segments)
            {
                string? text = segment.Text?.Trim();
                if (text.IsNotEmptyItems())
                {
                    stringBuilder.AppendLine(segmentNumber++.ToString());
                    // The "G" format prints a day field first, so 65.25 seconds becomes
                    // 0:00:01:05.2500000. Swapping '.' for ',' gives the SRT millisecond
                    // separator, and the Take calls cut the text down; 12 is the length of the
                    // hh:mm:ss,mmm form, as in 00:01:05,250.
                    stringBuilder.AppendLine($"{segment.StartTime.ToString("G").Replace('.', ',').TakeStringLeftEX(2).Item2!.TakeStringEX(12)} --> {segment.EndTime.ToString("G").Replace('.', ',').TakeStringLeftEX(2).Item2!.TakeStringEX(12)}");
                    stringBuilder.AppendLine(text!);
                    // Each SRT block is the index, the timing line, the text and a blank separator
                    // line.
                    stringBuilder.AppendLine();
                }
            }

            // The intermediate SRT goes to a temporary file. The target also gets a fresh
            // temporary name with the configured extension, and ffmpeg picks the output format
            // from that extension.
            string text2 = "srt".GetTmpFileWithExtension();
            op.AddUpdate("tempFile", text2);
            await GlobalApp.WriteAllTextAsync(text2, stringBuilder.ToString());
            inputFile = text2;
            string outputFile = outputFormat.GetTmpFileWithExtension();
            op.AddUpdate("outputFile", outputFile);
            await ExecuteCLIAsync(new string[3] { "-i", inputFile, outputFile }, NativeResource.FFmpegExecutable);
            if (!File.Exists(outputFile))
            {
                op.AddUpdate("converted", false.ToString());
                throw new InvalidOperationException("unable to convert file from " + outputFile);
            }

            op.AddUpdate("converted", true.ToString());
            return outputFile;
        }
        finally
        {
        }
    }

    /// <summary>
    /// Converts any subtitle file ffmpeg can read into a new temporary .srt file and returns its
    /// path. Empty input gives null, and a failed conversion throws InvalidOperationException.
    /// </summary>
    public static async Task<string?> ConvertToSrtAsync(string input)
    {
        using IDisposable op = customEvent.StartOp("ConvertToSrtAsync");
        try
        {
            if (input.IsEmptyItems())
            {
                return null;
            }

            string outputFile = "srt".GetTmpFileWithExtension();
            op.AddUpdate("outputFile", outputFile);
            await ExecuteCLIAsync(new string[3] { "-i", input, outputFile }, NativeResource.FFmpegExecutable);
            if (!File.Exists(outputFile))
            {
                op.AddUpdate("converted", false.ToString());
                throw new InvalidOperationException("unable to convert file from " + outputFile);
            }

            op.AddUpdate("converted", true.ToString());
            return outputFile;
        }
        finally
        {
        }
    }

    /// <summary>
    /// Resolved from the IOC container on every access rather than cached. Each reporting method
    /// calls StartOp once and records key/value pairs with AddUpdate until the returned handle is
    /// disposed.
    /// </summary>
    private static Toolkit14.ICustomEvent customEvent => IOC.Container.GetInstance<Toolkit14.ICustomEvent>();

    /// <summary>
    /// Transcribes a local media file with whisper.cpp and returns indented typed-transcript JSON;
    /// path wins over file when both are given. Whisper's millisecond offsets are converted to
    /// seconds in a raw transcript, which ToTypedTranscript turns into the typed form. If that step
    /// yields null, the raw JSON is returned, and null comes back when whisper produced nothing.
    /// </summary>
    public static async Task<string> TranscribeTheFileAsync(StorageFile? file, string? path = null)
    {
        using IDisposable op = customEvent.StartOp("TranscribeTheFileAsync");
        try
        {
            string? text = path.IfEmptyUse(file?.Path);
            op.AddUpdate("FilePath",text!);
            WhisperCPPPayload payload = new WhisperCPPPayload
            {
                MaxLen = AppGlobalSettings.WhisperSourceMaxLen,
                Language = AppGlobalSettings.WhisperSourceLanguage,
                FileName = text,
                ExecutingModel = await WhisperUITools.GetCurrentModelAsync(),
                WhisperCppExe = NativeResource.WhisperCppMainExe,
                Ffmpeg = NativeResource.FFmpegExecutable
            };
            // Task is copied only when translation is switched on; GetWhisperCPPAsync adds the
            // translate switch only when Task equals "translate".
            if (AppGlobalSettings.WhisperTaskTranslate)
            {
                payload.Task = AppGlobalSettings.WhisperTask;
            }

            string? result = null;
            string? text2 = await GetWhisperCPPAsync(payload);
            if (text2!.IsNotEmptyItems())
            {
                WhisperCPPJsonRaw whisperCPPJsonRaw = text2!.FromJSONObject<WhisperCPPJsonRaw>();
                TypedTranscriptRaw typedTranscriptRaw = new TypedTranscriptRaw
                {
                    language = whisperCPPJsonRaw.result.language
                };
                op.AddUpdate("transcript_language", typedTranscriptRaw.language);
                // Offsets arrive in milliseconds; from 1500 and to 4200 become start 1.5 and end
                // 4.2 seconds.
                typedTranscriptRaw.segments = whisperCPPJsonRaw.transcription.Select((WhisperCPPJsonRaw.Transcription c) => new TypedTranscriptRaw.SegmentRaw
                {
                    end = (float)TimeSpan.FromMilliseconds(c.offsets.to).TotalSeconds,
                    start = (float)TimeSpan.FromMilliseconds(c.offsets.from).TotalSeconds,
                    text = c.text
                })
                .ToArray();
                op.AddUpdate("transcript_segments", typedTranscriptRaw.segments.Length.ToString());
                result = typedTranscriptRaw.ToJSONString();
                // Round-trips through the raw JSON so the shared ToTypedTranscript rules apply:
                // empty-text segments are dropped, the start-time correction is enabled, and no
                // offset is added.
                Toolkit14.TypedTranscript? typedTranscript = result.ToTypedTranscript(null, overrideStartTime: true);
                if (typedTranscript != null)
                {
                    return typedTranscript.ToJSONString(indent: true, ignoreNullValues: true);
                }
            }

            return result;
        }
        finally
        {
        }
    }
    /// <summary>
    /// Parses raw transcript JSON into a typed transcript, or returns null when the text is empty
    /// or language or segments are missing. Segments with empty text are dropped. offset is in
    /// milliseconds and shifts both start and end, with null treated as 0, so offset 2000 moves a
    /// segment at 1.5 s to 3.5 s.
    /// </summary>
    private static Toolkit14.TypedTranscript? ToTypedTranscript(this string? raw, int? offset, bool overrideStartTime)
    {
        if (raw.IsNotEmptyItems())
        {
            TypedTranscriptRaw typedTranscriptRaw = raw!.FromJSONObject<TypedTranscriptRaw>();
            if (typedTranscriptRaw.language.IsNotEmptyItems() && typedTranscriptRaw.segments.IsNotEmptyItems())
            {
                return new Toolkit14.TypedTranscript
                {
                    Segments = (from c in typedTranscriptRaw.segments.Where((TypedTranscriptRaw.SegmentRaw c) => c.text.IsNotEmptyItems()).Select(delegate (TypedTranscriptRaw.SegmentRaw segment)
                        {
                            // When enabled, a segment with at least two words whose first word
                            // lasts more than 2 seconds gets a new start: the first word's end
                            // minus the mean length of the other words. For example, a first word
                            // from 10.0 to 13.5 s and others of 0.3 and 0.5 s give 13.5 minus 0.4,
                            // a start of 13.1 s. Other segments keep their start.
                            if (overrideStartTime)
                            {
                                float? num = null;
                                if (segment.words.IsNotEmptyItems() && segment.words!.Length > 1)
                                {
                                    TypedTranscriptRaw.SegmentWord first = segment.words!.First();
                                    if (first.end - first.start > 2f)
                                    {
                                        float num2 = segment.words!.Skip(1).Average((TypedTranscriptRaw.SegmentWord w) => w.end - w.start);
                                        num = first.end - num2;
                                    }
                                }

                                if (num.HasValue)
                                {
                                    segment.start = num.Value;
                                }
                            }

                            return segment;
                        })
                    select new Toolkit14.TypedTranscript.Segment
                    {
                        StartTime = TimeSpan.FromSeconds(c.start).Add(TimeSpan.FromMilliseconds(offset.GetValueOrDefault())),
                        EndTime = TimeSpan.FromSeconds(c.end).Add(TimeSpan.FromMilliseconds(offset.GetValueOrDefault())),
                        Text = c.text
                    }).ToArray(),
                    Language = typedTranscriptRaw.language
                };
            }
        }

        return null;
    }

    /// <summary>
    /// Converts a media file to 16 kHz mono 16-bit little-endian PCM at outfile, the input form
    /// GetWhisperCPPAsync hands to whisper.cpp. Returns outfile when ffmpeg created it, otherwise
    /// null.
    /// </summary>
    public static async Task<string?> ConverToPCMAsync(string sourceFile, string outfile, string? start = null, string? end = null, string? audioTrack = null)
    {
        using IDisposable op = customEvent.StartOp("ConverToPCMAsync");
        try
        {
            op.AddUpdate("outfile", outfile);
            // Deleted beforehand because ffmpeg gets no overwrite flag and the existence check at
            // the end must not see a stale file.
            if (File.Exists(outfile))
            {
                op.AddUpdate("deleteoutfile", true.ToString());
                File.Delete(outfile);
            }

            List<string> list = new List<string>();
            list.Add("-i");
            list.Add(sourceFile);
            // audioTrack is the zero-based audio stream index within the first input, so "1" maps
            // 0:a:1, the second audio stream.
            if (audioTrack.IsNotEmptyItems())
            {
                list.Add("-map");
                list.Add("0:a:" + audioTrack);
            }

            // -ss and -to follow -i, so they apply to the output: ffmpeg reads from the beginning
            // and keeps only the span between them. Both take ffmpeg time syntax such as 00:01:30
            // or 90.
            if (start.IsNotEmptyItems())
            {
                list.Add("-ss");
                list.Add(start!);
            }

            if (end.IsNotEmptyItems())
            {
                list.Add("-to");
                list.Add(end!);
            }

            op.AddUpdate("sourceFile", sourceFile);
            list.Add("-ar");
            list.Add("16000");
            list.Add("-ac");
            list.Add("1");
            list.Add("-c:a");
            list.Add("pcm_s16le");
            list.Add(outfile);
            await ExecuteCLIAsync(list.ToArray(), NativeResource.FFmpegExecutable);
            if (File.Exists(outfile))
            {
                op.AddUpdate("outfilecreated", true.ToString());
                return outfile;
            }

            return null;
        }
        finally
        {
        }
    }

    /// <summary>
    /// Extracts a subtitle stream from sourceFile into outfile as SRT. subtitleTrack is the
    /// zero-based subtitle stream index; without it, ffmpeg's default stream choice applies.
    /// Returns outfile if created, otherwise null.
    /// </summary>
    public static async Task<string> ConverToSrtAsync(string sourceFile, string outfile, string? subtitleTrack = null)
    {
        using IDisposable op = customEvent.StartOp("ConverToSrtAsync");
        try
        {
            op.AddUpdate("outfile", outfile);
            if (File.Exists(outfile))
            {
                op.AddUpdate("deleteoutfile", true.ToString());
                File.Delete(outfile);
            }

            List<string> list = new List<string>();
            list.Add("-i");
            list.Add(sourceFile);
            if (!string.IsNullOrEmpty(subtitleTrack))
            {
                list.Add("-map");
                list.Add("0:s:" + subtitleTrack);
            }

            op.AddUpdate("sourceFile", sourceFile);
            list.Add("-c:s");
            list.Add("srt");
            list.Add(outfile);
            await ExecuteCLIAsync(list.ToArray(), NativeResource.FFmpegExecutable);
            if (File.Exists(outfile))
            {
                op.AddUpdate("outfilecreated", true.ToString());
                return outfile;
            }

            return null;
        }
        finally
        {
        }
    }

    /// <summary>
    /// Saves the single video frame at position to outfile, whose extension sets the image format.
    /// The time is written to the millisecond, for example 00:02:03.450. -q:v 2 asks for near-top
    /// quality on formats that use a quality scale, where lower numbers are better.
    /// </summary>
    public static async Task<string?> ExtractVideoFrameAsync(string sourceFile, string outfile, TimeSpan position)
    {
        using IDisposable op = customEvent.StartOp("ExtractVideoFrameAsync");
        try
        {
            op.AddUpdate("outfile", outfile);
            if (File.Exists(outfile))
            {
                op.AddUpdate("deleteoutfile", true.ToString());
                File.Delete(outfile);
            }

            List<string> list = new List<string>();
            list.Add("-i");
            list.Add(sourceFile);
            list.Add("-ss");
            list.Add(position.ToString("hh\\:mm\\:ss\\.fff"));
            list.Add("-vframes");
            list.Add("1");
            list.Add("-q:v");
            list.Add("2");
            list.Add(outfile);
            op.AddUpdate("sourceFile", sourceFile);
            op.AddUpdate("position", position.ToString());
            await ExecuteCLIAsync(list.ToArray(), NativeResource.FFmpegExecutable);
            if (File.Exists(outfile))
            {
                op.AddUpdate("outfilecreated", true.ToString());
                return outfile;
            }

            return null;
        }
        finally
        {
        }
    }

    /// <summary>
    /// Runs one external process and returns its (output, error) text. Every stdout and stderr line
    /// goes to callback and is also appended to stdOutBuffer, so Item1 holds both streams
    /// interleaved in arrival order; UpscaleVideoAsync looks for ffmpeg's stderr messages in Item1.
    /// Exit codes are not checked, so callers decide success by looking for output files.
    /// Exceptions, such as a missing executable or cancellation, are recorded on the operation and
    /// rethrown.
    /// </summary>
    public static async Task<(string, string)> ExecuteCLIAsync(string[] args, string executable, Action<string>? callback = null, CancellationToken cancellationToken = default(CancellationToken), string? workingDir = null, string? inputString = null, Dictionary<string, string>? envs = null)
    {
        using IDisposable op = customEvent.StartOp("ExecuteCLIAsync");
        try
        {
            // CliWrap takes the first token for forceful and the second for graceful cancellation.
            // Cancelling the caller's token asks the process to stop, and one second later
            // forceToken kills it if it is still running.
            CancellationTokenSource forceToken = new CancellationTokenSource();
            cancellationToken.Register(delegate
            {
                forceToken.CancelAfter(1000);
            });
            StringBuilder stdOutBuffer = new StringBuilder();
            StringBuilder stdErrBuffer = new StringBuilder();
            op.AddUpdate("executable", executable);
            // The value right after a "--token" argument is replaced with *** in the recorded
            // args, so "--cli --token abc" is recorded as "--cli --token ***".
            op.AddUpdate("args", string.Join(' ', args.Select((string arg, int index) => index > 0 && args[index - 1] == "--token" ? "***" : arg)));
            CliWrap.Command command = CliWrap.Cli.Wrap(executable).WithArguments(args);
            if (workingDir.IsNotEmptyItems())
            {
                command = command.WithWorkingDirectory(workingDir);
            }

            // On the macOS Skia build of the listed apps, DYLD_LIBRARY_PATH points at the
            // executable's own folder so the dynamic loader finds libraries placed beside it.
            if (AppGlobalSettings.IsSkiaMacOSApp && (AppGlobalSettings.IsStableDiffusionApp || AppGlobalSettings.IsInstantMicToTextApp || AppGlobalSettings.IsFasterTTSApp || AppGlobalSettings.IsFasterSpeechStudioApp))
            {
                string DYLD_LIBRARY_PATH = new FileInfo(executable).Directory!.FullName;
                op.AddUpdate("env", "DYLD_LIBRARY_PATH: " + DYLD_LIBRARY_PATH);
                command = command.WithEnvironmentVariables(new Dictionary<string, string> { { "DYLD_LIBRARY_PATH", DYLD_LIBRARY_PATH } });
            }

            if (envs.IsNotEmptyItems())
            {
                command = command.WithEnvironmentVariables(envs!);
            }

            // inputString is written to standard input as one line and flushed; without it the
            // process gets no stdin data.
            if (inputString.IsNotEmptyItems())
            {
                command = command.WithStandardInputPipe(CliWrap.PipeSource.Create(delegate (Stream c)
                {
                    StreamWriter streamWriter = new StreamWriter(c);
                    streamWriter.WriteLine(inputString);
                    streamWriter.Flush();
                }));
            }

            // Both pipe delegates run while output is being read, so a slow callback slows the
            // reading of the process's output.
            CliWrap.CommandResult commandResult = await command.WithStandardOutputPipe(CliWrap.PipeTarget.ToDelegate(async (string input, CancellationToken t) =>
            {
                callback?.Invoke(input);
                ProcessFfmpegLine(input, stdOutBuffer);
            })).WithStandardErrorPipe(CliWrap.PipeTarget.ToDelegate(async (string input, CancellationToken t) =>
            {
                callback?.Invoke(input);
                ProcessFfmpegLine(input, stdOutBuffer);
            })).WithValidation(CliWrap.CommandResultValidation.None)
                .ExecuteAsync(forceToken.Token, cancellationToken);
            string outMessage = stdOutBuffer.ToString();
            string errMessage = stdErrBuffer.ToString();
            op.AddUpdate("message", outMessage);
            op.AddUpdate("error", errMessage);
            return (outMessage, errMessage);
        }
        catch (Exception ex)
        {
            op.AddUpdate("executable_ex", ex.Message);
            throw;
        }
        finally
        {
        }
    }

    /// <summary>
    /// Builds a command line for an image-generation executable from the prompt and the JSON
    /// options in InferenceParams, runs it, and returns JSON holding outputPath and the captured
    /// text. Returns null when nothing exists at outputPath. When InferenceParams is empty or
    /// doesn't parse to an object, only the prompt and output arguments are passed.
    /// </summary>
    public static async Task<string?> GenerateImageAsync(StableDiffusionBody stableBody, string outputPath, Action<string?> callback, CancellationToken cancellationToken)
    {
        List<string> list = new List<string>();
        string text = stableBody.PromptText;
        string? negativePrompt = null;
        string? imagedir = null;
        if (stableBody.InferenceParams.IsNotEmptyItems())
        {
            // ScreenOptionKeys.Join combines the parsed options before any key is read; a null
            // result skips every model option.
            Newtonsoft.Json.Linq.JObject? jObject = ScreenOptionKeys.Join(stableBody.InferenceParams.TryFromJSONObject<Newtonsoft.Json.Linq.JObject>());
            if (jObject != null)
            {
                string? stringValue = jObject.GetStringValue("loradir");
                string? stringValue2 = jObject.GetStringValue("lorafolder");
                string? stringValue3 = jObject.GetStringValue("cfgscale");
                negativePrompt = jObject.GetStringValue("negative");
                string? stringValue4 = jObject.GetStringValue("upscale");
                string? stringValue5 = jObject.GetStringValue("steps");
                string? stringValue6 = jObject.GetStringValue("sdmodel");
                imagedir = jObject.GetStringValue("imagedir");
                string? stringValue7 = jObject.GetStringValue("sampling");
                string? stringValue8 = jObject.GetStringValue("vaeoncpu");
                string? text2 = jObject.GetStringValue("mode");
                list.Add("-m");
                // A custom sdmodel file is used only if it exists; otherwise the first
                // *fp16.safetensors in ModelPath is taken, and First throws if there is none. The
                // VAE is picked the same way, with no override.
                if (stringValue6.IsNotEmptyItems() && File.Exists(stringValue6))
                {
                    list.Add(stringValue6!);
                }
                else
                {
                    list.Add(Directory.GetFiles(stableBody.ModelPath, "*fp16.safetensors").First());
                }

                list.Add("--vae");
                list.Add(Directory.GetFiles(stableBody.ModelPath, "*vae.safetensors").First());
                // An image in imagedir turns the run into image-to-image. Its first file becomes
                // --init-img, and a mode of "txt2img" or no mode is changed to "img2img", while
                // any other explicit mode is kept.
                if (imagedir.IsNotEmptyItems() && Directory.Exists(imagedir))
                {
                    string? text3 = Directory.GetFiles(imagedir!).FirstOrDefault();
                    if (File.Exists(text3))
                    {
                        list.Add("--init-img");
                        list.Add(text3!);
                        if (text2 == "txt2img" || text2.IsEmptyItems())
                        {
                            text2 = "img2img";
                        }
                    }
                }

                if (text2.IsNotEmptyItems())
                {
                    list.Add("--mode");
                    list.Add(text2!);
                }

                if (stringValue7.IsNotEmptyItems())
                {
                    list.Add("--sampling-method");
                    list.Add(stringValue7!);
                }

                // The upscale model is added only when loradir is set, upscale reads "true" in any
                // casing, and the fixed model file exists under loradir's ESRGAN subfolder; if any
                // check fails, the option is simply left out.
                if (stringValue.IsNotEmptyItems() && stringValue4.IsEqualToInsensitive(true.ToString()) && File.Exists(Path.Combine(stringValue!, "ESRGAN", "RealESRGAN_x4plus_anime_6B.pth")))
                {
                    list.Add("--upscale-model");
                    list.Add(Path.Combine(stringValue!, "ESRGAN", "RealESRGAN_x4plus_anime_6B.pth"));
                }

                if (stringValue2.IsNotEmptyItems())
                {
                    list.Add("--lora-model-dir");
                    list.Add(stringValue2!);
                }

                if (stringValue5.IsNotEmptyItems())
                {
                    list.Add("--steps");
                    list.Add(stringValue5!);
                }

                if (stringValue3.IsNotEmptyItems())
                {
                    list.Add("--cfg-scale");
                    list.Add(stringValue3!);
                }

                // vaeoncpu is a switch with no value, added only for "true" in any casing; -v is
                // added whenever options were read.
                if (stringValue8.IsEqualToInsensitive(true.ToString()))
                {
                    list.Add("--vae-on-cpu");
                }

                list.Add("-v");
            }
        }

        // The prompt, the optional negative prompt and the output path are added whether or not
        // options were read.
        list.Add("-p");
        list.Add(text!);
        if (negativePrompt.IsNotEmptyItems())
        {
            list.Add("-n");
            list.Add(negativePrompt!);
        }

        list.Add("-o");
        list.Add(outputPath);
        (string, string) obj = await ExecuteCLIAsync(list.ToArray(), stableBody.Executable, delegate (string c)
        {
            callback(c);
        }, cancellationToken);
        // outputPath may name a file or a folder, so either counts as success; the JSON carries
        // the collected output as message and error.
        if (Directory.Exists(outputPath) || File.Exists(outputPath))
        {
            return new { output = outputPath, message = obj.Item1, error = obj.Item2 }.ToJSONString();
        }

        return null;
    }

    /// <summary>
    /// Follows the same flow as GenerateImageAsync for the model set matched by
    /// *sd3.5_large.safetensors. Size is fixed at 1024 by 1024, and the --t5xxl, --clip_l and
    /// --clip_g files are each the first match in ModelPath, where First throws if one is missing.
    /// No VAE, init image, LoRA, steps or upscale options are handled here.
    /// </summary>
    public static async Task<string?> GenerateImageSD3Async(StableDiffusionBody stableBody, string outputPath, Action<string?> callback, CancellationToken cancellationToken)
    {
        List<string> list = new List<string>();
        string? text = stableBody.PromptText;
        string? negativePrompt = null;
        if (stableBody.InferenceParams.IsNotEmptyItems())
        {
            Newtonsoft.Json.Linq.JObject? jObject = ScreenOptionKeys.Join(stableBody.InferenceParams.TryFromJSONObject<Newtonsoft.Json.Linq.JObject>());
            if (jObject != null)
            {
                string? stringValue = jObject.GetStringValue("cfgscale");
                negativePrompt = jObject.GetStringValue("negative");
                string? stringValue2 = jObject.GetStringValue("sdmodel");
                string? stringValue3 = jObject.GetStringValue("sampling");
                list.Add("-m");
                if (stringValue2.IsNotEmptyItems() && File.Exists(stringValue2))
                {
                    list.Add(stringValue2!);
                }
                else
                {
                    list.Add(Directory.GetFiles(stableBody.ModelPath, "*sd3.5_large.safetensors").First());
                }

                list.Add("-H");
                list.Add("1024");
                list.Add("-W");
                list.Add("1024");
                list.Add("--t5xxl");
                list.Add(Directory.GetFiles(stableBody.ModelPath, "*t5xxl_fp16.safetensors").First());
                list.Add("--clip_l");
                list.Add(Directory.GetFiles(stableBody.ModelPath, "*clip_l.safetensors").First());
                list.Add("--clip_g");
                list.Add(Directory.GetFiles(stableBody.ModelPath, "*clip_g.safetensors").First());
                if (stringValue3.IsNotEmptyItems())
                {
                    list.Add("--sampling-method");
                    list.Add(stringValue3!);
                }

                if (stringValue.IsNotEmptyItems())
                {
                    list.Add("--cfg-scale");
                    list.Add(stringValue!);
                }

                list.Add("-v");
            }
        }

        list.Add("-p");
        list.Add(text!);
        if (negativePrompt.IsNotEmptyItems())
        {
            list.Add("-n");
            list.Add(negativePrompt!);
        }

        list.Add("-o");
        list.Add(outputPath);
        (string, string) obj = await ExecuteCLIAsync(list.ToArray(), stableBody.Executable, delegate (string c)
        {
            callback(c);
        }, cancellationToken);
        if (Directory.Exists(outputPath) || File.Exists(outputPath))
        {
            return new { output = outputPath, message = obj.Item1, error = obj.Item2 }.ToJSONString();
        }

        return null;
    }

    /// <summary>
    /// Clones a voice into outputPath. If a TTS port and host are set and stateless execution is
    /// off, it pings the host and asks the server over HTTP with a 24-hour timeout, returning at
    /// once when that gives a result and the output exists. Otherwise, including on an empty ping
    /// reply, it runs ttscli.exe from the Python app folder with that folder as the working
    /// directory. Returns JSON with path, execution and error, or null when no output exists.
    /// </summary>
    public static async Task<string?> VoiceCloneAsync(VoiceClone stableBody, string outputPath, Action<string> callback = null, CancellationToken cancellationToken = default)
    {
        if (AppGlobalSettings.LastUseTTSPythonPort.IsNotEmptyItems() && GlobalApp.Host.IsNotEmptyItems() && !AppGlobalSettings.UseStatelessExecutor)
        {
            string? ping;
            using (IDisposable op = customEvent.StartOp("VoiceCloneAsync"))
            {
                ping = await (GlobalApp.Host + "/ping").GetUrlStringAsync();
                if (ping.IsNotEmptyItems())
                {
                    op.AddUpdate("ping", ping);
                    VoiceClone c = stableBody;
                    // int.Parse throws on a non-numeric port setting; an empty target falls back
                    // to NativeResource.ttssamplebella.
                    string? result = await QueryStringBuilder.GetTtsJsonUrl(int.Parse(AppGlobalSettings.LastUseTTSPythonPort), outputPath, null, c.forceCpu, stableBody.target.IfEmptyUse(NativeResource.ttssamplebella), c.model, null, null, 0.0, stableBody.home, stableBody.source, c.token)
                        .GetUrlStringAsync(new HttpClient { Timeout = TimeSpan.FromHours(24.0) });
                    if (result.IsNotEmptyItems() && (Directory.Exists(outputPath) || File.Exists(outputPath)))
                    {
                        op.AddUpdate("outputPath", outputPath);
                        op.AddUpdate("result", result!);
                        // result is serialised once more with ToJSONString, so execution holds the
                        // server reply as a JSON string value rather than a nested object.
                        return new { path = outputPath, execution = result!.ToJSONString(), error = string.Empty }.ToJSONString();
                    }
                }
            }
        }

        List<string> list = new List<string>();
        list.Add("--cli");
        list.Add("--inputFile");
        list.Add(stableBody.source);
        list.Add("--clonefileName");
        list.Add(stableBody.target.IfEmptyUse(NativeResource.ttssamplebella));
        list.Add("--modelsjson");
        list.Add(NativeResource.ttspythonmodelsjson);
        list.Add("--fileName");
        list.Add(outputPath);
        if (stableBody.forceCpu)
        {
            list.Add("--forceCpu");
        }

        list.Add("--tts_home");
        list.Add(stableBody.home);
        list.Add("--token");
        // The token falls back first to a feature-flag value and then to a fixed default string;
        // ExecuteCLIAsync masks it in what it records.
        list.Add(stableBody.token.IfEmptyUse(extensionfeatureflag.GetFeatureFlag("CoquiStudiotoken").IfEmptyUse("YOUR_COQUI_STUDIO_TOKEN")));
        (string, string) obj = await ExecuteCLIAsync(list.ToArray(), Path.Combine(NativeResource.pythonappfolder, "ttscli.exe"), delegate (string c)
        {
            callback?.Invoke(c);
        }, cancellationToken, NativeResource.pythonappfolder);
        if (Directory.Exists(outputPath) || File.Exists(outputPath))
        {
            return new { path = outputPath, execution = obj.Item1, error = obj.Item2 }.ToJSONString();
        }

        return null;
    }

    /// <summary>
    /// Speaks text into outputPath with the same server-first, CLI-fallback pattern as
    /// VoiceCloneAsync. On the CLI path, emotion, model, speed and language are passed only when
    /// set, and the clone sample falls back to NativeResource.ttssamplebella.
    /// </summary>
    public static async Task<string?> VoiceSpeakAsync(Speak stableBody, string outputPath, Action<string> callback = null, CancellationToken cancellationToken = default)
    {
        if (AppGlobalSettings.LastUseTTSPythonPort.IsNotEmptyItems() && GlobalApp.Host.IsNotEmptyItems() && !AppGlobalSettings.UseStatelessExecutor)
        {
            string? ping;
            using (IDisposable op = customEvent.StartOp("VoiceSpeakAsync"))
            {
                ping = await (GlobalApp.Host + "/ping").GetUrlStringAsync();
                if (ping.IsNotEmptyItems())
                {
                    op.AddUpdate("ping", ping);
                    Speak c = stableBody;
                    op.AddUpdate("text", c.text);
                    string? result = await QueryStringBuilder.GetTtsJsonUrl(int.Parse(AppGlobalSettings.LastUseTTSPythonPort), outputPath, c.lang, c.forceCpu, c.clone, c.model, c.text, c.emotion, c.speed, c.home, null, c.token).GetUrlStringAsync(new HttpClient { Timeout = TimeSpan.FromHours(24.0) });
                    if (result.IsNotEmptyItems() && (Directory.Exists(outputPath) || File.Exists(outputPath)))
                    {
                        op.AddUpdate("outputPath", outputPath);
                        op.AddUpdate("result", result!);
                        return new { path = outputPath, execution = result!.ToJSONString(), error = string.Empty }.ToJSONString();
                    }
                }
            }
        }

        List<string> list = new List<string>();
        list.Add("--cli");
        list.Add("--text");
        list.Add(stableBody.text);
        if (stableBody.emotion.IsNotEmptyItems())
        {
            list.Add("--emotion");
            list.Add(stableBody.emotion);
        }

        if (stableBody.model.IsNotEmptyItems())
        {
            list.Add("--modelName");
            list.Add(stableBody.model);
        }

        // Speed is sent only when positive and formatted with the invariant culture, so 1.5 is
        // passed as "1.5" in any locale.
        if (stableBody.speed > 0.0)
        {
            list.Add("--speed");
            list.Add(stableBody.speed.ToString(CultureInfo.InvariantCulture));
        }

        if (stableBody.lang.IsNotEmptyItems())
        {
            list.Add("--language");
            list.Add(stableBody.lang);
        }

        list.Add("--clonefileName");
        list.Add(stableBody.clone.IfEmptyUse(NativeResource.ttssamplebella));
        list.Add("--modelsjson");
        list.Add(NativeResource.ttspythonmodelsjson);
        list.Add("--fileName");
        list.Add(outputPath);
        if (stableBody.forceCpu)
        {
            list.Add("--forceCpu");
        }

        list.Add("--tts_home");
        list.Add(stableBody.home);
        // On this path --token is passed only when the request carries its own token.
        if (stableBody.token.IsNotEmptyItems())
        {
            list.Add("--token");
            list.Add(stableBody.token.IfEmptyUse(extensionfeatureflag.GetFeatureFlag("CoquiStudiotoken").IfEmptyUse("YOUR_COQUI_STUDIO_TOKEN")));
        }

        (string, string) obj = await ExecuteCLIAsync(list.ToArray(), Path.Combine(NativeResource.pythonappfolder, "ttscli.exe"), delegate (string c)
        {
            callback?.Invoke(c);
        }, cancellationToken, NativeResource.pythonappfolder);
        if (Directory.Exists(outputPath) || File.Exists(outputPath))
        {
            return new { path = outputPath, execution = obj.Item1, error = obj.Item2 }.ToJSONString();
        }

        return null;
    }

    public static async Task<string?> FaceSwapImageAsync(UpscalerBody stableBody, string outputPath, Action<string?> callback, CancellationToken cancellationToken)
    {
        // outputPath serves as a scratch folder: the action below deletes it with all its contents
        // when the method leaves, on success or exception. Because of that, the cut clip placed
        // there does not outlive the call, and the result is written to upscaledWithAudio instead.
        try
        {
            using SafeDisposableAction __ = new SafeDisposableAction(delegate
            {
                Directory.Delete(outputPath, recursive: true);
            });
            Newtonsoft.Json.Linq.JObject? jo = ScreenOptionKeys.Join(stableBody.InferenceParams.TryFromJSONObject<Newtonsoft.Json.Linq.JObject>());
            // The merged options are echoed to the console as indented JSON; facefusionconfig
            // arrives as a JSON string inside them and is parsed and combined by JoinFaceFusion
            // before its properties are read.
            await Console.Out.WriteLineAsync(jo.ToJSONString(indent: true, ignoreNullValues: true));
            string? videopath = jo.GetStringValue("videopath");
            string? cutvideo = jo.GetStringValue("cutvideo");
            string? start = jo.GetStringValue("start");
            string? end = jo.GetStringValue("end");
            string? facefusion = jo.GetStringValue("facefusion");
            string? imagedir = jo.GetStringValue("imagedir");
            Newtonsoft.Json.Linq.JObject? facefusionconfig = ScreenOptionKeys.JoinFaceFusion(jo.GetStringValue("facefusionconfig").FromJObject());
            string pythonexe = Path.Combine(facefusion!, "python.exe");
            string? cuttedvideopath = null;
            // The result file gets a temporary name with the source's extension, for example .mp4
            // for an .mp4 input.
            string upscaledWithAudio = Path.GetExtension(videopath).Trim('.').GetTmpFileWithExtension();
            string targetPath = null;
            // Only videos are cut. With cutvideo "true", ffmpeg stream-copies start to end into a
            // GUID-named file inside outputPath; otherwise the original is used. A missing or
            // zero-length clip leaves targetPath null, as does a file that is neither a video nor
            // a picture.
            if (Extension.IsVideoType(videopath))
            {
                string? text = cutvideo;
                bool flag = true;
                if (text.IsEqualToInsensitive(flag.ToString()))
                {
                    List<string> list = new List<string>();
                    list.Add("-i");
                    list.Add(videopath!);
                    list.Add("-ss");
                    list.Add(start!);
                    list.Add("-to");
                    list.Add(end!);
                    list.Add("-c");
                    list.Add("copy");
                    string item = Path.Combine(outputPath, $"{Guid.NewGuid()}{Path.GetExtension(videopath)}");
                    list.Add(item);
                    cuttedvideopath = item;
                    string? workingDir = null;
                    if (outputPath.IsNotEmptyItems())
                    {
                        workingDir = outputPath;
                    }

                    await ExecuteCLIAsync(list.ToArray(), NativeResource.FFmpegExecutable, delegate (string c)
                    {
                        callback(c);
                    }, cancellationToken, workingDir);
                }
                else
                {
                    cuttedvideopath = videopath;
                }

                if (File.Exists(cuttedvideopath) && new FileInfo(cuttedvideopath).Length > 0)
                {
                    targetPath = cuttedvideopath;
                }
            }
            else if (Extension.IsPictureType(videopath))
            {
                targetPath = videopath;
            }

            List<string> args = new List<string>();
            args.Add("run.py");
            args.Add("--headless");
            args.Add("--target");
            args.Add(targetPath!);
            // Maps each config property name to its run.py flag; properties not listed here are
            // ignored.
            Dictionary<string, string> kv = new Dictionary<string, string>
            {
                { "FaceFusionFaceAnalyserOrder", "--face-analyser-order" },
                { "FaceFusionFaceAnalyserAge", "--face-analyser-age" },
                { "FaceFusionFaceAnalyserGender", "--face-analyser-gender" },
                { "FaceFusionFaceDetectorModel", "--face-detector-model" },
                { "FaceFusionFaceDetectorSize", "--face-detector-size" },
                { "FaceFusionFaceDetectorScore", "--face-detector-score" },
                { "FaceFusionFaceSelectorMode", "--face-selector-mode" },
                { "FaceFusionReferenceFacePosition", "--reference-face-position" },
                { "FaceFusionReferenceFaceDistance", "--reference-face-distance" },
                { "FaceFusionReferenceFrameNumber", "--reference-frame-number" },
                { "FaceFusionFrameProcessors", "--frame-processors" },
                { "FaceFusionFaceDebuggerItems", "--face-debugger-items" },
                { "FaceFusionFaceEnhancerModel", "--face-enhancer-model" },
                { "FaceFusionFaceEnhancerBlend", "--face-enhancer-blend" },
                { "FaceFusionFaceSwapperModel", "--face-swapper-model" },
                { "FaceFusionFrameColorizerBlend", "--frame-colorizer-blend" },
                { "FaceFusionFrameColorizerModel", "--frame-colorizer-model" },
                { "FaceFusionFrameEnhancerModel", "--frame-enhancer-model" },
                { "FaceFusionFrameEnhancerBlend", "--frame-enhancer-blend" },
                { "FaceFusionLipSyncerModel", "--lip-syncer-model" },
                { "FaceFusionFaceMaskTypes", "--face-mask-types" },
                { "FaceFusionFaceMaskBlur", "--face-mask-blur" },
                { "FaceFusionFaceMaskPadding", "--face-mask-padding" },
                { "FaceFusionFaceMaskRegions", "--face-mask-regions" },
                { "FaceFusionTrimFrameStart", "--trim-frame-start" },
                { "FaceFusionTrimFrameEnd", "--trim-frame-end" },
                { "FaceFusionTempFrameFormat", "--temp-frame-format" },
                { "FaceFusionKeepTemp", "--keep-temp" },
                { "FaceFusionOutputImageQuality", "--output-image-quality" },
                { "FaceFusionOutputImageResolution", "--output-image-resolution" },
                { "FaceFusionOutputVideoEncoder", "--output-video-encoder" },
                { "FaceFusionOutputVideoPreset", "--output-video-preset" },
                { "FaceFusionOutputVideoQuality", "--output-video-quality" },
                { "FaceFusionOutputVideoResolution", "--output-video-resolution" },
                { "FaceFusionOutputVideoFps", "--output-video-fps" },
                { "FaceFusionSkipAudio", "--skip-audio" },
                { "FaceFusionExecutionProviders", "--execution-providers" },
                { "FaceFusionExecutionThreadCount", "--execution-thread-count" },
                { "FaceFusionExecutionQueueCount", "--execution-queue-count" },
                { "FaceFusionVideoMemoryStrategy", "--video-memory-strategy" },
                { "FaceFusionSystemMemoryLimit", "--system-memory-limit" }
            };
            Newtonsoft.Json.Linq.JProperty[] props = facefusionconfig!.Properties().ToArray();
            await Console.Out.WriteLineAsync(facefusionconfig.ToJSONString(indent: true, ignoreNullValues: true));
            JProperty[] array = props;
            foreach (JProperty item2 in array)
            {
                string item = item2.Name;
                string? stringValueInvariant = facefusionconfig.GetStringValueInvariant(item);
                if (stringValueInvariant.IsNotEmptyItems())   // an option left unset is not passed to run.py
                {
                    string text2 = kv.TryGetValue(item);
                    // Values of "None" in any casing count as unset, and --face-mask-padding is
                    // never passed.
                    if (text2 != null && !stringValueInvariant.IsEqualToInsensitive("None") && !(text2 == "--face-mask-padding"))
                    {
                        // --keep-temp and --skip-audio are switches: they are added without a
                        // value, and only when the value parses as true.
                        if (!(text2 == "--keep-temp") && !(text2 == "--skip-audio"))
                        {
                            args.Add(text2);
                            string text3 = item;
                            // These four options take several values, so the comma list is split
                            // into separate arguments: "face_swapper,face_enhancer" becomes
                            // --frame-processors face_swapper face_enhancer. Items are not
                            // trimmed, so a space after a comma stays in the next item.
                            if (!(text3 == "FaceFusionFaceDebuggerItems") && !(text3 == "FaceFusionFaceMaskTypes") && !(text3 == "FaceFusionFaceMaskRegions") && !(text3 == "FaceFusionFrameProcessors"))
                            {
                                args.Add(stringValueInvariant);
                            }
                            else
                            {
                                string[] array2 = stringValueInvariant.Split(',');
                                foreach (string item3 in array2)
                                {
                                    args.Add(item3);
                                }
                            }
                        }
                        else if (bool.TryParse(stringValueInvariant, out var result) && result)
                        {
                            args.Add(text2);
                        }
                    }
                }
            }

            // Every file in imagedir is passed as its own --source; Directory.GetFiles throws if
            // imagedir is null or missing.
            string[]? array3 = Directory.GetFiles(imagedir!);
            foreach (string? item4 in array3)
            {
                args.Add("--source");
                args.Add(item4);
            }

            args.Add("--output");
            args.Add(upscaledWithAudio);
            Dictionary<string, string>? envs = null;
            // PROBABILITY_LIMIT=1 is set when the setting is off or the ForceDisable flag is
            // present. Either ForceEnable flag below clears envs again, so those flags win and the
            // variable is not set.
            if (!AppGlobalSettings.PROBABILITYLIMITEnabled || extensionfeatureflag.HasFeatureFlag("ForceDisable_PROBABILITY_LIMIT"))
            {
                envs = new Dictionary<string, string> { { "PROBABILITY_LIMIT", 1.ToString() } };
            }

            if (extensionfeatureflag.HasFeatureFlag("ForceEnable_PROBABILITY_LIMIT"))
            {
                envs = null;
            }

            if ((AppGlobalSettings.IsAIPhotoVideoFaceChangerApp || AppGlobalSettings.IsFaceSwapStudioApp) && extensionfeatureflag.HasFeatureFlag("FaceChangerApp_ForceEnable_PROBABILITY_LIMIT"))
            {
                envs = null;
            }

            // The script runs with the facefusion folder as its working directory, which lets the
            // relative run.py argument resolve.
            await ExecuteCLIAsync(args.ToArray(), pythonexe, delegate (string c)
            {
                callback(c);
            }, cancellationToken, facefusion, null, envs);
            if (Directory.Exists(upscaledWithAudio) || File.Exists(upscaledWithAudio))
            {
                return new { output = upscaledWithAudio, message = string.Empty, error = string.Empty }.ToJSONString();
            }

            return null;
        }
        finally
        {
        }
    }

    /// <summary>
    /// Upscales one image with an upscaler executable, taking the input path from imagedir and the
    /// model name, format, tta switch and scale from the options. When
    /// AppGlobalSettings.ImageUpscaleDouble and IsMegaZoomApp are both set, a first pass writes a
    /// temp file that becomes the input of the second pass, so the image is upscaled twice. That
    /// temp file is deleted once the final output exists. Returns JSON with outputPath and the
    /// captured text, or null.
    /// </summary>
    public static async Task<string?> UpscaleImageAsync(UpscalerBody stableBody, string outputPath, Action<string?> callback, CancellationToken cancellationToken)
    {
        string? imagedir = null;
        string? format = null;
        string? model = null;
        string? enablettamode = null;
        string? cfgscale = null;
        if (stableBody.InferenceParams.IsNotEmptyItems())
        {
            Newtonsoft.Json.Linq.JObject? jObject = ScreenOptionKeys.Join(stableBody.InferenceParams.TryFromJSONObject<Newtonsoft.Json.Linq.JObject>());
            if (jObject != null)
            {
                imagedir = jObject.GetStringValue("imagedir");
                format = jObject.GetStringValue("format");
                model = jObject.GetStringValue("model");
                enablettamode = jObject.GetStringValue("enablettamode");
                cfgscale = jObject.GetStringValue("scale");
            }
        }

        Action? deleteFile = null;
        if (AppGlobalSettings.ImageUpscaleDouble && AppGlobalSettings.IsMegaZoomApp)
        {
            List<string> list = new List<string>();
            list.Add("-i");
            list.Add(imagedir!);
            // The intermediate file takes outputPath's extension so both passes write the same
            // image format.
            string png = Path.GetExtension(outputPath).Trim('.').GetTmpFileWithExtension();
            list.Add("-o");
            list.Add(png);
            list.Add("-m");
            list.Add(stableBody.ModelPath);
            if (model.IsNotEmptyItems())
            {
                list.Add("-n");
                list.Add(model!);
            }

            if (format.IsNotEmptyItems())
            {
                list.Add("-f");
                list.Add(format!);
            }

            string? text = enablettamode;
            bool flag = true;
            // -x is a switch added only for enablettamode "true" in any casing, and -s carries the
            // scale value; the same flags are built again for the second pass and in
            // UpscaleVideoAsync.
            if (text.IsEqualToInsensitive(flag.ToString()))
            {
                list.Add("-x");
            }

            if (cfgscale.IsNotEmptyItems())
            {
                list.Add("-s");
                list.Add(cfgscale!);
            }

            await ExecuteCLIAsync(list.ToArray(), stableBody.Executable, delegate (string c)
            {
                callback(c);
            }, cancellationToken);
            // If the first pass made no file, the second pass reads the original input and the
            // image is upscaled only once.
            if (Directory.Exists(png) || File.Exists(png))
            {
                deleteFile = delegate
                {
                    // Disposing the SafeDisposableAction straight away is how deleteFile carries
                    // out File.Delete(png) when invoked.
                    SafeDisposableAction file = new SafeDisposableAction(delegate
                    {
                        File.Delete(png);
                    });
                    try
                    {
                    }
                    finally
                    {
                        ((IDisposable)file)?.Dispose();
                    }
                };
                imagedir = png;
            }
        }

        List<string> list2 = new List<string>();
        list2.Add("-i");
        list2.Add(imagedir!);
        list2.Add("-o");
        list2.Add(outputPath);
        list2.Add("-m");
        list2.Add(stableBody.ModelPath);
        if (model.IsNotEmptyItems())
        {
            list2.Add("-n");
            list2.Add(model!);
        }

        if (format.IsNotEmptyItems())
        {
            list2.Add("-f");
            list2.Add(format!);
        }

        string? text2 = enablettamode;
        bool flag2 = true;
        if (text2.IsEqualToInsensitive(flag2.ToString()))
        {
            list2.Add("-x");
        }

        if (cfgscale.IsNotEmptyItems())
        {
            list2.Add("-s");
            list2.Add(cfgscale!);
        }

        (string, string) obj = await ExecuteCLIAsync(list2.ToArray(), stableBody.Executable, delegate (string c)
        {
            callback(c);
        }, cancellationToken);
        if (Directory.Exists(outputPath) || File.Exists(outputPath))
        {
            // The intermediate file is removed only after the final output is confirmed; when the
            // final pass fails, it stays on disk.
            deleteFile?.Invoke();
            return new { output = outputPath, message = obj.Item1, error = obj.Item2 }.ToJSONString();
        }

        return null;
    }

    /// <summary>
    /// Upscales a video frame by frame: optionally cut the clip, extract every frame to images,
    /// upscale the frame folder in one run while reporting progress, then rebuild a video from the
    /// upscaled frames with the source audio where possible. All work happens in a GUID subfolder
    /// of temppath, or of a new GUID folder under the system temp path when temppath is empty or
    /// missing. Returns JSON with the video path, or null when none was made.
    /// </summary>
    public static async Task<string?> UpscaleVideoAsync(UpscalerBody stableBody, Action<string?> callback, CancellationToken cancellationToken)
    {
        Newtonsoft.Json.Linq.JObject? jObject = ScreenOptionKeys.Join(stableBody.InferenceParams.TryFromJSONObject<Newtonsoft.Json.Linq.JObject>());
        string? stringValue = jObject.GetStringValue("videoformat");
        string? text = jObject.GetStringValue("temppath");
        if (text.IsEmptyItems() || !Directory.Exists(text))
        {
            text = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(text);
        }

        // The result sits in the temp root with the extension named by videoformat; intermediates
        // go into the GUID subfolder text2.
        string upscaledWithAudio = Path.Combine(text, Guid.NewGuid().ToString() + "." + stringValue);
        string text2 = Path.Combine(text, Guid.NewGuid().ToString());
        Directory.CreateDirectory(text2);
        string? stringValue2 = jObject.GetStringValue("videopath");
        string? stringValue3 = jObject.GetStringValue("cutvideo");
        string? format = jObject.GetStringValue("format");
        string? model = jObject.GetStringValue("model");
        string? enablettamode = jObject.GetStringValue("enablettamode");
        string? cfgscale = jObject.GetStringValue("scale");
        string? start = jObject.GetStringValue("start");
        string? end = jObject.GetStringValue("end");
        string? audiocodec = jObject.GetStringValue("audiocodec");
        string? videocodec = jObject.GetStringValue("videocodec");
        string? videoframerate = jObject.GetStringValue("videoframerate");
        string? upscaleto = jObject.GetStringValue("upscaleto");
        string? upscalemode = jObject.GetStringValue("upscalemode");
        string? text3 = stringValue3;
        bool flag = true;
        string cuttedvideopath;
        // Cutting needs cutvideo "true" plus both start and end. The clip is stream-copied into
        // the work folder, and if ffmpeg reports "Output file is empty, nothing was encoded", the
        // original video is used instead.
        if (text3.IsEqualToInsensitive(flag.ToString()) && start.IsNotEmptyItems() && end.IsNotEmptyItems())
        {
            List<string> list2 = new List<string> { "-i", stringValue2!, "-ss", start!, "-to", end!, "-c", "copy" };
            string item2 = Path.Combine(text2, $"{Guid.NewGuid()}{Path.GetExtension(stringValue2)}");
            list2.Add(item2);
            cuttedvideopath = item2;
            if ((await ExecuteCLIAsync(list2.ToArray(), NativeResource.FFmpegExecutable, delegate (string c)
            {
                callback(c);
            }, cancellationToken, text2)).Item1.Contains("Output file is empty, nothing was encoded"))
            {
                cuttedvideopath = stringValue2;
            }
        }
        else
        {
            cuttedvideopath = stringValue2;
        }

        bool reseted = false;
        string framesFolder;
        // Extracts every frame as frame00000001.<format>, frame00000002.<format> and so on, at top
        // quality and with -vsync 0 so frames pass through without being duplicated or dropped. If
        // no frame file appears, the loop retries once from the original video and then stops
        // whatever the result.
        while (true)
        {
            framesFolder = Path.Combine(text2, "tmp_frames");
            Directory.CreateDirectory(framesFolder);
            List<string> list3 = new List<string> { "-i", cuttedvideopath.IfEmptyUse(stringValue2!), "-qscale:v", "1", "-qmin", "1", "-qmax", "1", "-vsync", "0" };
            FileInfo item3 = new FileInfo(Path.Combine(framesFolder, "frame%08d." + format));
            list3.Add(item3.FullName);
            string[] array = list3.ToArray();
            await ExecuteCLIAsync(array, NativeResource.FFmpegExecutable, delegate (string c)
            {
                callback(c);
            }, cancellationToken, text2);
            // The retry reuses the same tmp_frames folder, which it reaches only when the first
            // attempt left that folder empty.
            if (reseted || Directory.GetFiles(framesFolder).IsNotEmptyItems())
            {
                break;
            }

            cuttedvideopath = stringValue2;
            reseted = true;
        }

        string upscaledFramesFolder;
        {
            List<string> list4 = new List<string>();
            list4.Add("-i");
            list4.Add(framesFolder);
            upscaledFramesFolder = Path.Combine(text2, "out_frames");
            Directory.CreateDirectory(upscaledFramesFolder);
            list4.Add("-o");
            list4.Add(upscaledFramesFolder);
            list4.Add("-m");
            list4.Add(stableBody.ModelPath);
            if (model.IsNotEmptyItems())
            {
                list4.Add("-n");
                list4.Add(model!);
            }

            if (format.IsNotEmptyItems())
            {
                list4.Add("-f");
                list4.Add(format!);
            }

            string? text4 = enablettamode;
            bool flag2 = true;
            if (text4.IsEqualToInsensitive(flag2.ToString()))
            {
                list4.Add("-x");
            }

            if (cfgscale.IsNotEmptyItems())
            {
                list4.Add("-s");
                list4.Add(cfgscale!);
            }

            // totalCount, the number of extracted frames, is the basis of the progress percentage.
            int currentCount = 0;
            int totalCount = Directory.GetFiles(framesFolder).Length;
            HashSet<string> cachedData = new HashSet<string>();
            await ExecuteCLIAsync(list4.ToArray(), stableBody.Executable, delegate (string c)
            {
                try
                {
                    string input = c;
                    if (input.IsNotEmptyItems())
                    {
                        // A line reading 0.00% marks a frame starting. cachedData makes a run of
                        // identical 0.00% lines count once, and any other non-empty line clears it
                        // so the next 0.00% counts again. The text uses the current culture, so it
                        // reads 0,00% where the decimal separator is a comma. With 50 of 200
                        // frames started, the callback gets GlobalProgressValue followed by JSON
                        // whose value is 25.
                        if (input == 0d.ToString("0.00") + "%")
                        {
                            if (cachedData.Add(input))
                            {
                                currentCount++;
                                callback("GlobalProgressValue" + new { value = (double)currentCount / (double)totalCount * 100.0 }.ToJSONString());
                            }
                        }
                        else
                        {
                            cachedData.Clear();
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Every line is forwarded unchanged after the progress check; errors in the check
                // are swallowed so they do not stop the forwarding.
                callback(c);
            }, cancellationToken, text2);
        }
        bool withAudio = true;
        // Rebuilds the video from the upscaled frames as input 0 and the cut or original video as
        // input 1, taking the first video stream of input 0.
        while (true)
        {
            List<string> list5 = new List<string>();
            list5.Add("-i");
            FileInfo fileInfo = new FileInfo(Path.Combine(upscaledFramesFolder, "frame%08d." + format));
            list5.Add(fileInfo.FullName);
            list5.Add("-i");
            list5.Add(cuttedvideopath.IfEmptyUse(stringValue2));
            list5.Add("-map");
            list5.Add("0:v:0");
            // Audio is stream-copied from the first audio track of input 1 only when audiocodec is
            // "copy"; any other value leaves the result without audio.
            if (audiocodec.IsEqualToInsensitive("copy") & withAudio)
            {
                list5.Add("-map");
                list5.Add("1:a:0");
                list5.Add("-c:a");
                list5.Add("copy");
            }
            else
            {
                withAudio = false;
            }

            if (videocodec.IsNotEmptyItems())
            {
                list5.Add("-c:v");
                list5.Add(videocodec!);
            }

            // libx264 output is set to yuv420p, the pixel format most players accept for H.264.
            if (videocodec == "libx264")
            {
                list5.Add("-pix_fmt");
                list5.Add("yuv420p");
            }

            // upscaleto is "W:H", such as "1920:1080". widthratio gives scale=1920:-1 and
            // heightratio gives scale=-1:1080, both keeping the aspect ratio, while ignoreratio
            // uses scale=1920:1080 as given.
            if (upscaleto.IsNotEmptyItems())
            {
                list5.Add("-vf");
                if (upscalemode == "widthratio")
                {
                    list5.Add("scale=" + upscaleto!.Split(":").First() + ":-1");
                }

                if (upscalemode == "heightratio")
                {
                    list5.Add("scale=-1:" + upscaleto!.Split(":").Last());
                }

                if (upscalemode == "ignoreratio")
                {
                    list5.Add("scale=" + upscaleto);
                }
            }

            if (videoframerate.IsNotEmptyItems())
            {
                list5.Add("-r");
                list5.Add(videoframerate!);
            }
            else
            {
                // Without a set frame rate, the output is written at 23.98 frames per second.
                list5.Add("-r");
                list5.Add("23.98");
            }

            list5.Add(upscaledWithAudio);
            string[]? array2 = list5.ToArray();
            string text5 = (await ExecuteCLIAsync(array2, NativeResource.FFmpegExecutable, delegate (string c)
            {
                callback(c);
            }, cancellationToken, text2)).Item1;
            // ffmpeg fails this way when input 1 has no audio track; the loop then runs once more
            // without the audio map, and that second pass ends it whatever the outcome.
            if (!text5.Contains("Failed to set value '1:a:0' for option 'map") || !withAudio)
            {
                break;
            }

            withAudio = false;
        }

        if (Directory.Exists(upscaledWithAudio) || File.Exists(upscaledWithAudio))
        {
            return new { output = upscaledWithAudio, message = string.Empty, error = string.Empty }.ToJSONString();
        }

        return null;
    }

    /// <summary>
    /// Runs whisper.cpp on a file and returns its JSON output text, or null when no JSON file
    /// appears. The source is first converted to a temporary 16 kHz PCM WAV. The temporary WAV, the
    /// JSON file and, when DeleteFile is true, the source file are deleted afterwards, even when
    /// reading fails.
    /// </summary>
    public static async Task<string?> GetWhisperCPPAsync(WhisperCPPPayload config)
    {
        string tmpFileWithExtension = "wav".GetTmpFileWithExtension();
        string output = "json".GetTmpFileWithExtension();
        // whisper.cpp names its JSON output after the input file with .json appended, so for x.wav
        // the result is read from x.wav.json.
        string jsonPath = tmpFileWithExtension + ".json";
        // On success ConverToPCMAsync returns the same temp path that jsonPath was built from, so
        // the two stay in step.
        tmpFileWithExtension = await ConverToPCMAsync(config.FileName, tmpFileWithExtension);
        List<string> list = new List<string> { "-m", config.ExecutingModel, "-f", tmpFileWithExtension, "--output-json", output };
        if (config.Task == "translate")
        {
            list.Add("-tr");
        }

        // An empty language or "auto" in any casing becomes "auto", and the value is written back
        // to config.
        if (config.Language.IsEmptyItems() || config.Language.IsEqualToInsensitive("auto"))
        {
            config.Language = "auto";
        }

        // MaxLen is text. A positive number is truncated to an integer for -ml, so "60.7" gives
        // -ml 60; zero, negatives and non-numbers leave the option out.
        if (config.MaxLen.IsNotEmptyItems())
        {
            double num;
            double? num2 = config.MaxLen.AsDouble();
            if (num2.HasValue && (num = num2.GetValueOrDefault()) > 0.0)
            {
                list.Add("-ml");
                list.Add(((int)num).ToString());
            }
        }

        list.Add("-l");
        list.Add(config.Language!);
        await ExecuteCLIAsync(list.ToArray(), config.WhisperCppExe);
        try
        {
            if (File.Exists(jsonPath))
            {
                string text = File.ReadAllText(jsonPath);
                text.FromJSONObject<WhisperCPPJsonRaw>();
                return text;
            }

            return null;
        }
        finally
        {
            if (File.Exists(jsonPath))
            {
                File.Delete(jsonPath);
            }

            if (File.Exists(tmpFileWithExtension))
            {
                File.Delete(tmpFileWithExtension);
            }

            if (config.DeleteFile == true && File.Exists(config.FileName))
            {
                File.Delete(config.FileName);
            }
        }
    }

    /// <summary>
    /// Sends the same whisper payload to the local host's /api/whisper/cpp endpoint, waiting up to
    /// 24 hours. Returns the reply re-formatted as indented JSON without null values, or null when
    /// the reply is empty.
    /// </summary>
    private static async Task<string?> TranscribeTheFileAsync2(StorageFile? file, string? path)
    {
        string? text = path.IfEmptyUse(file?.Path);
        string url = GlobalApp.Host + "/api/whisper/cpp";
        WhisperCPPPayload payload = new WhisperCPPPayload
        {
            MaxLen = AppGlobalSettings.WhisperSourceMaxLen,
            Language = AppGlobalSettings.WhisperSourceLanguage,
            FileName = text,
            ExecutingModel = await WhisperUITools.GetCurrentModelAsync(),
            WhisperCppExe = NativeResource.WhisperCppMainExe,
            Ffmpeg = NativeResource.FFmpegExecutable
        };
        if (AppGlobalSettings.WhisperTaskTranslate)
        {
            payload.Task = AppGlobalSettings.WhisperTask;
        }

        string? text2 = await url.PostUrlStringAsync(payload.ToJSONString(), isJson: true, TimeSpan.FromHours(24.0));
        if (text2.IsNotEmptyItems())
        {
            string? text3 = text2.FromJSONObject<Newtonsoft.Json.Linq.JObject>().ToJSONString(indent: true, ignoreNullValues: true);
            if (text3.IsNotEmptyItems())
            {
                return text3;
            }
        }

        return null;
    }

    /// <summary>
    /// Cuts a piece of LiveTranscriptDurationSeconds starting at position from sourceFile into
    /// outfile as 128 kbit/s MP3. It runs ffmpeg through CliWrap directly instead of
    /// ExecuteCLIAsync. Returns outfile when written, otherwise null.
    /// </summary>
    public static async Task<string?> GetTrimFileAsync(string sourceFile, string outfile, TimeSpan position)
    {
        try
        {
            using IDisposable op = customEvent.StartOp("GetTrimFileAsync");
            // Removed first since ffmpeg gets no overwrite flag and the check below must see only
            // this run's file.
            if (File.Exists(outfile))
            {
                File.Delete(outfile);
            }

            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            StringBuilder stdOutBuffer = new StringBuilder();
            List<string> list = new List<string>();
            list.Add("-i");
            list.Add(sourceFile);
            list.Add("-ss");
            // Start and end show whole hours, minutes and seconds only, so sub-second parts of
            // position are dropped: 00:01:30.8 starts at 00:01:30.
            list.Add(position.ToString("hh\\:mm\\:ss"));
            list.Add("-to");
            list.Add((position + TranscriptService.LiveTranscriptDurationSeconds).ToString("hh\\:mm\\:ss"));
            list.Add("-c:a");
            list.Add("libmp3lame");
            list.Add("-b:a");
            list.Add("128k");
            list.Add(outfile);
            _ = await CliWrap.Cli.Wrap(NativeResource.FFmpegExecutable).WithArguments(list).WithStandardOutputPipe(CliWrap.PipeTarget.ToDelegate(async delegate (string input, CancellationToken c)
            {
                ProcessFfmpegLine(input, stdOutBuffer);
            })).WithStandardErrorPipe(CliWrap.PipeTarget.ToDelegate(async delegate (string input, CancellationToken c)
            {
                ProcessFfmpegLine(input, stdOutBuffer);
            })).WithValidation(CliWrap.CommandResultValidation.None)
                .ExecuteAsync(cancellationTokenSource.Token, cancellationTokenSource.Token);
            if (File.Exists(outfile))
            {
                return outfile;
            }

            return null;
        }
        finally
        {
        }
    }

    /// <summary>
    /// Reads ffprobe's JSON description of a media file's format and streams into a
    /// MediaInfoFileItem. The item is returned even when probing fails; Info is then not assigned,
    /// and any captured text is kept in Logs.
    /// </summary>
    public static async Task<MediaInfoFileItem?> OpenMediaInfoFileAsync(string sf)
    {
        using IDisposable op = customEvent.StartOp("OpenMediaInfoFileAsync");
        MediaInfoFileItem mediaInfo = new MediaInfoFileItem
        {
            Path = sf
        };
        if (mediaInfo != null)
        {
            // -v quiet silences ffprobe's log lines, so the captured text should be just the JSON
            // from -show_format and -show_streams; this matters because ExecuteCLIAsync merges
            // stderr into Item1.
            string[] args = new List<string> { "-v", "quiet", "-show_format", "-show_streams", "-print_format", "json", "-i", mediaInfo.Path }.ToArray();
            (string, string) obj = await ExecuteCLIAsync(args, NativeResource.FfprobeExecutable);
            string item = obj.Item1;
            string item2 = obj.Item2;
            Newtonsoft.Json.Linq.JObject? jObject = null;
            if (item.IsNotEmptyItems())
            {
                mediaInfo.Logs.Add(item);
                jObject = item.TryFromJSONObject<Newtonsoft.Json.Linq.JObject>();
            }

            if (item2.IsNotEmptyItems() && jObject == null)
            {
                jObject = item.TryFromJSONObject<Newtonsoft.Json.Linq.JObject>();
                mediaInfo.Logs.Add(item2);
            }

            if (jObject != null && jObject.HasValues)   // ffprobe answers {} for a file that is no media
            {
                mediaInfo.Info = jObject;
            }

            // Raised whether or not Info was assigned, so anything bound to Info reads it again.
            mediaInfo.RaisePropertyChanged("Info");
        }

        return mediaInfo;
    }
}
