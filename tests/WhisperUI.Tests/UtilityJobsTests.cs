using dalnefen.Toolkit14;
using Newtonsoft.Json.Linq;
using WhisperUI.Services;
using Xunit;

namespace WhisperUI.Tests;

/// <summary>The utilities (Just Notepad, Convert case, Base64, UTC now, Password Hello, Soft Deck),
/// the Scorpio media server and the settings pages, driven through the view models IOC gives the pages.</summary>
public class UtilityJobsTests
{
    static T Start<T>(string app)
    {
        // The identity is set before IOC.Initialize, so the view model is resolved for this app.
        AppGlobalSettings.AppDebuggingIdentity = app;
        IOC.Initialize();
        return IOC.Container.GetInstance<T>();
    }

    // What App() does before the pages open: the runtime configs (settings JSON) from the install folder and the
    // configuration host (by default nothing listens: the shipped configs are used)
    internal static void LoadRuntimeConfigs(string host = ChatbotJobsTests.DeadHost)
    {
        // The host is set before Init, so the configs are asked of that host.
        AppGlobalSettings.RuntimeConfigHost = host;
        RuntimeService.Init(null, true);
    }

    // Just Notepad: the editor page's messages as WebView2 hands them to the view model (WebMessageAsJson)
    static string Message(string type, string text) => new JObject { ["type"] = type, ["text"] = text }.ToString();

    static (NotepadPageViewModel vm, List<string> posted) StartNotepad()
    {
        var vm = Start<NotepadPageViewModel>("JustNotepad");
        var posted = new List<string>();
        // Collects, in order, what the view model posts to the editor.
        vm.WebView2Hub.PostMessageCallback = posted.Add;
        return (vm, posted);
    }

    [Fact]
    public async Task Notepad_LanguagesAndLanguageChanged_ReachTheStatusBar()
    {
        var (vm, posted) = StartNotepad();
        var bar = IOC.Container.GetInstance<NPStatusBarControlViewModel>();
        Assert.True(File.Exists(Path.Combine(InstallFolder.Path, "monaco", "notepad.html")));

        await vm.OnWebMessageReceivedAsync(Message("languages", "[{\"id\":\"plaintext\"},{\"id\":\"json\"},{\"id\":\"csharp\"}]"));
        Assert.Equal(3, vm.WebView2Hub.Languages.Length);
        // After a languages message, the first entry becomes current.
        Assert.Equal("plaintext", bar.CurrentLanguage.GetStringValue("id"));

        await vm.OnWebMessageReceivedAsync(Message("language-changed", "{\"newLanguage\":\"csharp\",\"oldLanguage\":\"plaintext\"}"));
        Assert.Equal("csharp", bar.CurrentLanguage.GetStringValue("id"));

        bar.SetLanguageCommand.Execute(vm.WebView2Hub.Languages[1]);
        // Choosing Languages[1] posts one message whose payload is that language's id.
        Assert.Equal("json", JObject.Parse(posted.Single()).GetStringValue("payload"));
    }

    [Theory]
    [InlineData("{\"a\":1,\"b\":[1,2]}", "tojson")]
    [InlineData("[1,2,3]", "tojson")]
    [InlineData("<!DOCTYPE html><html><body><p>hi</p></body></html>", "tohtml")]
    [InlineData("<note><to>Tove</to></note>", "toxml")]
    [InlineData("class A { int B() { return 1; } }", "tocsharp")]
    [InlineData("Buy milk and eggs, then call Anna.", "toplaintext")]
    public async Task Notepad_ContentChanged_PostsTheConversionForTheText(string text, string conversion)
    {
        var (vm, posted) = StartNotepad();
        // Auto language must be on for content-changed to post a conversion.
        AppGlobalSettings.NotepadAutoLanguage = true;

        await vm.OnWebMessageReceivedAsync(Message("content-changed", text));

        // Exactly one message is posted, the bare conversion name.
        Assert.Equal(new[] { conversion }, posted);
    }

