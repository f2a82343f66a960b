using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WhisperUI.Models;

namespace WhisperUI.Services;

/// <summary>
/// Question and answer over documents (PDF, DOCX, XLSX, PPTX); implemented by <see cref="DocumentQnAServiceBase"/>.
/// </summary>
public interface IDocumentQnAService
{
    AIConversationHelper ConversationHelper { get; }

    Task<string> AskQuestionAsync(List<string> documentFilePaths, string question);
}

public interface IAIPDFQnAService : IDocumentQnAService
{
}

public interface IAIDOCXQnAService : IDocumentQnAService
{
}

public interface IAIXLSXQnAService : IDocumentQnAService
{
}

public interface IAIPPTXQnAService : IDocumentQnAService
{
}

public interface IAIPDFGeneratorService
{
    Task<byte[]> GeneratePDFAsync(List<string> inputFilePaths, string generationInstructions, string outputFileName);
}

public interface IAIDOCXGeneratorService
{
    Task<byte[]> GenerateDOCXAsync(List<string> inputFilePaths, string generationInstructions, string outputFileName);
}

public interface IAIXLSXGeneratorService
{
    Task<byte[]> GenerateXLSXAsync(List<string> inputFilePaths, string generationInstructions, string outputFileName);
}

public interface IAIPPTXGeneratorService
{
    Task<byte[]> GeneratePPTXAsync(List<string> inputFilePaths, string generationInstructions, string outputFileName);
}

public interface IAIImageQnAService
{
    Task<string> AskQuestionAsync(string imagePath, string question);

    void ClearConversation();

    int GetMessageCount();
}

public interface IAIPowerShellService
{
    AIConversationHelper ConversationHelper { get; }

    Task<string> GeneratePowerShellCommandAsync(string userPrompt, List<(string role, string content)>? chatHistory = null);

    Task<(int exitCode, string output, bool hasErrors)> ExecutePowerShellCommandAsync(string command, bool runAsAdmin = false, Action<string, bool>? onOutput = null);
}

public interface IAISSHService
{
    AIConversationHelper ConversationHelper { get; }

    bool IsConnected { get; }

    Task<bool> ConnectAsync(string host, int port, string username, string password);

    Task DisconnectAsync();

    Task<(int exitCode, string output, bool hasErrors)> ExecuteRemoteCommandAsync(string command, Action<string, bool>? onOutput = null);

    Task<string> GenerateSSHCommandAsync(string userPrompt, string? sshHost = null, List<(string role, string content)>? chatHistory = null, bool isConnectedToRemote = false);
}

public interface IAIFFmpegService
{
    AIConversationHelper ConversationHelper { get; }

    /// <summary>
    /// Asks the AI for an ffmpeg command that does what <paramref name="userPrompt"/> asks with the media file.
    /// </summary>
    /// <param name="inputFilePath">The media file the command works on</param>
    /// <param name="mediaInfoJson">ffprobe information of the media file, as JSON</param>
    /// <param name="userPrompt">What the user wants done</param>
    Task<string> GenerateFFmpegCommandAsync(string inputFilePath, string mediaInfoJson, string userPrompt);

    /// <summary>
    /// Runs a generated ffmpeg command; reports progress (0-100) and status text; returns the exit code and the output file.
    /// </summary>
    Task<(int exitCode, string outputPath)> ExecuteFFmpegCommandAsync(string command, string mediaInfoJson, Action<double>? onProgress = null, Action<string>? onStatus = null);
}

public interface IAIAskTubeService
{
    AIConversationHelper ConversationHelper { get; }

    Task<VideoInfo> LoadVideoAsync(string youtubeUrl);

    Task<string> AskQuestionAsync(string youtubeUrl, string question);
}

public interface IAIPhotoOpsService
{
    AIConversationHelper ConversationHelper { get; }

    Task<PhotoOpsResult> ProcessImagesAsync(List<string> imageFilePaths, string userPrompt, string? sessionId = null, CancellationToken cancellationToken = default);
}

public interface IAICocktailsService
{
    Task<List<CocktailItem>> LoadAllCocktailsAsync();

    Task<string> AskAboutCocktailAsync(string question, CocktailItem cocktail);
}

public interface IAICurrencyAIService
{
    Task<string> AskCurrencyQuestionAsync(string question, string currencyContext);

    Task<string> GetCurrencyInsightAsync(string fromCurrency, string toCurrency, double rate);
}

public interface ICurrencyService
{
    Task<List<CurrencyRowItem>> GetAllCurrenciesAsync();

    Task<ExchangeRateInfo> GetExchangeRatesAsync();
}

public interface IAISQLQueryBuilderService
{
    AIConversationHelper ConversationHelper { get; }

    Task<string> GenerateSQLAsync(string naturalLanguageQuery, string queryType, Dictionary<string, List<string>> schema, DatabaseProviders.DatabaseType databaseType = DatabaseProviders.DatabaseType.MSSQL);

    Task<string> ExplainSQLAsync(string sqlQuery, DatabaseProviders.DatabaseType databaseType = DatabaseProviders.DatabaseType.MSSQL);
}

/// <summary>
/// Text recognition in images; implemented by <see cref="AIOCRService"/> (remote AI) and <see cref="TesseractOCRService"/> (local).
/// </summary>
public interface IOCRService
{
    Task<string> ExtractTextFromImageAsync(string imagePath, string language = "eng");

    Task<string> ExtractTextFromImageBytesAsync(byte[] imageBytes, string fileName, string language = "eng");

    Task<bool> IsLanguageSupportedAsync(string languageCode);

    Task<string[]> GetSupportedLanguagesAsync();
}

/// <summary>
/// Gives the OCR engine of the AI OCR app.
/// </summary>
public interface IOCRServiceFactory
{
    IOCRService Create();
}

/// <summary>
/// The AI OCR app reads text with the remote AI (<see cref="AIOCRService"/>).
/// </summary>
public class OCRServiceFactory : IOCRServiceFactory
{
    private readonly dalnefen.Toolkit14.ICustomEvent customEvent;
    private readonly IChatbotService chatbotService;
    private IOCRService service;

    public OCRServiceFactory(dalnefen.Toolkit14.ICustomEvent customEvent, IChatbotService chatbotService)
    {
        this.customEvent = customEvent;
        this.chatbotService = chatbotService;
    }

    public IOCRService Create()
    {
        return service ??= new AIOCRService(customEvent, chatbotService);
    }
}
