using System.Diagnostics;
using WhisperUI.Apps.WhisperUI;
using WhisperUI.HttpStartServers;
using WhisperUI.Services;
using Xunit;

namespace WhisperUI.Tests;

/// <summary>The media and image apps: their view models and services driving ffmpeg/ffprobe, libheif and ImageMagick
/// (Debian's) and the stand-ins in stubs/ for the programs and servers that can't be had here.</summary>
[Collection(StandInServerCollection.Name)]
public class MediaJobsTests
{
    readonly StandInServerFixture server;
    public MediaJobsTests(StandInServerFixture server)
    {
        this.server = server;
        // Start from the defaults: other apps' tests leave their folders and options in the in-process settings.
        ((System.Collections.IDictionary)typeof(SettingService).GetField("fallback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
    }

    static string Stub(string relative) => Path.Combine(StandInServerFixture.RepoRoot, "stubs", relative);

    static string NewFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "mediajobs", Guid.NewGuid().ToString("N")[..8]);
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Starts the app as App does: the identity picks the app, IOC registers its classes; ffmpeg/ffprobe in the install folder.</summary>
    static void Start(string app)
    {
        AppGlobalSettings.AppDebuggingIdentity = app;
        IOC.Initialize();
        InstallFolder.LinkProgram("ffmpeg/ffmpeg.exe", "/usr/bin/ffmpeg");
        InstallFolder.LinkProgram("ffprobe/ffprobe.exe", "/usr/bin/ffprobe");
    }

    /// <summary>Makes a test input with a program of this machine (ffmpeg's lavfi sources, ImageMagick, heif-enc).</summary>
    static string Make(string path, string program, string args)
    {
        using var p = Process.Start(new ProcessStartInfo(program, args) { RedirectStandardError = true, RedirectStandardOutput = true })!;
        p.StandardError.ReadToEnd();
        p.WaitForExit();
        Assert.True(File.Exists(path), $"{program} {args}");
        return path;
    }

    static string Video(string dir, string name = "clip.mp4", int seconds = 2) => Make(Path.Combine(dir, name), "/usr/bin/ffmpeg",
        $"-v quiet -f lavfi -i testsrc=size=160x120:rate=10:duration={seconds} -f lavfi -i sine=frequency=440:duration={seconds} -c:v libx264 -pix_fmt yuv420p -c:a aac -shortest \"{Path.Combine(dir, name)}\"");

    static string Image(string dir, string name, string spec = "gradient:red-blue", string size = "64x48") =>
        Make(Path.Combine(dir, name), "/usr/bin/convert", $"-size {size} {spec} \"{Path.Combine(dir, name)}\"");

    static async Task<bool> Until(Func<bool> done, int seconds = 60)
    {
        for (var i = 0; i < seconds * 10 && !done(); i++) await Task.Delay(100);
        return done();
    }

    static async Task<string> Probe(string file, string entries, string streams = "0") =>
        (await CLIToolBox.ExecuteCLIAsync(new[] { "-v", "error", "-select_streams", streams, "-show_entries", entries, "-of", "csv=p=0", file }, "/usr/bin/ffprobe")).Item1.Trim();

    // ---- 4. media info probe: the VM's playback/open command shows ffprobe's JSON of the file
    [Fact]
    public async Task MediaInfoProbe_OpensAFileWithFfprobe_AndRefusesNonMedia()
    {
        Start("MediaInfoProbe");
        var dir = NewFolder();
        var vm = IOC.Container.GetInstance<MediaInfoPageViewModel>();

        vm.ReferenceAudioPath = Video(dir);
        vm.PlaybackCommand.Execute(null);
        Assert.True(await Until(() => vm.SelectedItem?.Info != null));
        var json = vm.SelectedItem.Info.ToJSONString(true, true);
        Assert.Contains("\"codec_name\": \"h264\"", json);
        Assert.Contains("\"codec_name\": \"aac\"", json);
        Assert.Equal(2, vm.SelectedItem.Info["streams"].Count());

        var wav = Make(Path.Combine(dir, "tone.wav"), "/usr/bin/ffmpeg", $"-v quiet -f lavfi -i sine=duration=1 -ar 8000 \"{Path.Combine(dir, "tone.wav")}\"");
        var item = await CLIToolBox.OpenMediaInfoFileAsync(wav);
        Assert.Equal("8000", item.Info["streams"][0]["sample_rate"].ToString());

        var text = Path.Combine(dir, "notes.txt");
        File.WriteAllText(text, "not a media file");
        item = await CLIToolBox.OpenMediaInfoFileAsync(text);
        Assert.Null(item.Info);
    }

    // ---- 1. HEIC studio: heifapi (stand-in) started by HeicStudioHttpStartServer; the conversion page converts through it
    [Fact]
    public async Task HeicStudio_ConvertsHeicThroughHeifapi_IntoTheSaveFolder_AndSkipsNonHeif()
    {
        Start("HeicStudio");
        InstallFolder.LinkProgram("heifapi/heifapi.exe", Stub("heifapi/heifapi.py"));
        var dir = NewFolder();
        var output = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
        var png = Image(dir, "photo.png");
        var heic = Make(Path.Combine(dir, "photo.heic"), "heif-enc", $"-o \"{Path.Combine(dir, "photo.heic")}\" \"{png}\"");
        var wide = Make(Path.Combine(dir, "wide.heic"), "heif-enc", $"-o \"{Path.Combine(dir, "wide.heic")}\" \"{Image(dir, "wide.png", "plasma:", "128x32")}\"");

        var starter = IOC.Container.GetInstance<IHttpStartServer>();
        Assert.IsType<HeicStudioHttpStartServer>(starter);
        await starter.StartServerAsync();
        try
        {
            Assert.True(await Until(() => (GlobalApp.Host + "/api/whisper/version").GetUrlStringAsync().Result?.Contains("libheif") == true));
            AppGlobalSettings.HeicStudioPreferFormat = "png";
            AppGlobalSettings.UseSaveLocation = true;
            AppGlobalSettings.SaveLocationPath = output;
            var vm = IOC.Container.GetInstance<HeicConversionPageViewModel>();
            vm.CancellationToken = new CancellationTokenSource();
            vm.SelectedItem.Clear();
            foreach (var file in new[] { heic, wide, png })
                vm.SelectedItem.Add(new HeicFileItem { Path = file, CancellationToken = vm.CancellationToken });

            vm.GenerateNowCommand.Execute(null);
            Assert.True(await Until(() => vm.SelectedItem[1].NewPath != null));
            await Until(() => !vm.IsBusy);

            Assert.Equal(Path.Combine(output, "photo.png"), vm.SelectedItem[0].NewPath);
            Assert.Contains("64x48", vm.SelectedItem[0].Info);
            Assert.Equal("128,32", await Probe(vm.SelectedItem[1].NewPath, "stream=width,height"));
            Assert.Null(vm.SelectedItem[2].NewPath);   // a PNG is no HEIF image: heifapi refuses it
            Assert.Null(vm.SelectedItem[2].Info);
        }
        finally
        {
            AppGlobalSettings.UseSaveLocation = false;
            await starter.CancelAsync();
        }
    }

    // ---- 2. HEVC studio / AI format converter / image conversion studio / AAC studio: HeicConversionPage with ffmpeg
    static async Task<HeicFileItem> ConvertAsync(string app, string input)
    {
        Start(app);
        var vm = IOC.Container.GetInstance<HeicConversionPageViewModel>();
        vm.CancellationToken = new CancellationTokenSource();
        vm.SelectedItem.Clear();
        vm.SelectedItem.Add(new HeicFileItem { Path = input, CancellationToken = vm.CancellationToken });
        vm.GenerateNowCommand.Execute(null);
        await Until(() => !vm.IsBusy);
        return vm.SelectedItem[0];
    }

    [Fact]
    public async Task ConversionStudios_TranscodeWithFfmpeg_ByTheChosenOptions()
    {
        var dir = NewFolder();
        AppGlobalSettings.TranscodeVideoFormat = "mkv";
        AppGlobalSettings.VideoResolution = "80:60";
        AppGlobalSettings.VideoUpScaleToMode = "ignoreratio";
        AppGlobalSettings.TranscodeVideoEncoder = "mpeg4";
        try
        {
            var hevc = await ConvertAsync("HevcStudio", Video(dir));
            Assert.Equal(Path.Combine(dir, "clip.mkv"), hevc.NewPath);
            Assert.Equal("mpeg4,80,60", await Probe(hevc.NewPath, "stream=codec_name,width,height", "v"));

            var again = await ConvertAsync("AIFormatConverter", Path.Combine(dir, "clip.mp4"));
            Assert.Equal(Path.Combine(dir, "clip.1.mkv"), again.NewPath);   // an existing output is not overwritten
        }
        finally
        {
            AppGlobalSettings.VideoResolution = AppGlobalSettings.VideoUpScaleToMode = AppGlobalSettings.TranscodeVideoEncoder = string.Empty;
        }

        AppGlobalSettings.ImageConversionStudioPreferFormat = "jpg";
        AppGlobalSettings.FaceFusionOutputImageResolution = "32:24";
        try
        {
            var image = await ConvertAsync("ImageConversionStudio", Image(dir, "photo.png"));
            Assert.Equal(Path.Combine(dir, "photo.jpg"), image.NewPath);
            Assert.Equal("mjpeg,32,24", await Probe(image.NewPath, "stream=codec_name,width,height"));
        }
        finally
        {
            AppGlobalSettings.FaceFusionOutputImageResolution = string.Empty;
        }

        AppGlobalSettings.YtDlpPostProcessingAudioFormat = "mp3";
        AppGlobalSettings.ConvertToMono = true;
        AppGlobalSettings.AudioSamplingRate = "16000";
        try
        {
            var audio = await ConvertAsync("AacStudio", Path.Combine(dir, "clip.mp4"));
            Assert.Equal(Path.Combine(dir, "clip.mp3"), audio.NewPath);
            Assert.Equal("mp3,16000,1", await Probe(audio.NewPath, "stream=codec_name,sample_rate,channels"));

            var text = Path.Combine(dir, "notes.txt");
            File.WriteAllText(text, "no audio here");
            var refused = await ConvertAsync("AacStudio", text);   // ffmpeg fails: no file, the log keeps why
            Assert.Null(refused.NewPath);
            Assert.Contains(refused.Logs, l => l.Contains("Invalid data"));
        }
        finally
        {
            AppGlobalSettings.YtDlpPostProcessingAudioFormat = AppGlobalSettings.AudioSamplingRate = string.Empty;
            AppGlobalSettings.ConvertToMono = false;
        }
    }

    // ---- 5. AI FFmpeg and AI media toolkit: a request (or a preset's wording) becomes an ffmpeg command, which runs
    IAIFFmpegService StartFFmpegService(string app)
    {
        Start(app);
        AppGlobalSettings.ChatbotHost = server.BaseUrl;
        UtilityJobsTests.LoadRuntimeConfigs(server.BaseUrl);
        return IOC.Container.GetInstance<IAIFFmpegService>();
    }

    [Fact]
    public async Task AIFFmpeg_TurnsARequestIntoACommand_ThatRuns_AndRefusesAnEmptyRequest()
    {
        var service = StartFFmpegService("AIFFmpeg");
        var clip = Video(NewFolder());
        var info = (await CLIToolBox.OpenMediaInfoFileAsync(clip)).Info.ToJSONString(true, true);

        var command = await service.GenerateFFmpegCommandAsync(clip, info, "Extract the audio as MP3");
        Assert.StartsWith($"ffmpeg -y -i \"{clip}\"", command);
        var progress = new List<double>();
        var (exitCode, output) = await service.ExecuteFFmpegCommandAsync(command, info, progress.Add);
        Assert.Equal(0, exitCode);
        Assert.Equal("mp3", await Probe(output, "stream=codec_name"));
        Assert.Equal(100, progress.Last());

        await Assert.ThrowsAsync<ArgumentException>(() => service.GenerateFFmpegCommandAsync(clip, info, ""));
    }

    [Fact]
    public async Task AIMediaToolkit_RunsAPresetsCommand_AndReportsAFailedCommand()
    {
        var service = StartFFmpegService("AIMediaToolkit");
        var dir = NewFolder();
        var photo = Image(dir, "photo.png", "plasma:", "120x80");
        var info = (await CLIToolBox.OpenMediaInfoFileAsync(photo)).Info.ToJSONString(true, true);

        var command = await service.GenerateFFmpegCommandAsync(photo, info, "Resize image to 50% of original size");   // the "Resize 50%" preset
        var (exitCode, output) = await service.ExecuteFFmpegCommandAsync(command, info);
        Assert.Equal(0, exitCode);
        Assert.Equal("60,40", await Probe(output, "stream=width,height"));

        (exitCode, _) = await service.ExecuteFFmpegCommandAsync(command.Replace(photo, Path.Combine(dir, "gone.png")), info);
        Assert.NotEqual(0, exitCode);
        Assert.Equal(4, service.ConversationHelper.MessageCount);   // request, command, success, failure
    }

    // ---- 7. upscalers: realesrgan-ncnn-vulkan (stand-in) with the model folder of the models page
    static StableDiffusionPageViewModel StartUpscaler(string app)
    {
        Start(app);
        InstallFolder.LinkProgram("realesrgan/realesrgan-ncnn-vulkan.exe", Stub("realesrgan/realesrgan-ncnn-vulkan.py"));
        var models = Directory.CreateDirectory(Path.Combine(NativeResource.modelsPath, "realesrgan-models")).FullName;
        foreach (var ext in new[] { ".param", ".bin" }) File.WriteAllText(Path.Combine(models, "realesr-animevideov3" + ext), "stand-in model");
        AppGlobalSettings.WhisperModelName = "realesrgan-models";
        AppGlobalSettings.ImageUpScaleModel = "realesr-animevideov3";
        AppGlobalSettings.HeicStudioPreferFormat = "png";
        AppGlobalSettings.ImageUpscleFactor = string.Empty;
        return IOC.Container.GetInstance<StableDiffusionPageViewModel>();
    }

    [Fact]
    public async Task MegaZoom_SendUpscalesThePhotoIntoTheOutputFolder()
    {
        var vm = StartUpscaler("MegaZoom");
        var dir = NewFolder();
        await vm.LoadAsync();
        vm.OutputFolderPath = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
        Assert.False(vm.SendCommand.CanExecute(null));   // nothing to upscale yet
        vm.Photos.Add(Image(dir, "photo.png", "plasma:", "40x30"));

        vm.SendCommand.Execute(null);
        var upscaled = Path.Combine(vm.OutputFolderPath, "photo@4.png");
        Assert.True(await Until(() => File.Exists(upscaled)), string.Join(",", Directory.GetFiles(vm.OutputFolderPath)));
        Assert.Equal("160,120", await Probe(upscaled, "stream=width,height"));
    }

    [Fact]
    public async Task PixelPioneer_UpscalesAFolderByTheScreensOptions_AndWritesNothingWithoutTheModel()
    {
        var vm = StartUpscaler("PixelPioneer");
        var photos = Directory.CreateDirectory(Path.Combine(NewFolder(), "photos")).FullName;
        Image(photos, "a.png", "plasma:", "20x10");
        Image(photos, "b.jpg", "gradient:", "30x20");
        string Body(string model) => new UpscalerBody(NativeResource.RealESRGANMainExe, GPTCommon.GetCurrentModelGPTPathAsync().Result,
            new { InputPhotoPath = photos, ImageMagickPath = "webp", ModelName = model, UpscaleFactor = "2", EnableTTAMode = true }.ToJSONString()).ToJSONString();

        var result = await vm.CallAPIAsync(Body("realesr-animevideov3"), "sid", null, CancellationToken.None);
        var folder = result.FromJObject().GetStringValue("output");
        Assert.Equal("40,20", await Probe(Path.Combine(folder, "a.webp"), "stream=width,height"));
        Assert.Equal("60,40", await Probe(Path.Combine(folder, "b.webp"), "stream=width,height"));

        folder = (await vm.CallAPIAsync(Body("no-such-model"), "sid", null, CancellationToken.None)).FromJObject().GetStringValue("output");
        Assert.Empty(Directory.GetFiles(folder));   // realesrgan refuses to start without the model
    }

    [Fact]
    public async Task VideoUpscaler_SendUpscalesTheVideoFrameByFrame_KeepingItsAudio()
    {
        var vm = StartUpscaler("AIVideoUpscaler");
        AppGlobalSettings.TranscodeVideoFormat = "mp4";
        AppGlobalSettings.TranscodeAudioEncoder = "copy";
        AppGlobalSettings.TranscodeVideoEncoder = "libx264";
        AppGlobalSettings.ImageUpscleFactor = "2";
        try
        {
            await vm.LoadAsync();
            vm.VideoPath = Video(NewFolder(), seconds: 1);
            vm.SendCommand.Execute(null);
            Assert.True(await Until(() => vm.UpscaledVideoPath != null, 120));
            Assert.Equal("h264,320,240", await Probe(vm.UpscaledVideoPath, "stream=codec_name,width,height", "v"));
            Assert.Equal("aac", await Probe(vm.UpscaledVideoPath, "stream=codec_name", "a"));
        }
        finally
        {
            AppGlobalSettings.TranscodeAudioEncoder = AppGlobalSettings.TranscodeVideoEncoder = AppGlobalSettings.ImageUpscleFactor = string.Empty;
        }
    }

    // ---- 6. Stable Diffusion: sd.exe (stand-in) gets the screen's options under the names its command builder reads
    [Fact]
    public async Task StableDiffusion_PaintsThePromptWithTheScreensOptions_AndNeedsAPrompt()
    {
        Start("StableDiffusion");
        InstallFolder.LinkProgram("stablediffusioncpp/sd.exe", Stub("stablediffusioncpp/sd.py"));
        var model = Directory.CreateDirectory(Path.Combine(NativeResource.modelsPath, "sd-model")).FullName;
        File.WriteAllText(Path.Combine(model, "v1-5-fp16.safetensors"), "stand-in weights");
        File.WriteAllText(Path.Combine(model, "v1-5-vae.safetensors"), "stand-in vae");
        AppGlobalSettings.WhisperModelName = "sd-model";
        var vm = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
        Assert.False(vm.SendCommand.CanExecute(null));   // no prompt, nothing to send

        var init = Directory.CreateDirectory(Path.Combine(NewFolder(), "init")).FullName;
        Image(init, "start.png", "xc:navy", "64x64");
        async Task<string> Paint(string prompt, string photos)
        {
            var options = new { SampleMethod = "dpm++2m", CFGScale = 4.5, NegativePrompt = "blurry", Steps = 4, InputPhotoPath = photos, EnableLoRA = false }.ToJSONString();
            var body = new StableDiffusionBody(NativeResource.StableDiffusionCppMainExe, await GPTCommon.GetCurrentModelGPTPathAsync(), prompt, null, options).ToJSONString();
            var image = (await vm.CallAPIAsync(body, "sid", null, CancellationToken.None)).FromJObject().GetStringValue("output");
            return (await CLIToolBox.ExecuteCLIAsync(new[] { "-format", "%wx%h %[fx:int(255*mean.b)] %c", image }, "/usr/bin/identify")).Item1;
        }

        var fox = await Paint("a red fox in the snow", null);
        Assert.StartsWith("512x512", fox);
        Assert.Contains("a red fox in the snow\nNegative prompt: blurry\nSteps: 4, CFG scale: 4.5, Sampler: dpm++2m", fox);
        var fromPhoto = await Paint("a lake at night", init);   // img2img from the photo: navy stays
        Assert.True(int.Parse(fromPhoto.Split(' ')[1]) > 100, fromPhoto);
    }

    // ---- 8. FaceFusion: run.py --headless (stand-in) swaps the picked face into the target photo or video
    [Fact]
    public async Task FaceFusion_SwapsTheFaceIntoAPhotoAndAVideo_AndNeedsATarget()
    {
        var dir = NewFolder();
        var face = Image(dir, "face.png", "xc:red", "20x20");
        async Task<string> Swap(string target)
        {
            Start("FaceFusion");   // a new screen for each run: the finished run is only reported through the UI dispatcher
            InstallFolder.LinkProgram("facefusion/python.exe", Stub("facefusion/python.py"));
            AppGlobalSettings.FaceFusionFrameProcessors = "face_swapper";
            var vm = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
            await vm.LoadAsync();
            vm.Photos.Add(face);
            Assert.False(vm.SendCommand.CanExecute(null));   // no target photo or video yet
            vm.VideoPath = target;
            vm.SendCommand.Execute(null);
            Assert.True(await Until(() => vm.UpscaledVideoPath != null, 120));
            return vm.UpscaledVideoPath;
        }
        static string Centre(string image) => CLIToolBox.ExecuteCLIAsync(new[] { image, "-format", "%[fx:int(255*p{w/2,h/2}.r)],%[fx:int(255*p{1,1}.b)]", "info:" }, "/usr/bin/convert").Result.Item1.Trim();

        var photo = await Swap(Image(dir, "target.png", "xc:blue", "90x60"));
        Assert.Equal("255,255", Centre(photo));
        var video = await Swap(Make(Path.Combine(dir, "target.mp4"), "/usr/bin/ffmpeg", $"-v quiet -f lavfi -i color=blue:size=120x90:rate=5:duration=1 -pix_fmt yuv420p \"{Path.Combine(dir, "target.mp4")}\""));
        var frame = Make(Path.Combine(dir, "frame.png"), "/usr/bin/ffmpeg", $"-v quiet -i \"{video}\" -frames:v 1 \"{Path.Combine(dir, "frame.png")}\"");
        Assert.StartsWith("25", Centre(frame));
    }

    // ---- 9. video maker: python -m opensora.serve.main (stand-in) makes the clip of the prompt
    [Fact]
    public async Task VideoMaker_MakesAClipOfThePrompt_WithTheChosenSteps_AndNeedsAPrompt()
    {
        Start("VideoMaker");
        InstallFolder.LinkProgram("pythonapp/python.exe", Stub("opensora/python.py"));
        var vm = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
        vm.RelativeProgress = new Bar();   // the page's progress bar (a WinUI control, not to be had here)
        await vm.LoadAsync();
        Assert.False(vm.SendCommand.CanExecute(null));   // no prompt

        foreach (var (steps, fps) in new[] { ("20", "10/1"), ("50", "13/1") })
        {
            AppGlobalSettings.VideoMakerSampleSteps = steps;
            vm.UpscaledVideoPath = null;
            vm.InputMessage = "a sailing boat at sunset";
            vm.SendCommand.Execute(null);
            Assert.True(await Until(() => vm.UpscaledVideoPath != null, 120));
            Assert.Equal($"h264,256,144,{fps}", await Probe(vm.UpscaledVideoPath, "stream=codec_name,width,height,r_frame_rate"));
        }
    }

    // ---- 3. app generator: copy an app project under a new name, give it icons made from a picture, add it to the solution
    [Fact]
    public async Task AppGenerator_CopiesTheProject_MakesItsIcons_AndAddsItToTheSolution()
    {
        Start("AppGenerator");
        var root = NewFolder();
        var package = Directory.CreateDirectory(Path.Combine(root, "AacStudio", "AacStudio (Package)")).FullName;
        File.WriteAllText(Path.Combine(package, "AacStudio (Package).wapproj"),
            "<Project><PropertyGroup><ProjectGuid>{3B6A2F0E-5D7C-4F65-9E32-8D7B1C2A4E10}</ProjectGuid><DefaultProjectTypeGuid>C7167F0D-BC9F-4E6E-AFE1-012C56B48DB5</DefaultProjectTypeGuid><AssemblyName>AacStudio</AssemblyName></PropertyGroup></Project>");
        File.WriteAllText(Path.Combine(package, "Package.appxmanifest"), "<Package><Properties><DisplayName>AacStudio</DisplayName></Properties></Package>");
        Directory.CreateDirectory(Path.Combine(package, "bin", "x64"));
        Directory.CreateDirectory(Path.Combine(root, "resources.shared", "Images", "AacStudio", "Assets"));
        Make(Path.Combine(root, "WhisperUI.sln"), "dotnet", $"new sln --format sln -n WhisperUI -o \"{root}\"");

        var vm = IOC.Container.GetInstance<AppMakerPageViewModel>();
        Assert.False(vm.DuplicateProjectCommand.CanExecute(null));   // no name for the new app yet
        vm.QueryText = "MediaProbe";
        vm.SelectedMediaFilePath = Path.Combine(package, "AacStudio (Package).wapproj");
        vm.SelectedIconFilePath = Image(root, "logo.png", "plasma:", "512x512");

        vm.DuplicateProjectCommand.Execute(null);
        var copy = Path.Combine(root, "MediaProbe", "MediaProbe (Package)");
        Assert.True(await Until(() => !vm.IsBusy));
        Assert.Contains("<DisplayName>MediaProbe</DisplayName>", File.ReadAllText(Path.Combine(copy, "Package.appxmanifest")));
        Assert.False(Directory.Exists(Path.Combine(copy, "bin")));

        vm.CreateIconCommand.Execute(null);
        Assert.True(await Until(() => !vm.IsBusy));
        var images = Path.Combine(root, "resources.shared", "Images", "MediaProbe");
        Assert.Equal("300,300", await Probe(Path.Combine(images, "Images", "Square150x150Logo.scale-200.png"), "stream=width,height"));
        Assert.True(new FileInfo(Path.Combine(images, "Assets", "AppLogo.ico")).Length > 0);

        vm.AssociateSolutionCommand.Execute(null);
        Assert.True(await Until(() => !vm.IsBusy && File.ReadAllText(Path.Combine(root, "WhisperUI.sln")).Contains("MediaProbe (Package).wapproj")));
    }

    // ---- 10. cloud apps: the AI video creator posts its prompt and keeps the video that comes back
    [Fact]
    public async Task AIVideoCreator_PostsThePrompt_AndKeepsTheVideo_AndStopsWithoutAToken()
    {
        Start("AIVideoCreator");
        AppGlobalSettings.AIVideoCreatorHost = server.BaseUrl;
        UtilityJobsTests.LoadRuntimeConfigs(server.BaseUrl);
        var vm = IOC.Container.GetInstance<AIVideoCreatorPageViewModel>();
        var before = DateTime.Now;
        vm.PromptText = "a paper boat on a stream";
        vm.GenerateCommand.Execute(null);
        Assert.True(await Until(() => !vm.IsBusy && vm.HasVideo, 120), vm.StatusText);
        var video = new DirectoryInfo(Path.GetTempPath()).GetFiles("aivideocreator_*.mp4").Where(f => f.LastWriteTime >= before.AddSeconds(-1)).Single();
        Assert.Equal("h264,320,180", await Probe(video.FullName, "stream=codec_name,width,height"));

        RuntimeService.RuntimeConfigs.Remove("ffws.json");   // no token: nothing is sent
        vm.GenerateCommand.Execute(null);
        Assert.True(await Until(() => !vm.IsBusy));
        Assert.False(vm.HasVideo);
        Assert.Equal("Error: Failed to obtain API token", vm.StatusText);
    }

    // ---- 6. PhotoMaker AI and ImagineIt: the sdapi server (stand-in: the stand-in server) behind StableDiffusionHttpStartServer
    StableDiffusionPageViewModel StartSdApi(string app)
    {
        Start(app);
        AppGlobalSettings.StableDiffusionUseGPU = true;   // no question about administrator rights
        Directory.CreateDirectory(Path.Combine(NativeResource.modelsPath, "sd-model"));
        AppGlobalSettings.WhisperModelName = "sd-model";
        AppGlobalSettings.StableDiffusionWidth = AppGlobalSettings.StableDiffusionHeight = 128;
        AppGlobalSettings.StableDiffusionSteps = 4;
        Assert.IsType<StableDiffusionHttpStartServer>(IOC.Container.GetInstance<IHttpStartServer>());
        server.Launch("/api/sd/paths");
        var vm = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
        vm.GetXamlRootCallback = () => null;
        return vm;
    }

    static string Identify(string image, string format = "%wx%h %[fx:int(255*p{w/2,h/2}.r)] %c") =>
        CLIToolBox.ExecuteCLIAsync(new[] { image, "-format", format, "info:" }, "/usr/bin/convert").Result.Item1.Trim();

    /// <summary>The image the sdapi stand-in made for the screen's session (the finished run is reported only through the UI dispatcher).</summary>
    static async Task<string> SdApiImage(StableDiffusionPageViewModel vm)
    {
        var folder = Path.Combine(Path.GetTempPath(), "sdapi", vm.SessionID);
        Assert.True(await Until(() => Directory.Exists(folder) && Directory.GetFiles(folder, "*.png").Length > 0), "no image from sdapi");
        return Directory.GetFiles(folder, "*.png").Single();
    }

    [Fact]
    public async Task PhotoMakerAI_PaintsThePromptWithTheIdPhoto_ThroughSdapi_AndNeedsAPrompt()
    {
        var face = Image(NewFolder(), "face.png", "xc:red", "40x40");
        foreach (var (gender, photos) in new[] { ("woman", new[] { face }), ("man", new string[0]) })
        {
            var vm = StartSdApi("PhotoMakerAI");   // a new screen for each run
            await vm.LoadAsync();
            Assert.True(vm.IsReady);
            Assert.False(vm.SendCommand.CanExecute(null));   // no prompt yet
            AppGlobalSettings.PhotoMakerGenderSelection = gender;
            foreach (var photo in photos) vm.Photos.Add(photo);
            vm.InputMessage = "smiling on a beach";
            vm.SendCommand.Execute(null);

            var image = Identify(await SdApiImage(vm));
            Assert.StartsWith(photos.Length > 0 ? "128x128 255 " : "128x128 ", image);   // the ID photo in the middle
            Assert.Contains($"a {gender} img, smiling on a beach\nNegative prompt", image);
            Assert.Contains($"ID images: {photos.Length}", image);
        }
    }

    [Fact]
    public async Task ImagineIt_PaintsLocallyThroughSdapi_OrInTheCloudByTheScreensMode_AndStopsWithoutAToken()
    {
        AppGlobalSettings.AIImageHost = server.BaseUrl;
        var vm = StartSdApi("ImagineIt");
        await vm.LoadAsync();
        vm.InputMessage = "a lighthouse in a storm";
        vm.SendCommand.Execute(null);
        var local = Identify(await SdApiImage(vm));
        Assert.StartsWith("128x128", local);
        Assert.Contains("a lighthouse in a storm\nNegative prompt", local);

        UtilityJobsTests.LoadRuntimeConfigs(server.BaseUrl);
        vm = StartSdApi("ImagineIt");
        vm.GenerationModeIndex = 1;   // the screen's "Cloud" choice
        var body = new StableDiffusionBody(NativeResource.StableDiffusionCppMainExe, null, "a fox in the snow", null, "{}").ToJSONString();
        var cloud = (await vm.CallAPIAsync(body, "sid", null, CancellationToken.None)).FromJObject().GetStringValue("output");
        Assert.Equal("512x512 a fox in the snow", Identify(cloud, "%wx%h %c"));

        RuntimeService.RuntimeConfigs.Remove("ffws.json");   // no token: nothing is sent
        await Assert.ThrowsAsync<InvalidOperationException>(() => vm.CallAPIAsync(body, "sid", null, CancellationToken.None));
    }

    // ---- 10. cloud image apps: the prompt goes to the image generator, the picture that comes back is kept
    [Fact]
    public async Task AITinyBanana_PostsThePrompt_AndKeepsTheImage_AndNeedsAPrompt()
    {
        Start("AITinyBanana");
        AppGlobalSettings.AIImageHost = server.BaseUrl;
        UtilityJobsTests.LoadRuntimeConfigs(server.BaseUrl);
        var vm = IOC.Container.GetInstance<AITinyBananaPageViewModel>();
        vm.GetXamlRootCallback = () => null;
        Assert.False(vm.GenerateCommand.CanExecute(null));   // no prompt
        foreach (var prompt in new[] { "a tiny banana", "a castle on a hill" })
        {
            var before = DateTime.Now.AddSeconds(-1);
            vm.PromptText = prompt;
            vm.GenerateCommand.Execute(null);
            Assert.True(await Until(() => !vm.IsBusy && vm.StatusText == "Image generated successfully", 60), vm.StatusText);
            vm.CopyImageCommand.Execute(null);   // writes the picture to a file before handing it to the clipboard
            Assert.True(await Until(() => new DirectoryInfo(Path.GetTempPath()).GetFiles("AITinyBanana_*.png").Any(f => f.LastWriteTime >= before)));
            var copy = new DirectoryInfo(Path.GetTempPath()).GetFiles("AITinyBanana_*.png").Where(f => f.LastWriteTime >= before).OrderBy(f => f.LastWriteTime).Last();
            Assert.Equal($"512x512 {prompt}", Identify(copy.FullName, "%wx%h %c"));
        }
    }

    // ---- 8. batch photo colorizer: each photo of the batch is the target that run.py (stand-in) colours
    [Fact]
    public async Task BatchPhotoColorizer_ColoursEachPhotoOfTheBatch_AndNeedsPhotos()
    {
        Start("BatchPhotoColorizer");
        InstallFolder.LinkProgram("facefusion/python.exe", Stub("facefusion/python.py"));
        AppGlobalSettings.FaceFusionFrameProcessors = "frame_colorizer";
        var vm = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
        await vm.LoadAsync();
        Assert.False(vm.SendCommand.CanExecute(null));   // no photos yet
        var dir = NewFolder();
        vm.Photos.Add(Image(dir, "old1.png", "xc:gray50", "37x23"));
        vm.Photos.Add(Image(dir, "old2.png", "xc:gray70", "41x29"));
        var before = DateTime.Now.AddSeconds(-1);

        vm.SendCommand.Execute(null);
        Assert.True(await Until(() => vm.GlobalProgressValue == 100, 120));
        var outputs = new DirectoryInfo(Path.GetTempPath()).GetFiles("*.png").Where(f => f.LastWriteTime >= before)
            .Select(f => Identify(f.FullName, "%wx%h %[fx:p{1,1}.r>p{1,1}.b]")).ToList();
        Assert.Contains("37x23 1", outputs);   // tinted: red above blue
        Assert.Contains("41x29 1", outputs);
    }

    [Fact]
    public async Task BatchPhotoFaceChanger_LaysEachFaceOfTheBatchOverThePickedPhoto()
    {
        Start("BatchPhotoFaceChanger");
        InstallFolder.LinkProgram("facefusion/python.exe", Stub("facefusion/python.py"));
        AppGlobalSettings.FaceFusionFrameProcessors = "face_swapper";
        var vm = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
        await vm.LoadAsync();
        var dir = NewFolder();
        vm.VideoPath = Image(dir, "group.png", "xc:blue", "93x61");   // the page's picked file
        vm.Photos.Add(Image(dir, "red.png", "xc:red", "20x20"));
        vm.Photos.Add(Image(dir, "lime.png", "xc:lime", "20x20"));
        var before = DateTime.Now.AddSeconds(-1);

        vm.SendCommand.Execute(null);
        Assert.True(await Until(() => vm.GlobalProgressValue == 100, 120));
        var outputs = new DirectoryInfo(Path.GetTempPath()).GetFiles("*.png").Where(f => f.LastWriteTime >= before)
            .Select(f => Identify(f.FullName, "%wx%h %[pixel:p{w/2,h/2}]")).ToList();
        Assert.Contains("93x61 srgb(255,0,0)", outputs);
        Assert.Contains("93x61 srgb(0,255,0)", outputs);
    }

    // ---- 10. cloud apps with an input: it goes to the shared cache (GCPGlobalCache), where the cloud service reads it by the session
    [Fact]
    public async Task AIPhotoOps_EditsThePhotosAsAsked_ThroughTheSharedCache_AndNeedsAnExistingPhoto()
    {
        Start("AIPhotoOps");
        AppGlobalSettings.AIPhotoOpsHost = AppGlobalSettings.GlobalCacheHost = server.BaseUrl;
        UtilityJobsTests.LoadRuntimeConfigs(server.BaseUrl);
        var service = IOC.Container.GetInstance<IAIPhotoOpsService>();
        var dir = NewFolder();
        var photo = Image(dir, "photo.png", "xc:red", "64x48");

        var result = await service.ProcessImagesAsync(new List<string> { photo }, "Rotate it 90 degrees and make it grayscale");
        Assert.True(result.Success, result.Message);
        Assert.Equal("48x64 Gray", Identify(result.OutputFiles.Single().FilePath, "%wx%h %[colorspace]"));

        result = await service.ProcessImagesAsync(new List<string> { photo, Image(dir, "small.jpg", "xc:blue", "30x20") }, "resize to 50% as jpg");
        Assert.True(result.Success, result.Message);
        Assert.Equal(new[] { "JPEG 15x10", "JPEG 32x24" }, result.OutputFiles.Select(f => Identify(f.FilePath, "%m %wx%h")).OrderBy(s => s));

        result = await service.ProcessImagesAsync(new List<string> { Path.Combine(dir, "gone.png") }, "blur it");
        Assert.False(result.Success);
        Assert.StartsWith("Image file not found", result.Message);
    }

    [Fact]
    public async Task AIVideoFrameRateEnhancher_SendsTheVideo_AndKeepsItAtTheChosenRate_AndReportsANonVideo()
    {
        Start("AIVideoFrameRateEnhancher");
        AppGlobalSettings.AIVideoFrameRateEnhancherHost = AppGlobalSettings.GlobalCacheHost = server.BaseUrl;
        UtilityJobsTests.LoadRuntimeConfigs(server.BaseUrl);
        var vm = IOC.Container.GetInstance<AIVideoFrameRateEnhancherPageViewModel>();
        await vm.LoadAsync();
        var dir = NewFolder();
        vm.VideoPath = Video(dir, seconds: 1);   // 10 frames a second
        foreach (var (fps, quality, rate) in new[] { (0, 0, "30/1"), (1, 1, "60/1") })   // 30 fast, 60 balanced
        {
            var before = DateTime.Now.AddSeconds(-1);
            vm.SelectedFPSIndex = fps;
            vm.SelectedQualityIndex = quality;
            vm.EnhanceCommand.Execute(null);
            Assert.True(await Until(() => !vm.IsBusy && vm.HasEnhancedVideo, 120), vm.StatusText);
            var video = new DirectoryInfo(Path.GetTempPath()).GetFiles("aivideoframerate_*_enhanced.mp4").Where(f => f.LastWriteTime >= before).MaxBy(f => f.LastWriteTime)!;
            Assert.Equal(rate, await Probe(video.FullName, "stream=r_frame_rate"));
        }

        vm.VideoPath = Path.Combine(dir, "notes.mp4");   // not a video
        File.WriteAllText(vm.VideoPath, "not a video");
        vm.EnhanceCommand.Execute(null);
        Assert.True(await Until(() => !vm.IsBusy && !vm.HasEnhancedVideo, 60));
        Assert.StartsWith("Error: API returned UnprocessableEntity", vm.StatusText);
    }

    sealed class Bar : IRelativeProgressBar
    {
        public TimeSpan MinDuration { get; set; }
        public void Start() { }
        public void Stop() { }
        public void Cancel() { }
    }

    // ---- AI Photo & Video Upscaler as its own app: MainWindow's flags open AppSelectionPage, whose video and photo choices upscale
    [Fact]
    public async Task AIPhotoVideoUpscaler_OpensTheAppChoice_AndItsVideoAndPhotoChoicesEachUpscale()
    {
        var vm = StartUpscaler("AIPhotoVideoUpscaler");
        Assert.True(AppGlobalSettings.IsAIVideoUpscalerApp && AppGlobalSettings.IsAIPhotoVideoUpscalerApp);   // MainWindow: AppSelectionPage
        AppGlobalSettings.ImageUpscleFactor = "2";
        var dir = NewFolder();
        try
        {
            (AppGlobalSettings.RuntimeIsAIPhotoVideoUpscalerApp, AppGlobalSettings.RuntimeIsMegaZoomApp) = (true, false);   // the video choice
            await vm.LoadAsync();
            vm.VideoPath = Video(dir, seconds: 1);
            vm.SendCommand.Execute(null);
            Assert.True(await Until(() => vm.UpscaledVideoPath != null, 120));
            Assert.Equal("320,240", await Probe(vm.UpscaledVideoPath, "stream=width,height", "v"));

            vm = StartUpscaler("AIPhotoVideoUpscaler");   // started anew: the UI dispatcher, which tests lack, ends a finished send
            (AppGlobalSettings.RuntimeIsAIPhotoVideoUpscalerApp, AppGlobalSettings.RuntimeIsMegaZoomApp) = (false, true);   // the photo choice
            await vm.LoadAsync();
            vm.OutputFolderPath = dir;
            vm.Photos.Add(Image(dir, "photo.png", "plasma:", "40x30"));
            vm.SendCommand.Execute(null);
            Assert.True(await Until(() => File.Exists(Path.Combine(dir, "photo@4.png"))));
        }
        finally
        {
            AppGlobalSettings.RuntimeIsAIPhotoVideoUpscalerApp = AppGlobalSettings.RuntimeIsMegaZoomApp = null;   // as the back button leaves them
            AppGlobalSettings.ImageUpscleFactor = string.Empty;
        }
    }
}