    [Fact]
    public void Notepad_WordWrapCommand_TogglesTheSetting()
    {
        var bar = Start<NPStatusBarControlViewModel>("JustNotepad");
        // Set to false first, so one toggle has a known result.
        AppGlobalSettings.NotepadWordWrap = false;
        var changed = new List<string>();
        AppGlobalSettings.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        bar.WordWrapCommand.Execute(null);

        Assert.True(AppGlobalSettings.NotepadWordWrap);
        Assert.True(bar.NotepadWordWrap);
        Assert.Contains(nameof(AppGlobalSettings.NotepadWordWrap), changed);
    }

    [Fact]
    public async Task Notepad_MessagesItDoesNotActOn_PostNothing()
    {
        var (vm, posted) = StartNotepad();
        var bar = IOC.Container.GetInstance<NPStatusBarControlViewModel>();
        await vm.OnWebMessageReceivedAsync(Message("languages", "[{\"id\":\"plaintext\"}]"));

        AppGlobalSettings.NotepadAutoLanguage = false; // auto language off
        await vm.OnWebMessageReceivedAsync(Message("content-changed", "{\"a\":1}"));
        AppGlobalSettings.NotepadAutoLanguage = true;
        await vm.OnWebMessageReceivedAsync(Message("content-changed", "{\"a\":1}"));
        await vm.OnWebMessageReceivedAsync(Message("content-changed", "{\"a\":1}")); // the converted text itself comes back
        await vm.OnWebMessageReceivedAsync("not json");
        await vm.OnWebMessageReceivedAsync(Message("language-changed", "{\"newLanguage\":\"klingon\"}"));

        // Only the first auto-language content-changed posts. Auto language off, the repeated
        // text, non-JSON input and an unknown language post nothing, and the unknown language
        // leaves the status bar on plaintext.
        Assert.Equal(new[] { "tojson" }, posted);
        Assert.Equal("plaintext", bar.CurrentLanguage.GetStringValue("id"));
    }

    // Convert case, Base64, UTC now

    [Fact]
    public void ConvertCase_CommandsConvertTheText()
    {
        var vm = Start<ConvertCasePageViewModel>("ConvertCase");
        vm.InputText = "hello WORLD. how are you";
        vm.SentenceCaseCommand.Execute(null);
        Assert.Equal("Hello world. How are you", vm.InputText);
        vm.TitleCaseCommand.Execute(null);
        Assert.Equal("Hello World. How Are You", vm.InputText);
        vm.InverseCaseCommand.Execute(null);
        Assert.Equal("hELLO wORLD. hOW aRE yOU", vm.InputText);
        vm.AlternatingCaseCommand.Execute(null);
        // Case alternates over letters only, counted across the whole text, skipping spaces and
        // punctuation. "HeLlO" uses five letters, so the sixth, the w of "wOrLd", is lower case.
        Assert.Equal("HeLlO wOrLd. HoW aRe YoU", vm.InputText);
    }

    [Fact]
    public void ConvertCase_ReplaceCharacters_CustomThenSpaceClusters()
    {
        var vm = Start<ConvertCasePageViewModel>("ConvertCase");
        vm.InputText = "say \"hi\"   there\tall";
        vm.ReplaceSpaceClusters = true;
        vm.SpaceReplacement = "-";
        vm.ReplaceCharactersCommand.Execute(null);
        // Each double quote became "_" and the run of three spaces became one "-".
        Assert.Equal("say-_hi_-there\tall", vm.InputText);   // a space cluster is spaces only: the tab has options of its own

        (vm.ReplaceSpaces, vm.ReplaceNewlines) = (false, true);
        vm.InputText = "one\r\ntwo\rthree";   // a Windows text box breaks lines with \r
        vm.ReplaceCharactersCommand.Execute(null);
        // A "\r\n" pair counts as one break, like a lone "\r", so there are two ↵ and not three.
        Assert.Equal("one↵two↵three", vm.InputText);

        vm.InputText = "   ";
        vm.UpperCaseCommand.Execute(null); // blank text is left alone
        Assert.Equal("   ", vm.InputText);
    }

