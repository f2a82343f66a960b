using System.IO.Compression;
using WhisperUI.Services;
using Xunit;

namespace WhisperUI.Tests;

/// <summary>The apps that ask the cloud chatbot service (ChatbotService), against the stand-in server.</summary>
[Collection(StandInServerCollection.Name)]
public class ChatbotJobsTests
{
    /// <summary>A loopback port with nothing listening: an endpoint that can't be reached.</summary>
    public const string DeadHost = "http://127.0.0.1:9";

    readonly StandInServerFixture fixture;

    public ChatbotJobsTests(StandInServerFixture fixture) => this.fixture = fixture;

    /// <summary>Picks the app as the program does and points the chatbot service and the configuration host at the stand-in.</summary>
    public static void Start(string app, string baseUrl)
    {
        // The app identity is set before IOC.Initialize, as the program does it. The hosts are
        // assigned after Initialize, so any value it sets for them is overwritten with the
        // fixture's address.
        AppGlobalSettings.AppDebuggingIdentity = app;
        IOC.Initialize();
        AppGlobalSettings.ChatbotHost = baseUrl;
        AppGlobalSettings.GlobalCacheHost = baseUrl;
        AppGlobalSettings.TranslatorApiHost = baseUrl;
        AppGlobalSettings.LanguagesApiHost = baseUrl;
        UtilityJobsTests.LoadRuntimeConfigs(baseUrl);   // the feature flags name the token endpoint
    }

