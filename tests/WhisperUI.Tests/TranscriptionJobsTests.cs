using System.Diagnostics;
using dalnefen.Toolkit14;
using WhisperUI.Apps.WhisperUI;
using Apps.ChatGPT.Services;
using dalnefen.ScorpioPlayer.Core;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WhisperUI.Tests;

/// <summary>The transcription apps: ffmpeg (Debian's) and whisper.cpp's main.exe (stubs/whisper.cpp/main, words by
/// pocketsphinx) in the install folder, a small ggml model in the models folder, speech made with espeak-ng.</summary>
[Collection(StandInServerCollection.Name)]
public class TranscriptionJobsTests(StandInServerFixture server)
{
    /// <summary>
    /// Static, so every test in the class writes into one folder; each test uses its own file
    /// names.
    /// </summary>
    static readonly string Work = Directory.CreateTempSubdirectory("transcription_").FullName;

    /// <summary>
    /// The settings are static, so each start resets them. The 18-byte model is rewritten each
    /// time.
    /// </summary>
    static void Start(string app, string model = "ggml-tiny.bin")
    {
        AppGlobalSettings.AppDebuggingIdentity = app;
        IOC.Initialize();
        InstallFolder.LinkProgram("ffmpeg/ffmpeg.exe", "/usr/bin/ffmpeg");
        InstallFolder.LinkProgram("ffmpeg/ffprobe.exe", "/usr/bin/ffprobe");
        InstallFolder.LinkProgram("whispercpp/main.exe", Path.Combine(StandInServerFixture.RepoRoot, "stubs", "whisper.cpp", "main"));
        var models = Directory.CreateDirectory(Path.Combine(Work, "models")).FullName;
        File.WriteAllBytes(Path.Combine(models, "ggml-tiny.bin"), "lmgg-tiny-stand-in"u8.ToArray());   // ggml magic, 18 bytes
        AppGlobalSettings.LlamaModelsFolder = models;
        AppGlobalSettings.WhisperModelName = model;
        AppGlobalSettings.WhisperCppMainFolder = string.Empty;
        AppGlobalSettings.WhisperSourceLanguage = "Auto";
        AppGlobalSettings.WhisperSourceMaxLen = string.Empty;
        AppGlobalSettings.WhisperSubtitleFormat = "srt";
        AppGlobalSettings.ParallelThreadCount = 0;
    }

    static string Speak(string text, string name)
    {
        var file = Path.Combine(Work, name);
        var wav = Path.ChangeExtension(file, ".wav");
        // Exit codes are not checked here; later assertions fail if no audio was made.
        Process.Start("espeak-ng", new[] { "-v", "en-us", "-w", wav, text })!.WaitForExit();
        // For names not ending in .wav, ffmpeg converts by the target extension. -y overwrites and
        // -nostdin keeps it from reading the console.
        if (file != wav) Process.Start("ffmpeg", new[] { "-nostdin", "-loglevel", "error", "-y", "-i", wav, file })!.WaitForExit();
        return file;
    }

    /// <summary>What DictationPageViewModel's RecodingCommand does with a picked file: PlaylistItem's duration, an
    /// AudioSessionDir that cuts it, transcribes each piece and raises Arrived (the VM adds the lines through
    /// IOC.RunAtUI, which has no dispatcher here, so the test listens to Arrived itself).</summary>
    static async Task<TypedTranscript[]> DictateAsync(string file)
    {
        var item = new PlaylistItem(file);
        // A positive duration shows the file can be read before the session starts.
        Assert.True(await item.GetDurationAsync() > TimeSpan.Zero);
        var arrived = new List<TypedTranscript>();
        var done = new TaskCompletionSource();
        var session = new AudioSessionDir(null, Guid.NewGuid().ToString(), Work);
        // Arrived can be raised from several threads, so the list is locked.
        session.Arrived += (_, e) => { lock (arrived) arrived.Add(e.Value); };
        session.Start(null, null, () => done.TrySetResult(), item);
        // Capped at two minutes, so a stalled session fails instead of hanging the run.
        await done.Task.WaitAsync(TimeSpan.FromMinutes(2));
        session.Dispose();
        return arrived.ToArray();
    }