    [Fact]
    public void Base64_EncodeThenSwapThenDecode_RoundTrips()
    {
        var vm = Start<Base64DecodeEncodePageViewModel>("Base64DecodeEncode");
        vm.InputText = "Grüße, world!";
        vm.EncodeCommand.Execute(null);
        // The text is encoded as UTF-8. ü and ß take two bytes each, giving 15 bytes and so 20
        // Base64 characters with no padding.
        Assert.Equal("R3LDvMOfZSwgd29ybGQh", vm.OutputText);

        vm.SwapCommand.Execute(null);
        vm.DecodeCommand.Execute(null);
        Assert.Equal("Grüße, world!", vm.OutputText);

        vm.SetBinaryInput(new byte[] { 0xff, 0x00, 0x10 }, "a.bin");
        vm.EncodeCommand.Execute(null);
        // Binary input is encoded as given: three bytes make four characters with no padding.
        Assert.Equal("/wAQ", vm.OutputText);

        vm.InputText = new string('A', 150_000);   // the box shows the first 100K characters; a swap moves them all
        vm.SwapCommand.Execute(null);
        Assert.Equal(150_000, vm.OutputText.Length);
    }

    [Fact]
    public void Base64_EmptyOrInvalidInput_IsReported()
    {
        var vm = Start<Base64DecodeEncodePageViewModel>("Base64DecodeEncode");
        vm.EncodeCommand.Execute(null);
        Assert.Equal("Base64_ErrorEmptyInput".Translate(), vm.OutputText);

        vm.InputText = "this is not base64!";
        vm.DecodeCommand.Execute(null);
        Assert.Equal("Base64_ErrorInvalidBase64".Translate(), vm.OutputText);
    }

    [Fact]
    public async Task UTCNow_Load_FillsTheFormatsAndToggleIsStored()
    {
        var vm = Start<UTCNowPageViewModel>("UTCNow");
        AppGlobalSettings.UTCNowIs24HourFormat = true;
        await vm.LoadAsync();

        var epoch = long.Parse(vm.TimeFormats.Single(f => f.FormatName == "Unix Epoch").FormatValue);
        // The epoch may not be ahead of now and may lag it by at most 5 seconds.
        Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - epoch, 0, 5);
        Assert.EndsWith("Z", vm.TimeFormats.Single(f => f.FormatName == "UTC").FormatValue);
        // 24-hour time has no AM or PM, so there is no "M".
        Assert.DoesNotContain("M", vm.DisplayTime);