    public static string TempFile(string name, string text = null, byte[] bytes = null)
    {
        // Each call makes its own folder, named with the first 8 hex digits of a new GUID. Files
        // with the same name in one test or across tests therefore never overwrite each other.
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "chatbotjobs-" + Guid.NewGuid().ToString("N")[..8])).FullName;
        var path = Path.Combine(dir, name);
        if (bytes != null) File.WriteAllBytes(path, bytes);
        else File.WriteAllText(path, text ?? name);
        return path;
    }

    /// <summary>Waits for what an async command (SimpleCommand runs async void) brings about.</summary>
    public static async Task Until(Func<bool> done, int seconds = 60)
    {
        // Polls every 50 ms, and the condition is checked before each wait, so one that is already
        // true returns at once. The deadline is checked only after a failed check.
        for (var end = DateTime.UtcNow.AddSeconds(seconds); !done(); await Task.Delay(50))
        {
            if (DateTime.UtcNow > end) throw new TimeoutException("the command did not finish");
        }
    }

    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

    [Fact]
    public async Task DocumentQnA_AnswersQuestionsAboutAddedPdfsAndExportsTheChat()
    {
        Start("AIPDFQnA", fixture.BaseUrl);
        Assert.NotNull(IOC.Container.GetInstance<AIPDFQnAPageViewModel>());
        var service = IOC.Container.GetInstance<IAIPDFQnAService>();
        var report = TempFile("report.pdf", "%PDF-1.4 quarterly report");
        var annex = TempFile("annex.pdf", "%PDF-1.4 annex with tables");

        var first = await service.AskQuestionAsync(new() { report }, "What is the revenue?");
        var second = await service.AskQuestionAsync(new() { report, annex }, "Which table lists costs?");

        Assert.Contains("What is the revenue?", first);
        // The expected text includes the file's size on disk, so the answer must come from the
        // uploaded file, not just its name.
        Assert.Contains($"report.pdf ({new FileInfo(report).Length} bytes)", first);
        Assert.Contains("annex.pdf", second);
        // The second question carries the earlier exchange as an attached conversation_history.txt
        // next to the PDFs.
        Assert.Contains("conversation_history.txt", second);
        var export = service.ConversationHelper.ExportConversation();
        Assert.Contains("What is the revenue?", export);
        Assert.Contains(second, export);
    }

    [Fact]
    public async Task DocumentQnA_RefusesWrongTypeMissingFileAndEmptyQuestion()
    {
        Start("AIDOCXQnA", fixture.BaseUrl);
        var service = IOC.Container.GetInstance<IAIDOCXQnAService>();
        var pdf = TempFile("letter.pdf");

        // A file that exists but has the wrong extension is refused with ArgumentException before
        // anything is sent.
        await Assert.ThrowsAsync<ArgumentException>(() => service.AskQuestionAsync(new() { pdf }, "Who signed it?"));
        // A .docx path that does not exist throws FileNotFoundException instead.
        await Assert.ThrowsAsync<FileNotFoundException>(() => service.AskQuestionAsync(new() { pdf + ".docx" }, "Who signed it?"));
        // An empty question is refused even when the file is valid.
        await Assert.ThrowsAsync<ArgumentException>(() => service.AskQuestionAsync(new() { TempFile("letter.docx") }, ""));
    }

    [Fact]
    public async Task DocumentGenerator_SavesTheDocxThatTheServiceMadeFromTheInputs()
    {
        Start("AIDOCXGenerator", fixture.BaseUrl);
        Assert.NotNull(IOC.Container.GetInstance<AIDOCXGeneratorPageViewModel>());
        var service = IOC.Container.GetInstance<IAIDOCXGeneratorService>();
        var notes = TempFile("notes.txt", "Budget approved for 2025\nHire two engineers");

        var bytes = await service.GenerateDOCXAsync(new() { notes }, "Write meeting minutes", "minutes.docx");

        var saved = Path.Combine(Path.GetDirectoryName(notes), "minutes.docx");
        // The returned bytes are saved and opened as a zip. This checks a real DOCX container
        // whose body holds both the prompt and the note text.
        await File.WriteAllBytesAsync(saved, bytes);
        using var zip = ZipFile.OpenRead(saved);
        using var reader = new StreamReader(zip.GetEntry("word/document.xml").Open());
        var xml = reader.ReadToEnd();
        Assert.Contains("Write meeting minutes", xml);
        Assert.Contains("Hire two engineers", xml);
        await Assert.ThrowsAsync<ArgumentException>(() => service.GenerateDOCXAsync(new() { TempFile("tool.exe") }, "Describe it", "tool.docx"));
        // bytes: [] gives a zero-length file. The service's refusal comes back with the "DOCX
        // generation failed:" prefix.
        var failed = await Assert.ThrowsAsync<InvalidOperationException>(() => service.GenerateDOCXAsync(new() { TempFile("blank.txt", bytes: []) }, "Write meeting minutes", "blank.docx"));
        Assert.Equal("DOCX generation failed: The attached files are empty: nothing to build the document from.", failed.Message);
    }

    [Fact]
    public async Task TextTranslator_FallsBackToBuiltInLanguagesThenTranslatesTextAndFiles()
    {
        Start("AITextTranslator", fixture.BaseUrl);
        // With the languages host unreachable, the view model falls back to a built-in list of
        // exactly 20. The next instance is pointed back at the fixture and must load more than 20,
        // which tells the two sources apart.
        AppGlobalSettings.LanguagesApiHost = DeadHost;
        var offline = IOC.Container.GetInstance<AITextTranslatorPageViewModel>();
        await Until(() => offline.SourceLanguages.Count > 0);
        Assert.Equal(20, offline.SourceLanguages.Count);

        AppGlobalSettings.LanguagesApiHost = fixture.BaseUrl;
        var vm = IOC.Container.GetInstance<AITextTranslatorPageViewModel>();
        await Until(() => vm.SourceLanguages.Count > 20);
        vm.SelectedTargetLanguage = vm.TargetLanguages.First(l => l.Code == "fr");
        vm.SourceText = "Good morning";
        vm.TranslateCommand.Execute(null);
        // Waiting on IsBusy as well keeps the second Execute from landing while the first is still
        // running.
        await Until(() => vm.TranslationHistory.Count == 1 && !vm.IsBusy);
        var letter = TempFile("letter.txt", "Dear team");
        // FileSize is set by hand to the 9 characters of "Dear team", which the expected "(9
        // bytes)" relies on.
        vm.AttachedFiles.Add(new TranslationFileItem { FilePath = letter, FileName = "letter.txt", FileSize = 9 });
        vm.TranslateCommand.Execute(null);
        await Until(() => vm.TranslationHistory.Count == 2);

        Assert.Contains("Good morning", vm.TranslationHistory[1].TranslatedText);
        Assert.Equal("English → French", vm.TranslationHistory[1].LanguagePair);
        Assert.Contains("letter.txt (9 bytes)", vm.TranslatedText);
    }

    [Fact]
    public async Task TextTranslator_SendsNothingWithoutTextOrFiles()
    {
        Start("AITextTranslator", fixture.BaseUrl);
        AppGlobalSettings.LanguagesApiHost = DeadHost;
        var vm = IOC.Container.GetInstance<AITextTranslatorPageViewModel>();
        await Until(() => vm.SourceLanguages.Count > 0);

        vm.SourceText = "   ";
        vm.TranslateCommand.Execute(null);
        // There is nothing to wait for when nothing should happen, so a fixed 300 ms pause gives a
        // stray send time to appear in the history.
        await Task.Delay(300);

        Assert.False(vm.CanTranslate);
        Assert.Empty(vm.TranslationHistory);
    }

    [Fact]
    public async Task OCR_ListsTheServicesLanguagesAndReadsImages()
    {
        Start("AIOCR", fixture.BaseUrl);
        var ocr = IOC.Container.GetInstance<IOCRServiceFactory>().Create();
        var receipt = TempFile("receipt.png", bytes: Png);
        // These are the same bytes plus ten zeros under a .jpg name. The expected size is
        // Png.Length + 10, so each answer is tied to its own file.
        var scan = TempFile("scan.jpg", bytes: Png.Concat(new byte[10]).ToArray());

        var languages = await ocr.GetSupportedLanguagesAsync();
        var first = await ocr.ExtractTextFromImageAsync(receipt, "fr");
        var second = await ocr.ExtractTextFromImageAsync(scan, "de");

        Assert.True(languages.Length > 20 && languages.Contains("fr"));
        Assert.Contains($"receipt.png ({Png.Length} bytes)", first);
        Assert.Contains($"scan.jpg ({Png.Length + 10} bytes)", second);
        await Assert.ThrowsAsync<FileNotFoundException>(() => ocr.ExtractTextFromImageAsync(receipt + ".missing.png"));
    }

    [Fact]
    public async Task ImageQnA_AnswersQuestionsAboutThePickedImage()
    {
        Start("AIImageQnA", fixture.BaseUrl);
        var vm = IOC.Container.GetInstance<AIImageQnAPageViewModel>();
        vm.SelectedImagePath = TempFile("photo.png", bytes: Png);

        vm.Question = "What colour is it?";
        vm.AskQuestionCommand.Execute(null);
        // Each ask adds two entries, the question and the reply, so counts 2 and 4 mark the first
        // and second answers.
        await Until(() => vm.Conversation.Count == 2);
        vm.Question = "Is it square?";
        vm.AskQuestionCommand.Execute(null);
        await Until(() => vm.Conversation.Count == 4);

        Assert.Equal("Answer", vm.Conversation[1].Role);
        Assert.Contains($"photo.png ({Png.Length} bytes)", vm.Conversation[1].Content);
        Assert.Contains("Is it square?", vm.Conversation[3].Content);
    }

    [Fact]
    public async Task ImageQnA_RefusesAFileThatIsNotAnImage()
    {
        Start("AIImageQnA", fixture.BaseUrl);
        var vm = IOC.Container.GetInstance<AIImageQnAPageViewModel>();
        vm.SelectedImagePath = TempFile("notes.txt");

        vm.Question = "What is in it?";
        vm.AskQuestionCommand.Execute(null);
        // A file that is not an image is not thrown out of the command. It shows up as an "Error"
        // entry, which still makes the count 2.
        await Until(() => vm.Conversation.Count == 2);

        Assert.Equal("Error", vm.Conversation[1].Role);
        Assert.Contains("Invalid image file type: .txt", vm.Conversation[1].Content);
    }

    [Fact]
    public async Task AskTube_ChecksTheLinkThenAnswersQuestionsAboutTheVideo()
    {
        Start("AIAskTube", fixture.BaseUrl);
        var vm = IOC.Container.GetInstance<AIAskTubePageViewModel>();
        vm.YouTubeUrl = "https://www.youtube.com/watch?v=dQw4w9WgXcQ";
        vm.LoadVideoCommand.Execute(null);
        await Until(() => vm.IsVideoLoaded);

        vm.CurrentQuestion = "What is the song about?";
        vm.AskQuestionCommand.Execute(null);
        await Until(() => vm.ChatMessages.Count == 2);
        vm.CurrentQuestion = "Who sings it?";
        vm.AskQuestionCommand.Execute(null);
        await Until(() => vm.ChatMessages.Count == 4);

        Assert.Contains("What is the song about?", vm.ChatMessages[1].Content);
        Assert.Contains("Who sings it?", vm.ChatMessages[3].Content);
    }

    [Fact]
    public async Task AskTube_RefusesALinkThatIsNotYouTubeAndQuestionsBeforeLoading()
    {
        Start("AIAskTube", fixture.BaseUrl);
        var vm = IOC.Container.GetInstance<AIAskTubePageViewModel>();
        vm.YouTubeUrl = "https://example.org/video.mp4";
        vm.LoadVideoCommand.Execute(null);
        // The link is refused without loading, so the test waits for both busy flags to clear
        // rather than for IsVideoLoaded.
        await Until(() => !vm.IsProcessing && !vm.IsBusy);

        Assert.False(vm.IsVideoLoaded);
        var service = IOC.Container.GetInstance<IAIAskTubeService>();
        // Asking through the service with no video loaded throws, even for a youtu.be link.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.AskQuestionAsync("https://youtu.be/abc", "Why?"));
    }

    [Fact]
    public async Task AssistantMax_AnswersAndSendsTheConversationSoFar()
    {
        Start("AssistantMax", fixture.BaseUrl);
        var vm = IOC.Container.GetInstance<AssistantMaxChatPageViewModel>();

        vm.UserInput = "Plan a trip to Lisbon";
        vm.SendMessageCommand.Execute(null);
        await Until(() => vm.ConversationHelper.MessageCount == 2 && !vm.IsBusy);
        // A blank input sends nothing, so the next real message is the third.
        vm.UserInput = "   ";
        vm.SendMessageCommand.Execute(null);
        vm.UserInput = "Add a day in Sintra";
        vm.SendMessageCommand.Execute(null);
        await Until(() => vm.ConversationHelper.MessageCount == 4);

        var messages = vm.ConversationHelper.GetMessages();
        // Each reply echoes how many messages were sent. "1 message" and then "3 messages" show
        // that the whole conversation so far goes along, with the history attached as a file.
        Assert.Contains("Plan a trip to Lisbon (1 message", messages[1].Content);
        Assert.Contains("Add a day in Sintra (3 messages, files: conversation_history.txt", messages[3].Content);
    }
}
