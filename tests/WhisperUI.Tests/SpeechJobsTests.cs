using System.Diagnostics;
using dalnefen.Toolkit14;
using WhisperUI.Apps.ChatGPT;
using Xunit;

namespace WhisperUI.Tests;

/// <summary>Speech synthesis apps: TTS / Faster Speech Studio (TTSShellPage), Faster TTS, Voice Maker and AI Voice Clone,
/// against the stand-ins stubs/TTSCli/ttscli, stubs/Piper/piper and stubs/VoiceMaker/main.py (espeak-ng, sox, ffmpeg).</summary>
public class SpeechJobsTests
{
    /// <summary>
    /// Every member does nothing, so the view models can start, stop and cancel progress with no
    /// window to draw on.
    /// </summary>
    sealed class Bar : IRelativeProgressBar
    {
        public TimeSpan MinDuration { get; set; }
        public void Start() { }
        public void Stop() { }
        public void Cancel() { }
    }

    /// <summary>
    /// Resolves a path under the repository's stubs folder; RepoRoot throws if no WhisperUI.csproj
    /// is found above the test binaries.
    /// </summary>
    static string Stub(string relativePath) => Path.Combine(StandInServerFixture.RepoRoot, "stubs", relativePath);

    /// <summary>
    /// Each call makes a new folder named with a GUID in "N" format (32 hex digits, no dashes), so
    /// no two tests or calls share output files. The folders are not deleted afterwards.
    /// </summary>
    static string Temp()
    {
        var dir = Path.Combine(Path.GetTempPath(), "speechjobs_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Starts the app as App does and puts the programs its install folder holds in place.</summary>
    static void StartApp(string app)
    {
        // The identity must be set before IOC.Initialize, because the registrations depend on the
        // chosen app (see StartTests).
        AppGlobalSettings.AppDebuggingIdentity = app;
        IOC.Initialize();
        // These settings are static and shared by every test, so each test resets them here rather
        // than inheriting an earlier test's values. The GPU-flag test sets FeatureFlags after this
        // call for that reason. Parallelization is off for the assembly, so tests never race on
        // these settings.
        ConstantValues.FeatureFlags = null;
        AppGlobalSettings.LastUseTTSPythonPort = string.Empty;
        AppGlobalSettings.UseSaveLocation = true;
        // A new save folder per start keeps one test's saved audio out of the next test's folders.
        AppGlobalSettings.SaveLocationPath = Temp();
        InstallFolder.LinkProgram("ffmpeg/ffmpeg.exe", "/usr/bin/ffmpeg");
        InstallFolder.LinkProgram("ffmpeg/ffprobe.exe", "/usr/bin/ffprobe");
        InstallFolder.LinkProgram("pythonapp/ttscli.exe", Stub("TTSCli/ttscli"));
        InstallFolder.LinkProgram("piper/piper.exe", Stub("Piper/piper"));
        // CreateDirectory does nothing if the folder exists, so repeated starts in one run are
        // fine.
        Directory.CreateDirectory(Path.Combine(InstallFolder.Path, "tts_models"));
    }

    /// <summary>
    /// Returns the program's trimmed standard output.
    /// </summary>
    static string Run(string file, params string[] args)
    {
        var psi = new ProcessStartInfo(file) { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in args) psi.ArgumentList.Add(a);
        using var p = Process.Start(psi);
        // Standard output is read to the end before waiting. Waiting first could block forever
        // once the child fills the redirected pipe.
        var output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output.Trim();
    }

    /// <summary>
    /// "csv=p=0" prints only the value, with no section name. For example, "format=duration" gives
    /// "2.345000".
    /// </summary>
    static string Probe(string file, string entry) => Run("ffprobe", "-v", "error", "-show_entries", entry, "-of", "csv=p=0", file);

    /// <summary>
    /// ffprobe always writes a dot as the decimal mark. Parsing with the invariant culture keeps
    /// "2.5" from misreading under a comma-decimal culture.
    /// </summary>
    static double Seconds(string file) => double.Parse(Probe(file, "format=duration"), System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Returned as text, such as "22050", and compared to strings.
    /// </summary>
    static string SampleRate(string file) => Probe(file, "stream=sample_rate");

    static string Espeak(string voice, string text)
    {
        // Every call writes into its own new folder, so the fixed name "speech.wav" never
        // collides.
        var path = Path.Combine(Temp(), "speech.wav");
        Run("espeak-ng", "-v", voice, "-w", path, text);
        return path;
    }

    /// <summary>
    /// Polls every 100 ms, at most seconds × 10 times. For example, seconds = 20 gives up to 200
    /// polls, about 20 s. On timeout it returns the last value, which can still be null, so callers
    /// assert on it.
    /// </summary>
    static async Task<T> WaitFor<T>(Func<T> value, int seconds = 60) where T : class
    {
        for (var i = 0; i < seconds * 10 && value() == null; i++) await Task.Delay(100);
        return value();
    }

    [Fact]
    public async Task TTS_ShellStartsTheTtscliServer_BlocksAreSpokenAndTheTimelineIsMixed()
    {
        StartApp("TTS");
        var server = IOC.Container.GetInstance<IHttpStartServer>();
        Assert.IsType<TTSPythonHttpStartServer>(server);
        try
        {
            // TTSShellPageViewModel.LoadAsync
            await ShellPageViewModel.StartHttpServerAsync(server, null);
            // The server answers /ping only once it is up.
            Assert.NotNull(await WaitFor(() => (GlobalApp.Host + "/ping").GetUrlStringAsync().Result, 20));
            InstallFolder.LinkProgram("pythonapp/ttscli.exe", "/bin/false");  // from here on only the running server can speak

            // TTSHomePage: new project, opened on ChatTTSPage (its navigation parameter)
            var folder = Temp();
            // CreateProjectAsync writes Demo.json into the folder; it is read back the way the
            // page receives it.
            await IOC.Container.GetInstance<TTSHomePageViewModel>().CreateProjectAsync(folder, "Demo");
            var projectFile = Path.Combine(folder, "Demo.json");
            var chat = IOC.Container.GetInstance<ChatTTSPageViewModel>();
            chat.SelectedItem = new TTSProjectViewModel { Path = projectFile, Project = File.ReadAllText(projectFile).FromJSONObject<TTSProject>() };
            await chat.LoadAsync();

            // Breakdown's output: one block a sentence, each at its start time
            chat.InputMessage = new WhisperTimedJSON
            {
                Segments =
                [
                    new() { Text = "Good morning.", StartTime = TimeSpan.Zero, EndTime = TimeSpan.FromSeconds(1) },
                    new() { Text = "This second sentence is a good deal longer than the first one was.", StartTime = TimeSpan.FromSeconds(2), EndTime = TimeSpan.FromSeconds(6) },
                ],
            }.ToJSONString(true, true);
            // The JSON input is split into one block per segment, so two segments give two blocks.
            chat.SendCommand.Execute(null);
            Assert.Equal(2, chat.Messages.Count);

            // each TTSBlockControl loads its view model; GenerateAllCommand runs every block's generation
            foreach (var block in chat.Messages)
            {
                // Like the page, each block gets its own control view model, and that view model
                // needs a progress bar before LoadAsync.
                var control = IOC.Container.GetInstance<TTSBlockControlViewModel>();
                control.RelativeProgress = new Bar();
                control.SelectedItem = block;
                await control.LoadAsync();
            }
            // Blocks are generated one after another, as GenerateAllCommand does.
            foreach (var block in chat.Messages) await block.RequestGenerateAsync();

            var (first, second) = (chat.Messages[0], chat.Messages[1]);
            // With a project open, audio goes to the "segments" folder beside the project file.
            Assert.All(chat.Messages, b => Assert.Equal(Path.Combine(folder, "segments"), Path.GetDirectoryName(b.ActiveFileName)));
            // More than 0.3 s shows real speech was made. The second sentence is much longer, so
            // its audio must exceed twice the first's.
            Assert.True(first.Duration > TimeSpan.FromSeconds(0.3) && second.Duration > first.Duration * 2);

            // the timeline export (TimelineBlocksControlViewModel.ExportCommand with distinct start times)
            var mixed = await CLIToolBox.ConvertToMergeAudioAsync(new MergeAudio
            {
                Ffmpeg = NativeResource.FFmpegExecutable,
                Output = Directory.CreateDirectory(Path.Combine(folder, "outputs")).FullName,
                Items = chat.Messages.Select(c => new MergeAudioItem { Path = c.ActiveFileName, Text = c.Message, StartTime = c.StartTime, EndTime = c.StartTime + c.Duration }).ToArray(),
                Delay = TimeSpan.Zero,
            });
            // The second block starts at 2 s and is more than twice as long as the first, so it
            // ends last. The mix therefore lasts about 2 s plus its duration. For example, a 3.1 s
            // block gives 4.9–5.6 s.
            Assert.InRange(Seconds(mixed), 2 + second.Duration.TotalSeconds - 0.2, 2 + second.Duration.TotalSeconds + 0.5);

            // Execute can return before the file is rewritten. The file is therefore polled for up
            // to 10 s until it reads back with both blocks.
            chat.SaveProjectCommand.Execute(null);
            var saved = await WaitFor(() => File.ReadAllText(projectFile).TryFromJSONObject<TTSProject>() is { Blocks.Length: 2 } p ? p : null, 10);
            Assert.Equal([first.ActiveFileName, second.ActiveFileName], saved.Blocks.Select(b => b.FileName));
        }
        finally
        {
            // Stopped in finally, so a failed assertion doesn't leave the server running for the
            // next test.
            await server.CancelAsync();
        }
    }

    [Fact]
    public async Task TTS_WithTheTTSEnableGPUFlag_TheServerStarts()
    {
        StartApp("TTS");
        // Set after StartApp, which resets FeatureFlags to null.
        ConstantValues.FeatureFlags = [new IdValue { Id = "TTSEnableGPU", Value = "true" }];
        var server = IOC.Container.GetInstance<IHttpStartServer>();
        try
        {
            await ShellPageViewModel.StartHttpServerAsync(server, null);   // the GPU question can't open here: the CPU
            Assert.NotNull(await WaitFor(() => (GlobalApp.Host + "/ping").GetUrlStringAsync().Result, 20));
        }
        finally
        {
            // Reset even on failure, so later tests start without the flag.
            ConstantValues.FeatureFlags = null;
            await server.CancelAsync();
        }
    }

    [Fact]
    public async Task TTSVoicePage_TrimsASampleIntoANamedVoice_WhichBecomesTheCloneFile()
    {
        StartApp("TTS");
        var sample = Espeak("en+f3", "This recorded sample of a voice lasts a few seconds, long enough to be trimmed.");
        var create = IOC.Container.GetInstance<TTSCreateVoiceControlViewModel>();
        create.SelectedItem = sample;
        // With EndTime at 1.5 s, the saved voice is expected to last 1.4–1.6 s.
        create.EndTime = "00:00:01.5";
        await create.TryCreateVoiceAsync();  // no name: nothing is made
        Assert.Empty(Directory.GetFiles(FileSystemService.TTSProjectsFolderVoiceClone));

        // The slash is not kept in the file name: the voice is saved as "Narrator_Anna.wav", not
        // in a subfolder.
        create.VoiceName = "Narrator/Anna";
        await create.TryCreateVoiceAsync();
        var voice = Path.Combine(FileSystemService.TTSProjectsFolderVoiceClone, "Narrator_Anna.wav");
        Assert.InRange(Seconds(voice), 1.4, 1.6);

        var page = IOC.Container.GetInstance<TTSVoicePageViewModel>();
        await page.LoadAsync();
        // Selecting the voice makes it the cloning file.
        page.SelectedItem = Assert.Single(page.Messages);
        Assert.Equal(voice, AppGlobalSettings.TTSVoiceCloningFilePath);
    }

    [Fact]
    public async Task TTSSpeakerPage_ListsOnlyTheVoicesThatHaveASample()
    {
        StartApp("TTS");
        // The speakers folder is inside the shared install folder, so it is removed in finally.
        var speakers = Path.Combine(InstallFolder.Path, "speakers");
        Directory.CreateDirectory(speakers);
        try
        {
            File.WriteAllText(Path.Combine(speakers, "voices.json"), new[]
            {
                new SpeakerWAV { Name = "en-US-Ava", DisplayName = "Ava", ShortName = "en-US-Ava", Locale = "en-US", LocaleName = "English (United States)" },
                new SpeakerWAV { Name = "ja-JP-Nanami", DisplayName = "Nanami", ShortName = "ja-JP-Nanami", Locale = "ja-JP", LocaleName = "Japanese (Japan)" },
            }.ToJSONString(true, true));
            // Only Ava gets a sample. Nanami is listed in voices.json but must not appear, or
            // Assert.Single fails.
            File.Copy(Espeak("en+f2", "Hello, I am Ava."), Path.Combine(speakers, "en-US-Ava.wav"), true);

            var page = IOC.Container.GetInstance<TTSSpeakerPageViewModel>();
            await page.LoadAsync();
            page.SelectedItem = Assert.Single(page.Messages);
            Assert.Equal(Path.Combine(speakers, "en-US-Ava.wav"), AppGlobalSettings.TTSVoiceCloningFilePath);
        }
        finally
        {
            Directory.Delete(speakers, true);
        }
    }

    [Fact]
    public async Task FasterSpeechStudio_BlockIsSpokenByPiperInTheVoicePickedOnFasterSpeakerPage()
    {
        StartApp("FasterSpeechStudio");
        var models = NativeResource.modelsPath;
        // The path follows the family/region/name/quality layout named in the "files" keys of
        // voices.json below.
        var model = Path.Combine(models, "en", "en_GB", "alan", "medium", "en_GB-alan-medium.onnx");
        Directory.CreateDirectory(Path.GetDirectoryName(model));
        try
        {
            // The model file is empty; the output is checked against the sample_rate in its .json,
            // 22050.
            File.WriteAllText(model, "");
            File.WriteAllText(model + ".json", """{"espeak": {"voice": "en-gb"}, "audio": {"sample_rate": 22050}}""");
            File.WriteAllText(Path.Combine(models, "voices.json"), """
                {"en_GB-alan-medium": {"key": "en_GB-alan-medium", "name": "alan", "quality": "medium", "num_speakers": 1,
                  "language": {"code": "en_GB", "family": "en", "region": "GB", "name_native": "English", "name_english": "English", "country_english": "Great Britain"},
                  "files": {"en/en_GB/alan/medium/en_GB-alan-medium.onnx": {}, "en/en_GB/alan/medium/en_GB-alan-medium.onnx.json": {}}}}
                """);
            var speakers = IOC.Container.GetInstance<FasterSpeakerPageViewModel>();
            await speakers.LoadAsync();
            speakers.SelectedItem = Assert.Single(speakers.Messages);
            Assert.Equal("en_GB-alan-medium", AppGlobalSettings.TTSFastTTSItem);

            IOC.Container.GetInstance<ChatTTSPageViewModel>();  // the page without a project: blocks are spoken into the temp folder
            var control = IOC.Container.GetInstance<TTSBlockControlViewModel>();
            control.RelativeProgress = new Bar();
            control.SelectedItem = new TTSMessageBlock { Message = "Piper reads this block aloud." };
            await control.LoadAsync();
            await control.SelectedItem.RequestGenerateAsync();

            Assert.Equal("22050", SampleRate(control.SelectedItem.ActiveFileName));
            Assert.True(control.SelectedItem.Duration > TimeSpan.FromSeconds(1));
        }
        finally
        {
            // The models folder is shared, so both the voice folder and voices.json are removed
            // even on failure.
            Directory.Delete(Path.Combine(models, "en"), true);
            File.Delete(Path.Combine(models, "voices.json"));
        }
    }

    [Fact]
    public async Task FasterSpeechStudio_TheSameTextInAnotherVoiceOrASecondProject_GetsItsOwnAudio()
    {
        StartApp("FasterSpeechStudio");
        var models = NativeResource.modelsPath;
        try
        {
            // The two voices differ in sample rate, so the output's rate shows which voice spoke.
            // key[..5] is the "en_GB" or "en_US" folder name.
            var voices = new[] { ("en_GB-alan-medium", "en-gb", 22050), ("en_US-amy-low", "en-us", 16000) };
            foreach (var (key, espeak, rate) in voices)
            {
                var model = Path.Combine(models, "en", key[..5], key + ".onnx");
                Directory.CreateDirectory(Path.GetDirectoryName(model));
                File.WriteAllText(model, "");
                // In a $$ raw string, {{...}} interpolates and single braces stay literal JSON.
                File.WriteAllText(model + ".json", $$"""{"espeak": {"voice": "{{espeak}}"}, "audio": {"sample_rate": {{rate}} } }""");
            }
            // The entries are joined into one JSON object keyed by voice.
            File.WriteAllText(Path.Combine(models, "voices.json"), "{" + string.Join(",", voices.Select(v => $$"""
                "{{v.Item1}}": {"key": "{{v.Item1}}", "name": "{{v.Item1}}", "num_speakers": 1, "language": {"family": "en", "region": "GB"},
                  "files": {"en/{{v.Item1[..5]}}/{{v.Item1}}.onnx": { } } }
                """)) + "}");
            var speakers = IOC.Container.GetInstance<FasterSpeakerPageViewModel>();
            await speakers.LoadAsync();
            var chat = IOC.Container.GetInstance<ChatTTSPageViewModel>();

            async Task<string> Speak(string voice, string project)
            {
                // Picking on the speaker page sets the voice the next block is spoken in.
                speakers.SelectedItem = speakers.Messages.Single(m => m.Folder == voice);
                chat.SelectedItem = new TTSProjectViewModel { Path = Path.Combine(project, "Demo.json") };
                var control = IOC.Container.GetInstance<TTSBlockControlViewModel>();
                control.RelativeProgress = new Bar();
                control.SelectedItem = new TTSMessageBlock { Message = "The same words, spoken again." };
                await control.LoadAsync();
                await control.SelectedItem.RequestGenerateAsync();
                return control.SelectedItem.ActiveFileName;
            }
            var (first, second) = (Temp(), Temp());
            // The same text is spoken three times. Each call must produce audio at the picked
            // voice's rate, so audio made for one voice or project is not handed out for another.
            Assert.Equal("22050", SampleRate(await Speak("en_GB-alan-medium", first)));
            Assert.Equal("16000", SampleRate(await Speak("en_US-amy-low", first)));
            Assert.Equal("22050", SampleRate(await Speak("en_GB-alan-medium", second)));
        }
        finally
        {
            Directory.Delete(Path.Combine(models, "en"), true);
            File.Delete(Path.Combine(models, "voices.json"));
        }
    }

    [Fact]
    public void ChatTTS_BlocksMadeByDuplicateAndAddHaveWorkingButtons()
    {
        StartApp("TTS");
        var chat = IOC.Container.GetInstance<ChatTTSPageViewModel>();
        chat.InputMessage = "Hello there.";
        chat.SendCommand.Execute(null);

        // A fresh control per press, as each block has its own; the button is passed as the
        // command parameter.
        void Press(int block, string button)
        {
            var control = IOC.Container.GetInstance<TTSBlockControlViewModel>();
            control.SelectedItem = chat.Messages[block];
            control.SendCommand.Execute(button);
        }
        // Duplicate inserts a copy after block 0. Add then appends an empty block after block 1.
        Press(0, "DuplicateCommand");
        Press(1, "AddCommand");
        Assert.Equal(["Hello there.", "Hello there.", ""], chat.Messages.Select(m => m.Message));
        // Deleting the added block leaves the original and its copy.
        Press(2, "DeleteCommand");
        Assert.Equal(2, chat.Messages.Count);
    }

    /// <summary>
    /// StartApp runs on each call. An empty model file named after the page's starting voice is
    /// written so that voice exists in the piper folder.
    /// </summary>
    static FasterTTSPageViewModel FasterTTSPage()
    {
        StartApp("FasterTTS");
        var piper = Path.Combine(InstallFolder.Path, "piper", "en_GB-alan-medium.onnx");  // the voice the page starts with
        File.WriteAllText(piper, "");
        var vm = IOC.Container.GetInstance<FasterTTSPageViewModel>();
        vm.RelativeProgress = new Bar();
        return vm;
    }

    [Fact]
    public async Task FasterTTS_SpeaksTwoTextsThroughPiper()
    {
        var vm = FasterTTSPage();
        vm.PromptText = "Short text.";
        var first = await vm.TryCreateVoiceAsync(false);
        vm.PromptText = "A second text, which takes quite a bit longer to read out loud than the first.";
        var second = await vm.TryCreateVoiceAsync(false);

        // The longer text must give more than twice the audio of the short one.
        Assert.True(Seconds(first) > 0.5 && Seconds(second) > 2 * Seconds(first));
    }

    [Fact]
    public async Task FasterTTS_EmptyTextIsRefused()
    {
        var vm = FasterTTSPage();
        vm.PromptText = "";
        // Empty text gives no file and returns null.
        Assert.Null(await vm.TryCreateVoiceAsync(false));
    }

    [Fact]
    public async Task VoiceMaker_SpeaksTwoPromptsInTheDescribedVoice()
    {
        StartApp("VoiceMaker");
        // Both the interpreter and the script the page runs are placed in the install folder.
        InstallFolder.LinkProgram("pythonapp/python.exe", "/usr/bin/python3");
        InstallFolder.LinkProgram("pythonapp/main.py", Stub("VoiceMaker/main.py"));
        var vm = IOC.Container.GetInstance<VoiceMakerPageViewModel>();
        vm.RelativeProgress = new Bar();

        vm.PromptText = "The weather is lovely today.";
        vm.Description = "A female speaker with a high-pitched voice speaks fast.";
        var fast = await vm.TryCreateVoiceAsync();
        vm.PromptText = "The weather is lovely today, so we walk to the river.";
        vm.Description = "A male speaker with a low-pitched voice speaks slowly.";
        var slow = await vm.TryCreateVoiceAsync();

        // Speaking rate and prompt length both favour the second clip, which must be over 1.5
        // times as long.
        Assert.Equal("44100", SampleRate(fast));
        Assert.True(Seconds(slow) > Seconds(fast) * 1.5);
    }

    [Fact]
    public async Task VoiceClone_TurnsTheSourceIntoTheReferenceVoiceThroughTtscliCli()
    {
        StartApp("AIVoiceClone");
        var vm = IOC.Container.GetInstance<VoiceClonePageViewModel>();
        vm.RelativeProgress = new Bar();
        vm.ReferenceAudioPath = Espeak("en+f4", "This is the voice to copy, a high female voice.");
        foreach (var text in new[] { "First line to clone.", "The second line to clone is a longer one than the first." })
        {
            // ffmpeg picks MP3 from the output extension.
            var source = Path.Combine(Temp(), "source.mp3");
            Run("ffmpeg", "-i", Espeak("en+m1", text), source);
            vm.OriginalAudioPath = source;
            // Cleared before each run; otherwise WaitFor would return the previous run's path at
            // once.
            vm.OutputReferenceAudioPath = null;
            vm.GenerateNowCommand.Execute(null);

            var output = await WaitFor(() => vm.OutputReferenceAudioPath);
            Assert.Equal("24000", SampleRate(output));
            // The converted audio should track the source's length within −0.5 to +0.8 s.
            Assert.InRange(Seconds(output), Seconds(source) - 0.5, Seconds(source) + 0.8);
        }
    }

    [Fact]
    public async Task VoiceClone_ClonesFromTheReferenceTrimmedToStartAndEnd()
    {
        StartApp("AIVoiceClone");
        var vm = IOC.Container.GetInstance<VoiceClonePageViewModel>();
        vm.RelativeProgress = new Bar();
        vm.ReferenceAudioPath = Path.Combine(Temp(), "reference.wav");  // a low voice, then a long whisper to cut away
        // sox joins the two inputs in order into the reference file: the low voice first, then the
        // whisper.
        Run("sox", Espeak("en+m7", "This low voice is the one to copy."), Espeak("en+whisper", "And this long whisper after it is not part of the voice at all."), vm.ReferenceAudioPath);
        // Only the first 1.5 s of the reference, the low voice, should be used.
        vm.EndTime = "00:00:01.5";
        vm.OriginalAudioPath = Espeak("en+m1", "The line to clone.");
        vm.GenerateNowCommand.Execute(null);

        var output = await WaitFor(() => vm.OutputReferenceAudioPath);
        // sox stat writes to standard error, so sh redirects it into the output Run reads. The
        // file name is quoted for the shell.
        static double Pitch(string file) => double.Parse(System.Text.RegularExpressions.Regex.Match(Run("sh", "-c", $"sox '{file}' -n stat 2>&1"), @"Rough\s+frequency:\s+(\d+)").Groups[1].Value);
        // A pitch below the source speaker's shows the low reference voice was applied.
        Assert.True(Pitch(output) < Pitch(vm.OriginalAudioPath));
    }
}