        vm.ToggleFormatCommand.Execute(null);
        Assert.False(AppGlobalSettings.UTCNowIs24HourFormat);
        Assert.Matches("(AM|PM)$", vm.DisplayTime);

        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");   // the standard formats stay in English
        try
        {
            await vm.LoadAsync();
            // Under fr-FR the RFC 1123 day and month names must still be English.
            Assert.Matches(@"^(Mon|Tue|Wed|Thu|Fri|Sat|Sun), \d\d (Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec) \d{4} \d\d:\d\d:\d\d \+0000$",
                vm.TimeFormats.Single(f => f.FormatName == "RFC 1123").FormatValue);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    // Settings pages: the group comes from the app's shipped JSON through RuntimeService, a change is stored under its name

    [Theory]
    [InlineData("JustNotepad", "NotepadWordWrap")]
    public async Task Settings_AppGroup_ChangeIsStoredUnderItsSettingName(string app, string key)
    {
        AppGlobalSettings.AppDebuggingIdentity = app;
        IOC.Initialize();
        LoadRuntimeConfigs();

        var group = await ApplicationShared.GetUserPageGroupAsync();
        var item = group.Settings.SelectMany(s => s.Items).Single(i => i.Key == key);
        // The current value is read by reflection so the test flips whatever it finds.
        var before = (bool)typeof(AppGlobalSettings).GetProperty(key).GetValue(null);

        // The value is passed as text ("True" or "False"), which the accessor must turn into the
        // bool property.
        new InAppDefaultSettingAccessor().SetValue(item.Key, (!before).ToString());

        Assert.Equal(!before, typeof(AppGlobalSettings).GetProperty(key).GetValue(null));
    }

    // Every app GetUserPageGroupAsync names: its shipped group loads, and each entry the page stores names a settable
    // AppGlobalSettings property that takes the entry's values (a toggle a bool, the others text the property converts)
    static readonly string[] SettingsApps =
    {
        "ChatVideo", "ChatGPT", "ImagineIt", "StableDiffusion", "BatchPhotoColorizer", "BatchPhotoFaceChanger", "PhotoVideoColorizer",
        "JustNotepad", "AIPhotoVideoEnhancer", "AIPhotoVideoFaceChanger", "FaceSwapStudio", "FaceFusion", "YtDlp", "ScorpioMediaServer",
        "Downloader", "YtDlpMusic", "YouTubeNext", "PodcastDL", "PixelPioneer", "SubtitleDownloader", "TTS", "FasterSpeechStudio",
        "HeicStudio", "AacStudio", "ImageConversionStudio", "HevcStudio", "WhisperUI", "TranscribePro", "PDFConverter", "MediaInfoProbe",
        "ChatPDF", "VectorsAPI", "FRPCUI", "PhotoMakerAI", "TranslatePro", "AIPhotoVideoUpscaler", "AIVideoUpscaler", "AIFormatConverter",
        "AIOCR", "AICurrency", "AICocktailsEssentials", "UTCNow", "Base64DecodeEncode",
    };

    [Fact]
    public async Task Settings_EveryAppsGroup_NamesSettingsThatExist()
    {
        LoadRuntimeConfigs();
        var faults = new List<string>();
        foreach (var app in SettingsApps)
        {
            AppGlobalSettings.AppDebuggingIdentity = app;
            var group = await ApplicationShared.GetUserPageGroupAsync();
            // Faults are collected rather than asserted one by one, so a single run lists every
            // app that breaks.
            if (group is null) { faults.Add($"{app}: no group"); continue; }
            // Only these four entry types are checked against a property; entries of any other
            // Type are skipped.
            foreach (var item in group.Settings.SelectMany(s => s.Items).Where(i => i.Type is "ToggleSwitch" or "Slider" or "TextBox" or "MultiValue"))
            {
                var property = typeof(AppGlobalSettings).GetProperty(item.Key);
                // A nullable property is unwrapped (bool? is checked as bool). A property that is
                // missing or has no public setter gives null and is recorded as a fault.
                var type = property?.SetMethod?.IsPublic == true ? Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType : null;
                var values = new[] { item.DefaultValue }.Concat(item.Values?.Select(v => v.Key) ?? Enumerable.Empty<string>());
                // Every exception is caught, so a value that won't convert is recorded as a fault
                // instead of ending the loop.
                bool Takes(string v) { try { Convert.ChangeType(v, type, System.Globalization.CultureInfo.InvariantCulture); return true; } catch (Exception) { return false; } }
                // A ToggleSwitch needs a bool property. Other kinds pass on a string property, or
                // on a primitive one that the default and every Values key convert to under the
                // invariant culture. For example, a default of "0.5" on an int property fails, and
                // so does a missing default on any value type, since converting null to a value
                // type throws.
                if (type is null || (item.Type == "ToggleSwitch" ? type != typeof(bool) : type != typeof(string) && !(type.IsPrimitive && values.All(Takes))))
                    faults.Add($"{app}: {item.Type} {item.Key}");
            }
        }

        Assert.Empty(faults);
    }

    [Fact]
    public async Task Settings_EntriesOffForWindowsAndEmptySections_AreNotShown()
    {
        AppGlobalSettings.AppDebuggingIdentity = "JustNotepad";
        IOC.Initialize();
        LoadRuntimeConfigs();
        // The UWP entry marked Enabled False is dropped, and the Empty section has no items left,
        // so one section with one item remains.
        RuntimeService.RuntimeConfigs["npsettings.json"] = // as a refreshed config could read
            "{\"Settings\":[{\"Key\":\"Editor\",\"Items\":[{\"Key\":\"NotepadWordWrap\",\"Type\":\"ToggleSwitch\"}," +
            "{\"Key\":\"NotepadAutoLanguage\",\"Type\":\"ToggleSwitch\",\"Extension\":{\"UWP\":{\"Enabled\":\"False\"}}}]},{\"Key\":\"Empty\",\"Items\":[]}]}";
        try
        {
            var group = await ApplicationShared.GetUserPageGroupAsync();

            Assert.Equal("NotepadWordWrap", group.Settings.Single().Items.Single().Key);
        }
        finally
        {
            // Removing the entry in finally keeps this config from reaching later tests.
            RuntimeService.RuntimeConfigs.Remove("npsettings.json"); // the shipped one is read again
        }
    }

    // Password Hello: Windows Hello answered by the stand-in, accounts stored with the password encrypted

    [Fact]
    public async Task PasswordHello_SignInThenAccounts_KeepThePasswordEncrypted()
    {
        Start<PinPageViewModel>("PasswordHello2");
        LoadRuntimeConfigs();
        PasswordHello.Services.MicrosoftPassportHelper.StandIn = () => Task.FromResult(true);
        Assert.True(await PasswordHello.Services.MicrosoftPassportHelper.MicrosoftPassportAvailableCheckAsync());
        Assert.True(await PasswordHello.Services.MicrosoftPassportHelper.CreatePassportKeyAsync());

        // The password is stored as GetEncryptString returns it, and GetPassword must turn it
        // back.
        var account = new PasswordHello.Models.Account { Name = "mail", UserName = "ann", Password = PasswordHello.PasswordService.GetEncryptString("s3cret!") };
        PasswordHello.Services.AccountService.Add(account);
        try
        {
            var stored = PasswordHello.Services.AccountService.GetAccounts().Single(a => a.Id == account.Id);
            Assert.NotEqual("s3cret!", stored.Password);
            Assert.Equal("s3cret!", PasswordHello.PasswordService.GetPassword(stored.Password));

            stored.UserName = "anna";
            PasswordHello.Services.AccountService.Update(stored);
            Assert.Equal("anna", PasswordHello.Services.AccountService.GetAccounts().Single(a => a.Id == account.Id).UserName);
            Assert.NotNull(await SettingsUIHelper.GetByNameAsync("ph2settings.json"));
        }
        finally
        {
            PasswordHello.Services.AccountService.Remove(account);
            // StandIn is reset so later tests don't get this delegate's answer.
            PasswordHello.Services.MicrosoftPassportHelper.StandIn = null;
        }
        Assert.DoesNotContain(PasswordHello.Services.AccountService.GetAccounts(), a => a.Id == account.Id);
    }

    [Fact]
    public async Task PasswordHello_HelloRefused_SignInFails()
    {
        Start<PinPageViewModel>("PasswordHello2");
        PasswordHello.Services.MicrosoftPassportHelper.StandIn = () => Task.FromResult(false);
        Assert.False(await PasswordHello.Services.MicrosoftPassportHelper.CreatePassportKeyAsync());
        // A delegate that throws makes the availability check return false rather than throw.
        PasswordHello.Services.MicrosoftPassportHelper.StandIn = () => throw new InvalidOperationException("no Hello here");
        Assert.False(await PasswordHello.Services.MicrosoftPassportHelper.MicrosoftPassportAvailableCheckAsync());
        PasswordHello.Services.MicrosoftPassportHelper.StandIn = null;
    }

    // Soft Deck: the plugin list that the page shows (its plugins are WinUI controls, which can't be created here)

    [Fact]
    public void SoftDeck_PluginList_OffersEachPlugin_WithAnEditorThatLoadsSavesAndRuns()
    {
        AppGlobalSettings.AppDebuggingIdentity = "SoftDeck";
        IOC.Initialize();

        var items = SoftDeckPage.CreateItems();

        // The names are sorted, so the check doesn't depend on list order.
        Assert.Equal(new[] { "Close", "Open", "Powershell", "Website" }, items.Select(i => i.Name).Order());
        Assert.All(items, i => Assert.Equal("System", i.Catagory));
        // Single fails if no type, or more than one, has the simple name in EditorControl.
        var editors = items.Select(i => typeof(SoftDeckPage).Assembly.GetTypes().Single(t => t.Name == i.EditorControl)); // as the drop finds it
        Assert.All(editors, t => Assert.True(typeof(ISoftDeckPluginItemLoader).IsAssignableFrom(t) && typeof(ISoftDeckPluginItemSaver).IsAssignableFrom(t) && typeof(ISoftDeckPluginItemExecuter).IsAssignableFrom(t)));
    }

    // Scorpio media server: the TCP/IP page's server, asked as a remote player does

    static int FreePort()
    {
        var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        var port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        // Binding port 0 lets the system choose a free port. The listener is stopped so the server
        // can bind that port, though another process could take it in between.
        l.Stop();
        return port;
    }

    [Fact]
    public void MediaServer_TcpServesTheFolder_ListFileBytesAndSubtitles()
    {
        var vm = Start<TCPIPControlViewModel>("ScorpioMediaServer");
        var logs = IOC.Container.GetInstance<MessageBarControlViewModel>(); // the Logs page's view model
        var folder = Directory.CreateTempSubdirectory("sms").FullName;
        File.WriteAllText(Path.Combine(folder, "movie.mp4"), "0123456789");
        File.WriteAllText(Path.Combine(folder, "movie.srt"), "1\n00:00:01,000 --> 00:00:02,000\nHi\n");
        vm.BasePath = folder;
        vm.ListenIP = "127.0.0.1";
        vm.Port = FreePort().ToString();
        vm.StartCommand.Execute(null);
        try
        {
            using var client = new System.Net.Sockets.TcpClient("127.0.0.1", int.Parse(vm.Port));
            var stream = client.GetStream();
            // A server that never answers fails the read after 5 seconds instead of hanging the
            // test.
            stream.ReadTimeout = 5000;
            var writer = new dalnefen.ScorpioPlayer.Core.BinaryWriter2(stream);
            var reader = new dalnefen.ScorpioPlayer.Core.BinaryReader2(stream);
            int n = 0;

            writer.Write((int)dalnefen.ScorpioPlayer.Core.SocketAction.Get_Videos_Info);
            writer.Flush();
            var files = reader.ReadString(ref n).FromJSONObject<dalnefen.ScorpioPlayer.Core.ScorpioServerFile[]>();
            Assert.Contains(files, f => f.Name == "movie.mp4" && f.FileType == ".mp4");

            // The file is named by the JSON of its name and type, the form the list returned.
            var movie = new dalnefen.ScorpioPlayer.Core.ScorpioServerFile { Name = "movie.mp4", FileType = ".mp4" }.ToJSONString();
            writer.Write((int)dalnefen.ScorpioPlayer.Core.SocketAction.Set_First_Video_File);
            writer.Write(movie, ref n);
            writer.Write((int)dalnefen.ScorpioPlayer.Core.SocketAction.Get_First_Video_FileLength);
            writer.Flush();
            // File.WriteAllText writes UTF-8 with no byte order mark, so the length is exactly the
            // 10 characters.
            Assert.Equal(10UL, reader.ReadUInt64());

            writer.Write((int)dalnefen.ScorpioPlayer.Core.SocketAction.Get_Video_File_Bytes_4_32);
            writer.Write(4U);
            writer.Write(8UL); // past the end: the rest, padded with zeros
            writer.Flush();
            // The file holds the 10 bytes "0123456789". Asking for 4 bytes at offset 8 returns '8'
            // and '9' plus two zero bytes, so the reply is always the requested length.
            Assert.Equal(new byte[] { (byte)'8', (byte)'9', 0, 0 }, reader.ReadBytes(4));

            writer.Write((int)dalnefen.ScorpioPlayer.Core.SocketAction.Get_Subtitles);
            writer.Write(movie, ref n);
            writer.Flush();
            var subtitle = reader.ReadString(ref n).FromJSONObject<SubtitlePackage[]>().Single();
            Assert.Equal("movie.srt", subtitle.Name);
            // The subtitle text comes as Base64 of the file's UTF-8 bytes.
            Assert.Contains("Hi", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(subtitle.Base64)));

            writer.Write(0);
            writer.Flush();
            // After all the requests the server must still be running, and the log must show the
            // connection.
            Assert.True(vm.IsRunnning);
            Assert.Contains("connected.", logs.Message);
        }
        finally
        {
            // Stopping in finally frees the port even when an assertion fails.
            vm.StopCommand.Execute(null);
        }
    }