    [Fact]
    public async Task Dictation_PickedFile_StreamsTimedLinesOfTheSpokenWords()
    {
        Start("WhisperUI");
        Assert.IsType<DictationPageViewModel>(IOC.Container.GetInstance<DictationPageViewModel>());

        var transcripts = await DictateAsync(Speak("hello world", "dictation.wav"));

        // A short clip gives one piece with one segment.
        var segment = Assert.Single(Assert.Single(transcripts).Segments);
        Assert.Equal("hello world", segment.Text.Trim());
        Assert.True(segment.EndTime > segment.StartTime && segment.EndTime < TimeSpan.FromSeconds(3));
    }

    [Fact]
    public async Task Dictation_CachesEachPiecesTranscriptInTheLocalCache_AndReadsItBackNextTime()
    {
        Start("WhisperUI");
        var wav = Speak("hello world", "cached.wav");
        await DictateAsync(wav);

        // The cache file name starts with the path's stable hash plus "_", so exactly one piece is
        // expected.
        var cached = Assert.Single(Directory.GetFiles(FileSystemService.TranscriptCache, wav.GetStringStableHashCode() + "_*"));
        Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), cached);   // unpackaged: no ApplicationData
        // The second run reports the edited text, which shows the cache is read instead of
        // transcribing again.
        File.WriteAllText(cached, File.ReadAllText(cached).Replace("hello world", "cached words"));
        Assert.Equal("cached words", Assert.Single(Assert.Single(await DictateAsync(wav)).Segments).Text.Trim());
    }

    [Fact]
    public async Task Dictation_MaxLenOne_GivesOneLinePerWord_AndABrokenModelGivesNothing()
    {
        Start("WhisperUI");
        var wav = Speak("hello world", "maxlen.wav");
        // A maximum length of "1" gives one segment per word.
        AppGlobalSettings.WhisperSourceMaxLen = "1";
        var words = (await CLIToolBox.TranscribeTheFileAsync(null, wav)).FromJSONObject<TypedTranscript>()!;
        Assert.Equal(new[] { "hello", "world" }, words.Segments.Select(c => c.Text.Trim()));
        // Word segments must not overlap.
        Assert.True(words.Segments[0].EndTime <= words.Segments[1].StartTime);

        // An unloadable model makes every path give nothing: null JSON, no transcripts, and no
        // subtitle.
        File.WriteAllText(Path.Combine(AppGlobalSettings.LlamaModelsFolder, "ggml-base.bin"), "<html>not found</html>");
        AppGlobalSettings.WhisperModelName = "ggml-base.bin";     // a download that went wrong: main.exe can't load it
        Assert.Null(await CLIToolBox.TranscribeTheFileAsync(null, wav));
        Assert.Empty(await DictateAsync(wav));
        Assert.Null(await IOC.Container.GetInstance<DictationPageViewModel>().TranscriptAsync(wav));   // the page's transcription: no subtitle
    }

    [Fact]
    public async Task SubtitleGenerator_WritesNameDotFormatBesideTheInput_NothingWhenNothingWasHeard()
    {
        Start("SRTGen");
        var vm = IOC.Container.GetInstance<SubtitleGeneratorViewModel>();
        var wav = Speak("hello world", "morning.mp3");
        vm.SelectedSubtitleFormat = "vtt";
        // With no transcripts yet, no .vtt may be written.
        await vm.AddEditorCommandButtonAsync(wav);                      // nothing transcribed yet: nothing written
        Assert.False(File.Exists(Path.Combine(Work, "morning.vtt")));
        foreach (var t in await DictateAsync(wav)) vm.TypedTranscripts.Add(t);

        // the file is written before the "saved" dialog, which can't open here
        await Record.ExceptionAsync(() => vm.AddEditorCommandButtonAsync(wav));

        // The subtitle is named after the input with the chosen format's extension, in the same
        // folder.
        var vtt = File.ReadAllText(Path.Combine(Work, "morning.vtt"));
        Assert.StartsWith("WEBVTT", vtt);
        Assert.Contains("hello world", vtt);
    }

    [Fact]
    public async Task Editor_ConvertsTheTranscriptToTheChosenFormat_AndLeavesEmptyTextAlone()
    {
        Start("WhisperUI");
        var json = await CLIToolBox.TranscribeTheFileAsync(null, Speak("hello world", "editor.wav"));
        var vm = IOC.Container.GetInstance<EditorPageViewModel>();
        // The callbacks take the place of the editor's text box; conversion reads and replaces the
        // text through them.
        var text = json;
        vm.GetTextCallback = () => text;
        vm.SetTextCallback = c => text = c;
        AppGlobalSettings.WhisperSubtitleFormat = "ass";

        await vm.ConvertToSubtitleAsync();
        Assert.Contains("[Events]", text);
        Assert.Contains("hello world", text);

        // Empty text must stay empty after conversion.
        text = string.Empty;
        await vm.ConvertToSubtitleAsync();
        Assert.Equal(string.Empty, text);
    }

    /// <summary>Dictation from a microphone: the helper server (stand-in: its "microphones" are sound files) lists the
    /// devices, records the picked one in pieces that the page's watcher hands to whisper, and stops; a device that is
    /// gone when recording starts records nothing. The lines reach the page through IOC.RunAtUI (no dispatcher here),
    /// so the test listens to the session's Arrived itself.</summary>
    [Fact]
    public async Task Dictation_Microphone_RecordsInPiecesThatAreTranscribed_AndAGoneDeviceRecordsNothing()
    {
        Start("WhisperUI");
        // Reset first, so no earlier test's server answers the readiness check.
        GlobalApp.Host = ChatbotJobsTests.DeadHost;
        server.Launch("/api/whisper/version");   // the shell's start: its helper server at GlobalApp.Host
        AppGlobalSettings.UseFFmpegListDevices = true;
        AppGlobalSettings.ParallelThreadCount = 1;
        // Pieces of 2 seconds, handed to whisper one at a time.
        AppGlobalSettings.ffmpeg_segment_time = "2";
        // Each file in this folder is listed as a device whose Id is the file name without its
        // extension.
        var microphones = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "standin-microphones")).FullName;
        var sound = Path.Combine(microphones, "Desk microphone.wav");
        File.Copy(Speak("hello world", "desk.wav"), sound, true);
        var vm = IOC.Container.GetInstance<DictationPageViewModel>();
        await vm.LoadAsync();
        var microphone = Assert.Single(vm.Devices, c => c.Id == "Desk microphone");
        microphone.ClickCommand.Execute(null);

        var context = new KeepErrors();
        // Runs a command under KeepErrors, so its async void handler's continuations and
        // exceptions land there instead of ending the process.
        void Run(SimpleCommand command)
        {
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try { command.Execute(null); } finally { SynchronizationContext.SetSynchronizationContext(old); }
        }
        // The private field "audioSessionDir" is read by name, so renaming it breaks this test.
        var field = typeof(DictationPageViewModel).GetField("audioSessionDir", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!;

        Run(vm.RecodingCommand);
        // Up to 5 s for recording to begin.
        for (var i = 0; i < 100 && !vm.IsRecording; i++) await Task.Delay(50);
        var session = (AudioSessionDir)field.GetValue(vm)!;
        // Continuations run off the thread raising Arrived. Pieces with no segments are ignored.
        var heard = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        session.Arrived += (_, e) => { if (e.Value.Segments.Length > 0) heard.TrySetResult(string.Join(" ", e.Value.Segments.Select(c => c.Text.Trim()))); };
        Assert.Equal("hello world", await heard.Task.WaitAsync(TimeSpan.FromSeconds(60)));

        Run(vm.StopCommand);                                              // then the "save the recording" dialog, which can't open here
        // Up to 10 s, until the stop handler reaches its dialog and the failure is kept.
        for (var i = 0; i < 100 && context.Error == null; i++) await Task.Delay(100);
        // The saved recording must last longer than one 2-second piece.
        Assert.True(await new PlaylistItem(session.outputFile).GetDurationAsync() > TimeSpan.FromSeconds(2));

        field.SetValue(vm, null);                                         // what StopCommand does after the dialog
        File.Delete(sound);                                               // unplugged after it was listed
        Run(vm.RecodingCommand);
        // Up to 2 s for the failed start to finish.
        for (var i = 0; i < 20 && vm.IsBusy; i++) await Task.Delay(100);
        Assert.False(vm.IsRecording);
    }

    /// <summary>Runs the click handlers (async void) under a context that keeps what they throw: the WinUI dialogs
    /// they open can't be created here.</summary>
    sealed class KeepErrors : SynchronizationContext
    {
        public Exception? Error;
        /// <summary>
        /// Posted work runs on the thread pool with this context set again, so later awaits post
        /// back here. Only the last exception is kept.
        /// </summary>
        public override void Post(SendOrPostCallback d, object? state) => ThreadPool.QueueUserWorkItem(_ =>
        {
            SetSynchronizationContext(this);
            try { d(state); } catch (Exception e) { Error = e; }
        });
    }

    /// <summary>
    /// Waits a fixed 300 ms, then returns what the handler threw by then, or null.
    /// </summary>
    static async Task<Exception?> ClickAsync(WhisperModelViewModel item)
    {
        var context = new KeepErrors();
        var old = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(context);
        try { item.ClickCommand.Execute(null); } finally { SynchronizationContext.SetSynchronizationContext(old); }
        await Task.Delay(300);
        return context.Error;
    }

    [Fact]
    public async Task Models_ListedFromTheConfigHostsCatalogue_LargeOnesStayBehindTheLicence()
    {
        // The current model is base, so the test can tell whether a click changed it.
        Start("WhisperUI", model: "ggml-base.bin");
        // The large model is on disk, so it shows as available even without a licence.
        File.WriteAllBytes(Path.Combine(AppGlobalSettings.LlamaModelsFolder, "ggml-large-v3.bin"), "lmgg-large-stand-in"u8.ToArray());
        UtilityJobsTests.LoadRuntimeConfigs(server.BaseUrl);   // App's start: the catalogue and BuyProMinSizeMB from the configuration host
        AppGlobalSettings.IsLicenseActive = false;
        var vm = new ModelsPageViewModel(IOC.Container.GetInstance<INavigation>(), IOC.Container.GetInstance<ICustomEvent>());
        await vm.LoadAsync();

        Assert.Equal((11, "ggml-tiny.bin", "ggml-large-v3.bin"), (vm.Models.Count, vm.Models[0].Item.Name, vm.Models.Last().Item.Name));
        Assert.True(vm.Models[0].IsAvailable && vm.Models.Last().IsAvailable);
        Assert.NotNull(await ClickAsync(vm.Models.Last()));           // above the limit: the "upgrade to pro" dialog, nothing picked
        Assert.Equal("ggml-base.bin", AppGlobalSettings.WhisperModelName);

        Assert.Null(await ClickAsync(vm.Models[0]));
        Assert.Equal("ggml-tiny.bin", AppGlobalSettings.WhisperModelName);
        Assert.Same(vm.Models[0], vm.SelectedItem);
    }

    [Fact]
    public async Task VoiceTyping_RecordedWavIsTranscribedByTheWhisperServer_AndCorrected()
    {
        Start("AIVoiceTyping");
        AppGlobalSettings.SpeechApiHost = server.BaseUrl;
        AppGlobalSettings.VoiceTypingTextServiceHost = server.BaseUrl;
        var vm = IOC.Container.GetInstance<AIVoiceTypingPageViewModel>();
        var listen = IOC.Container.GetInstance<IListenClient>();
        Assert.True(await listen.CreateNewSession("s1"));

        // the page's record button: the recorder (NAudio's WaveInEvent, which hears STANDIN_MICROPHONE_WAV here) records
        // until stopped and hands on its wav, which TranscribeAudioFileAsync sends (it shows the text through IOC.RunAtUI)
        Environment.SetEnvironmentVariable("STANDIN_MICROPHONE_WAV", Speak("hello world", "typing.wav"));
        var recorder = IOC.Container.GetInstance<IRecordClient>();
        var recorded = new TaskCompletionSource<string>();
        await recorder.StartRecordingAsync(c => recorded.TrySetResult(c), CancellationToken.None);
        // Records about 2.5 s before stopping.
        await Task.Delay(2500);
        await recorder.StopRecordingAsync();
        var wav = await recorded.Task.WaitAsync(TimeSpan.FromSeconds(10));
        var text = await listen.TranscribeAsync(wav, CancellationToken.None);
        Assert.Equal("hello world", text.Trim());
        Assert.False(File.Exists(wav));                                   // the recording is dropped once sent

        // A private method, called by name through reflection.
        var correct = typeof(AIVoiceTypingPageViewModel).GetMethod("CorrectTextAsync", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!;
        var corrected = await (Task<string>)correct.Invoke(vm, new object[] { "hello   world" })!;
        Assert.Equal("Hello world.", corrected);
        Assert.Equal("   ", await (Task<string>)correct.Invoke(vm, new object[] { "   " })!);   // nothing to correct: not sent
    }

    [Fact]
    public async Task SubtitleTranslator_TranslatesEachLineOfTheSrt_AndWritesTheTranslatedSubtitle()
    {
        Start("SubtitleTranslator");
        ChatJobsTests.UseLlamaServer(server, AppGlobalSettings.LlamaModelsFolder);   // the stand-in answers with what it was asked
        AppGlobalSettings.TranslatorSourceLanguage = "English";
        AppGlobalSettings.TranslatorTargetLanguage = "French";
        AppGlobalSettings.TranslatorTargetLanguageOverride = string.Empty;
        AppGlobalSettings.TranslatorKeepOriginalText = false;
        AppGlobalSettings.TranslatorTranslateStartTime = "soon";          // not a time: no line is skipped
        var srt = Path.Combine(Work, "movie.srt");
        File.WriteAllText(srt, "1\n00:00:01,000 --> 00:00:02,500\nGood morning\n\n2\n00:00:03,000 --> 00:00:04,000\n<i>See you</i>\n");
        var vm = IOC.Container.GetInstance<TranslatePageViewModel>();
        // Returns no XamlRoot, so no dialog gets a root.
        vm.GetXamlRootCallback = () => null;                              // the page hands on its XamlRoot

        // what TryAddStorageItem does with the dropped file (a StorageFile can't be made here)
        using (var stream = File.OpenRead(srt))
        {
            // Each item keeps the start and the end (start + duration) as TimeSpan strings, with
            // the cue's lines joined.
            vm.Items = new(SubtitleService.TryParseDetectSubtitle(stream, null).SubtitleItems.Select(c => JObject.FromObject(new
            {
                StartTime = c.StartTimeTimeSpan.ToString(), EndTime = (c.StartTimeTimeSpan + c.Duration).ToString(), Text = string.Join(Environment.NewLine, c.Lines)
            })));
        }
        vm.TranslateCommand.Execute(null);
        // Up to 30 s for translation to finish.
        for (var i = 0; i < 300 && vm.IsBusy; i++) await Task.Delay(100);

        // what ConvertCommand writes before its save picker (which can't open here) copies it
        var json = (string)typeof(TranslatePageViewModel).GetMethod("CreateSubtitleAIFormat", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.Invoke(vm, null)!;
        var written = File.ReadAllText((await CLIToolBox.ConvertToSubtitleAsync(json))!);
        var cues = written.ReplaceLineEndings("\n").Split("\n\n", StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(2, cues.Length);
        Assert.StartsWith("1\n00:00:01,000 --> 00:00:02,500\nAnswer to: Translate the following text from English to French.", cues[0]);
        Assert.EndsWith("\nGood morning (1 message, model: tiny-chat.gguf)", cues[0]);
        Assert.StartsWith("2\n00:00:03,000 --> 00:00:04,000\nAnswer to: Translate", cues[1]);
        Assert.EndsWith("\nSee you (2 messages, model: tiny-chat.gguf)", cues[1].TrimEnd());
    }

    [Fact]
    public async Task FasterWhisper_WritesAnSrtBesideEachFile_AndSkipsOneItCantRead()
    {
        Start("FasterWhisper");
        InstallFolder.LinkProgram("fasterwhisper/faster-whisper-xxl.exe", Path.Combine(StandInServerFixture.RepoRoot, "stubs", "faster-whisper", "faster-whisper-xxl"));
        var vm = IOC.Container.GetInstance<FasterWhisperPageViewModel>();
        // The unreadable file is listed first. It must not stop the next file from being
        // transcribed.
        var broken = Path.Combine(Work, "notes.mp3");
        File.WriteAllText(broken, "not audio");
        vm.InputFiles.Add(broken);
        vm.InputFiles.Add(Speak("hello world", "fw hello.ogg"));

        vm.GenerateNowCommand.Execute(null);
        var srt = Path.Combine(Work, "fw hello.srt");
        // Waits up to 30 s, until the job is idle and the .srt exists.
        for (var i = 0; i < 300 && (vm.IsBusy || !File.Exists(srt)); i++) await Task.Delay(100);

        Assert.Contains("hello world", File.ReadAllText(srt));
        // Cues are numbered from 1, and times fall under 10 s.
        Assert.Matches(@"^1\r?\n00:00:0\d,\d{3} --> 00:00:0\d,\d{3}", File.ReadAllText(srt));
        Assert.False(File.Exists(Path.Combine(Work, "notes.srt")));
    }

    /// <summary>What LiveHomePageViewModel's RecodingCommand starts (its floating window can't open here):
    /// whisper.cpp's stream with the model from the install folder, "hearing" a wav file as its microphone; the
    /// lines that LiveDictationPageViewModel shows come as LinesReceived and go to a file in the picked output folder.</summary>
    [Fact]
    public async Task Live_StreamHearsTheMicrophone_FinishedLinesArriveAndAreWritten_AndABrokenModelStopsIt()
    {
        Start("InstantMicToText");
        InstallFolder.LinkProgram("whispercpp/stream.exe", Path.Combine(StandInServerFixture.RepoRoot, "stubs", "whisper.cpp", "stream"));
        // stream uses the model from the install folder's whisper_models, not the models folder.
        var bundled = Path.Combine(Directory.CreateDirectory(Path.Combine(InstallFolder.Path, "whisper_models")).FullName, "ggml-tiny.bin");
        File.Copy(Path.Combine(AppGlobalSettings.LlamaModelsFolder, "ggml-tiny.bin"), bundled, true);
        Environment.SetEnvironmentVariable("STANDIN_MICROPHONE_WAV", Speak("hello world", "microphone.wav"));
        var folder = Directory.CreateTempSubdirectory("live_").FullName;   // the folder the live page's Open picks
        using var mini = new HttpStartServers.StreamWhisperHttpStartServerMini { GetOutputFile = () => folder };
        var lines = new List<string>();
        var live = new List<string>();
        // The events come from a reader thread, so both lists are locked.
        mini.LinesReceived += (_, b) => { lock (lines) lines.AddRange(b); };
        mini.LiveLineReceived += (_, b) => { lock (live) live.Add(b); };

        await mini.StartServerAsync();
        // Up to 20 s for the first finished line.
        for (var i = 0; i < 200 && lines.Count == 0; i++) await Task.Delay(100);
        Assert.True(mini.IsRunning());
        Assert.Equal("hello world", Assert.Single(lines));
        // A partial line ("hello") arrives before the finished one.
        Assert.Contains("hello", live);
        Assert.Equal("hello world", File.ReadAllText(Assert.Single(Directory.GetFiles(folder))).Trim());
        await mini.CancelAsync();
        Assert.False(mini.IsRunning());

        // Overwriting the model breaks it; the stream must then stop within 5 s.
        File.WriteAllText(bundled, "<html>");
        await mini.StartServerAsync();
        for (var i = 0; i < 50 && mini.IsRunning(); i++) await Task.Delay(100);
        Assert.False(mini.IsRunning());
    }

    /// <summary>The shells' menus (ShellPageViewModel.LoadAsync builds them before it makes a WinUI Frame per item,
    /// which can't be made here): ShellPSPage of TranscribePro picks PickFile, Dictation, Editor, Models by position.</summary>
    [Theory]
    [InlineData("WhisperUI", new[] { typeof(TranscribePage), typeof(DictationPage), typeof(LiveHomePage), typeof(EditorPage), typeof(ModelsPage), typeof(SettingsPage) })]
    [InlineData("TranscribePro", new[] { typeof(DictationPage), typeof(LiveHomePage), typeof(EditorPage), typeof(ModelsPage) })]
    public async Task Shell_MenuOpensTheTranscriptionPagesInOrder(string app, Type[] pages)
    {
        Start(app);
        var vm = IOC.Container.GetInstance<ShellPageViewModel>();
        // Cleared, so the assertion sees only what LoadAsync adds.
        vm.MenuItems.Clear();
        // LoadAsync throws when it makes the Frames, after the menu is built; the exception is
        // discarded.
        await Record.ExceptionAsync(vm.LoadAsync);
        Assert.Equal(pages, vm.MenuItems.Select(c => c.PageType));
    }
}