    [Fact]
    public void MediaServer_PortInUse_DoesNotStart()
    {
        var vm = Start<TCPIPControlViewModel>("ScorpioMediaServer");
        // The listener is kept running, so the server's bind to this port must fail.
        var taken = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        taken.Start();
        try
        {
            vm.BasePath = Directory.CreateTempSubdirectory("sms").FullName;
            vm.ListenIP = "127.0.0.1";
            vm.Port = ((System.Net.IPEndPoint)taken.LocalEndpoint).Port.ToString();
            vm.StartCommand.Execute(null);
            Assert.False(vm.IsRunnning);
        }
        finally
        {
            vm.StopCommand.Execute(null);
            taken.Stop();
        }
    }

    // Scorpio media server: the HTTP page's server, asked as a browser or player does

    [Fact]
    public async Task MediaServer_HttpServesTheSharedFolderAndTheAddedPath_InRangesWithCors()
    {
        var vm = Start<HTTPControlViewModel>("ScorpioMediaServer");
        var shared = Directory.CreateTempSubdirectory("sms").FullName;
        var music = Directory.CreateTempSubdirectory("sms").FullName;
        File.WriteAllText(Path.Combine(shared, "movie.mp4"), "0123456789");
        File.WriteAllText(Path.Combine(music, "song.mp3"), "la la la");
        IPersistSettings.AddPath("Music", music); // as the Paths dialog adds a folder
        vm.BasePath = shared;
        vm.ListenIP = "127.0.0.1";
        vm.Port = FreePort().ToString();
        vm.UseCors = true;
        try
        {
            vm.StartCommand.Execute(null);
            // Start returns before the server is up, so the test waits for IsRunnning.
            await ChatbotJobsTests.Until(() => vm.IsRunnning, 20);
            using var http = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{vm.Port}/") };

            var range = new HttpRequestMessage(HttpMethod.Get, "Shared/movie.mp4") { Headers = { Range = new(2, 5) } };
            range.Headers.Add("Origin", "http://player.local");
            var part = await http.SendAsync(range);
            Assert.Equal(System.Net.HttpStatusCode.PartialContent, part.StatusCode);
            // Range(2, 5) is inclusive: bytes 2 to 5 of "0123456789" are "2345", four bytes,
            // answered with 206.
            Assert.Equal("2345", await part.Content.ReadAsStringAsync());
            Assert.Equal("video/mp4", part.Content.Headers.ContentType.MediaType);
            // With UseCors on, the server answers any Origin with "*".
            Assert.Equal("*", part.Headers.GetValues("Access-Control-Allow-Origin").Single());

            Assert.Contains("song.mp3", await http.GetStringAsync("Music/"));
            Assert.Equal("la la la", await http.GetStringAsync("Music/song.mp3"));

            vm.StopCommand.Execute(null);
            await ChatbotJobsTests.Until(() => !vm.IsRunnning, 20);
            // Once stopped, nothing listens on the port and the request fails.
            await Assert.ThrowsAsync<HttpRequestException>(() => http.GetStringAsync("Shared/movie.mp4"));
        }
        finally
        {
            vm.StopCommand.Execute(null);
            // The Music path is removed whatever happens, so it doesn't stay for later tests.
            IPersistSettings.RemovePath(music);
        }
    }

    [Fact]
    public async Task MediaServer_HttpPortInUse_DoesNotStart()
    {
        var vm = Start<HTTPControlViewModel>("ScorpioMediaServer");
        var taken = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        taken.Start();
        var logs = new List<string>();
        IOC.Container.GetInstance<IMessageHub>().MessageReceived += (a, b) => logs.Add(b.Message);
        try
        {
            vm.BasePath = Directory.CreateTempSubdirectory("sms").FullName;
            vm.ListenIP = "127.0.0.1";
            vm.Port = ((System.Net.IPEndPoint)taken.LocalEndpoint).Port.ToString();
            vm.StartCommand.Execute(null);
            // The port clash shows only as a message through IMessageHub, so the test waits for
            // that message before checking IsRunnning.
            await ChatbotJobsTests.Until(() => logs.Any(l => l.Contains("address already in use", StringComparison.OrdinalIgnoreCase)), 20);
            Assert.False(vm.IsRunnning);
        }
        finally
        {
            vm.StopCommand.Execute(null);
            taken.Stop();
        }
    }
}
