using dalnefen.Toolkit14;
using System.Diagnostics;
using System.Text;
using System.Text.Json;
using WhisperUI.Models;

namespace WhisperUI.Services;

/// <summary>
/// AI Cocktails Service implementation for cocktail recipes and tasting notes.
/// </summary>
public class AICocktailsService : IAICocktailsService
{
    private readonly ICustomEvent customEvent;
    private readonly IChatbotService chatbotService;
    
    // Unified conversation helper for consistent chat handling
    private readonly AIConversationHelper conversationHelper;
    
    // Cache for loaded cocktails
    private List<CocktailItem> _cachedCocktails;
    private string _cocktailsBasePath;
    
    private const string COCKTAIL_SYSTEM_PROMPT = @"You are an expert bartender and mixologist AI assistant. You have deep knowledge of cocktail history, ingredients, techniques, and flavor profiles.

CURRENT COCKTAIL CONTEXT:
{0}

GUIDELINES:
- Be enthusiastic and knowledgeable about cocktails
- Provide specific, actionable advice
- Include measurements when discussing recipes
- Suggest variations and substitutions when relevant
- Keep responses concise but informative (2-4 sentences unless more detail needed)
- Use appropriate emojis sparingly for engagement 🍸";

    public AICocktailsService(ICustomEvent customEvent, IChatbotService chatbotService)
    {
        this.customEvent = customEvent;
        this.chatbotService = chatbotService;
        
        // Initialize unified conversation helper
        conversationHelper = new AIConversationHelper("Write your response into output.txt and upload it using the MCP tool.");
    }

    #region Data Loading and Localization Key Generation

    const string KeyPrefix = "AICocktails_";

    /// <summary>
    /// Wraps an image key extracted from JSON (e.g., "cocktail.modern_classic.name") 
    /// so it combines with file paths correctly when ViewModel appends "_512" or "_100".
    /// </summary>
    /// <returns>Full wrapped key (e.g., "AICocktails_modern_classic_name")</returns>
    internal static string WrapImageKey(string jsonKey)
    {
        return KeyPrefix + jsonKey?
            .Replace("cocktail.", "")
            .Replace("ingredient.", "");
    }

    /// <summary>
    /// Wraps a text key for localization, prefixing with "AICocktails_"
    /// so it matches the C# class property name.
    /// </summary>
    /// <returns>Wrapped key (e.g., "AICocktails_modern_classic.tasting_note")</returns>
    internal static string WrapTextKey(string jsonKey)
    {
        return KeyPrefix + jsonKey
            .Replace("cocktail.", "")
            .Replace("ingredient.", "");
    }

    /// <summary>
    /// Loads all cocktails from the outputs folder.
    /// </summary>
    public async Task<List<CocktailItem>> LoadAllCocktailsAsync()
    {
        // Return cached data if available
        if (_cachedCocktails != null)
        {
            return _cachedCocktails;
        }

        var cocktails = new List<CocktailItem>();

        try
        {
            string basePath = GetCocktailsBasePath();

            if (string.IsNullOrEmpty(basePath) || !Directory.Exists(basePath))
            {
                Debug.WriteLine($"Cocktails outputs folder not found: {basePath}");
                return cocktails;
            }

            // Get all cocktail folders
            string[] cocktailFolders = Directory.GetDirectories(basePath);
            Debug.WriteLine($"Found {cocktailFolders.Length} cocktail folders");

            foreach (string folder in cocktailFolders)
            {
                try
                {
                    var cocktail = await LoadCocktailFromFolderAsync(folder);
                    if (cocktail != null)
                    {
                        cocktails.Add(cocktail);
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine($"Error loading cocktail from {folder}: {ex.Message}");
                }
            }

            // Sort by title
            cocktails = cocktails.OrderBy(c => c.Title).ToList();

            // Cache the results
            _cachedCocktails = cocktails;

            // Only generate localization keys when debugger is attached
            if (System.Diagnostics.Debugger.IsAttached)
            {
                _ = Task.Run(() => GenerateLocalizationKeysAsync(basePath));
            }

            Debug.WriteLine($"Loaded {cocktails.Count} cocktails successfully");
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            Debug.WriteLine($"Error loading cocktails: {ex.Message}");
        }

        return cocktails;
    }

    /// <summary>
    /// Loads a single cocktail from its folder's metadata.json.
    /// </summary>
    private async Task<CocktailItem> LoadCocktailFromFolderAsync(string folderPath)
    {
        string metadataPath = Path.Combine(folderPath, "metadata.json");

        if (!File.Exists(metadataPath))
        {
            Debug.WriteLine($"metadata.json not found in: {folderPath}");
            return null;
        }

        string json = await File.ReadAllTextAsync(metadataPath);
        var metadata = JsonSerializer.Deserialize<CocktailMetadata>(json);

        if (metadata == null)
        {
            return null;
        }

        // Create CocktailItem with wrapped localization keys
        var cocktail = new CocktailItem
        {
            Id = metadata.Id,
            Version = metadata.Version,
            TitleKey = WrapImageKey(metadata.Title?.Key),
            TastingNoteKey = WrapImageKey(metadata.TastingNote?.Key),
            HistoryKey = WrapImageKey(metadata.History?.Key),
            InstructionsKey = WrapImageKey(metadata.Instructions?.Key),
            FolderPath = folderPath,
            FrontHorizontalPath = Path.Combine(folderPath, "front_horizontal.png"),
            FrontVerticalPath = Path.Combine(folderPath, "front_vertical.png"),
            BackHorizontalPath = Path.Combine(folderPath, "back_horizontal.png"),
            BackVerticalPath = Path.Combine(folderPath, "back_vertical.png"),
        };

        // Map ingredients with wrapped localization keys
        if (metadata.Ingredients != null)
        {
            cocktail.Ingredients = metadata.Ingredients
                .Select(i => new CocktailIngredient
                {
                    NameKey = WrapImageKey(i.Item?.Key),
                    NoteKey =  (!String.IsNullOrEmpty(i.Note)) ? WrapImageKey(i.Key + ".note") : null,
                    Amount = i.Amount,
                    Unit = i.Unit,
                    MetricAmount = i.Metric?.Amount,
                    MetricUnit = i.Metric?.Unit
                })
                .ToList();
        }

        return cocktail;
    }

    /// <summary>
    /// Gets the base path for cocktail data based on platform and debug mode.
    /// Uses NativeResource.appxFolder which handles:
    /// - macOS debug: local resources.shared/cocktail/outputs
    /// - macOS release: {app}.app/Assets/models/cocktail/outputs
    /// - iOS release: {app}/Assets/cocktail/outputs
    /// </summary>
    private string GetCocktailsBasePath()
    {
        if (!string.IsNullOrEmpty(_cocktailsBasePath))
        {
            return _cocktailsBasePath;
        }

        string appxFolder = NativeResource.appxFolder;
        System.Diagnostics.Debug.WriteLine($"Cocktails appxFolder: {appxFolder}");

        // macOS debug mode: Try dev path first, then app bundle
        if (AppGlobalSettings.IsSkiaMacOSApp)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                string macDevPath = Path.Combine(
                    "/Users/devuser/Documents/GitHub/WhisperUI/resources.shared",
                    "cocktail", "outputs");

                if (Directory.Exists(macDevPath))
                {
                    _cocktailsBasePath = macDevPath;
                    return _cocktailsBasePath;
                }
            }

            // macOS release path (inside .app bundle)
            string macBundlePath = Path.Combine(appxFolder, "Assets", "models", "cocktail", "outputs");

            if (Directory.Exists(macBundlePath))
            {
                _cocktailsBasePath = macBundlePath;
                return _cocktailsBasePath;
            }
        }
        // iOS/Android: Assets deployed at app root/Assets/
        // NativeResource.appxFolder returns the app's root directory
        string[] possiblePaths = new[]
        {
            Path.Combine(appxFolder, "cocktail", "outputs"),
            Path.Combine(appxFolder, "Assets", "cocktail", "outputs"),
        };

        foreach (string path in possiblePaths)
        {
            if (Directory.Exists(path))
            {
                _cocktailsBasePath = path;
                return _cocktailsBasePath;
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the count of available cocktails (for debugging).
    /// </summary>
    public int GetCocktailCount()
    {
        // Use cached count if available
        if (_cachedCocktails != null)
        {
            return _cachedCocktails.Count;
        }

        string basePath = GetCocktailsBasePath();

        if (string.IsNullOrEmpty(basePath) || !Directory.Exists(basePath))
        {
            return 0;
        }

        return Directory.GetDirectories(basePath).Length;
    }

    #endregion

    #region Automatic Localization Key Generation

    /// <summary>
    /// Generates localization keys from cocktail metadata JSON files and writes them to LocalizationUI.cs.
    /// Collects UI text keys (cocktail titles, tasting notes, etc.) and ingredient keys.
    /// </summary>
    private async Task GenerateLocalizationKeysAsync(string basePath)
    {
        try
        {
            var cocktailFolders = Directory.GetDirectories(basePath);
            var keys = new List<(string key, string defaultValue)>();

            foreach (var folder in cocktailFolders)
            {
                var metadataPath = Path.Combine(folder, "metadata.json");
                if (!File.Exists(metadataPath))
                    continue;

                var json = await File.ReadAllTextAsync(metadataPath);
                var metadata = JsonSerializer.Deserialize<CocktailMetadata>(json);

                if (metadata == null)
                    continue;

                // Collect UI text keys
                if (metadata.Title != null)
                    keys.Add((key: WrapTextKey(metadata.Title.Key), defaultValue: metadata.Title.Default));
                if (metadata.TastingNote != null)
                    keys.Add((key: WrapTextKey(metadata.TastingNote.Key), defaultValue: metadata.TastingNote.Default));
                if (metadata.History != null)
                    keys.Add((key: WrapTextKey(metadata.History.Key), defaultValue: metadata.History.Default));
                if (metadata.Instructions != null)
                    keys.Add((key: WrapTextKey(metadata.Instructions.Key), defaultValue: metadata.Instructions.Default));

                // Collect image keys and ingredient keys
                if (metadata.Ingredients != null)
                {
                    foreach (var ingredient in metadata.Ingredients)
                    {
                        // Image key for the ingredient
                        if (!string.IsNullOrEmpty(ingredient.Key) && ingredient.Item != null)
                            keys.Add((key: WrapTextKey(ingredient.Key), defaultValue: ingredient.Item.Default));
                        // Ingredient name key (for UI display)
                        if (ingredient.Item != null)
                            keys.Add((key: WrapTextKey(ingredient.Item.Key), defaultValue: ingredient.Item.Default));
                        // Ingredient note key
                        if (!string.IsNullOrEmpty(ingredient.Note) && !string.IsNullOrEmpty(ingredient.Key))
                            keys.Add((key: WrapTextKey(ingredient.Key + ".note"), defaultValue: ingredient.Note));
                    }
                }
            }

            // Deduplicate keys and sort for consistency
            keys = keys
                .DistinctBy(k => k.key)
                .OrderBy(k => k.key)
                .ToList();

            // Generate the localization block
            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine("        // ========== AUTO-GENERATED COCKTAIL LOCALIZATION KEYS ==========");
            sb.AppendLine("        // Generated from cocktail metadata JSON files. DO NOT EDIT MANUALLY.");
            sb.AppendLine("        // This block is regenerated when the app launches with debugger attached.");
            sb.AppendLine();

            foreach (var (key, defaultValue) in keys)
            {
                // Convert key to PascalCase property name
                var propertyName = ConvertKeyToPropertyName(key);
                // Escape the default value but keep it readable
                var escapedValue = defaultValue
                    .Replace("\\", "\\\\")
                    .Replace("\r\n", " ")
                    .Replace("\n", " ")
                    .Replace("\r", " ")
                    .Replace("\"", "'");

                sb.AppendLine($"        public static ITranslatable {propertyName} => new SetttingsGroup.Translatable {{ Key = \"{key}\", DisplayName = \"{escapedValue}\" }};");
            }

            sb.AppendLine();
            sb.AppendLine("        // ========== END AUTO-GENERATED COCKTAIL LOCALIZATION KEYS ==========");

            var generatedBlock = sb.ToString();

            // Find the LocalizationUI.cs file
            var localizationFilePath = FindLocalizationUIPath();
            if (string.IsNullOrEmpty(localizationFilePath))
            {
                System.Diagnostics.Debug.WriteLine("Could not find LocalizationUI.cs file");
                return;
            }

            // Read the existing file
            var content = await File.ReadAllTextAsync(localizationFilePath);

            // Remove existing auto-generated block if present
            var startMarker = "// ========== AUTO-GENERATED COCKTAIL LOCALIZATION KEYS ==========";
            var endMarker = "// ========== END AUTO-GENERATED COCKTAIL LOCALIZATION KEYS ==========";

            var startIndex = content.IndexOf(startMarker);
            var endIndex = content.IndexOf(endMarker);

            string updatedContent;

            if (startIndex >= 0 && endIndex >= 0)
            {
                // Replace existing block
                var beforeBlock = content.Substring(0, startIndex).TrimEnd();
                var afterBlock = content.Substring(endIndex + endMarker.Length);
                updatedContent = beforeBlock + generatedBlock + afterBlock;
            }
            else
            {
                // Insert before the closing brace of the class
                var lastBraceIndex = content.LastIndexOf("    }");
                if (lastBraceIndex > 0)
                {
                    updatedContent = content.Substring(0, lastBraceIndex) + generatedBlock + content.Substring(lastBraceIndex);
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("Could not find insertion point in LocalizationUI.cs");
                    return;
                }
            }

            // Write the updated file
            await File.WriteAllTextAsync(localizationFilePath, updatedContent);
            System.Diagnostics.Debug.WriteLine($"Updated LocalizationUI.cs with {keys.Count} cocktail localization keys");
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"Error generating localization keys: {ex.Message}");
        }
    }

    /// <summary>
    /// Converts a localization key to a PascalCase property name.
    /// The "AICocktails_" prefix is kept as is; the rest is converted segment by segment.
    /// Example: "AICocktails_modern_classic.tasting_note" -> "AICocktails_ModernClassic_TastingNote"
    /// </summary>
    private string ConvertKeyToPropertyName(string key)
    {

        if (key.StartsWith(KeyPrefix)) {
            var k1 = key.Substring(KeyPrefix.Length);
            return KeyPrefix + ConvertKeyPartToPropertyName(k1);
        }
        else
        {
            return ConvertKeyPartToPropertyName(key);
        }
    }

    private string ConvertKeyPartToPropertyName(string keyPart)
    {
        // Split by dots and convert each segment to PascalCase
        var segments = keyPart.Split('.');
        var sb = new StringBuilder();


        foreach (var segment in segments)
        {
            // Split by underscores and capitalize each word
            var words = segment.Split('_');
            foreach (var word in words)
            {
                if (!string.IsNullOrEmpty(word))
                {
                    sb.Append(char.ToUpper(word[0]));
                    if (word.Length > 1)
                    {
                        sb.Append(word.Substring(1));
                    }
                }
            }
            sb.Append('_');
        }

        // Remove trailing underscore
        if (sb.Length > 0) sb.Length--;

        return sb.ToString();
    }

    /// <summary>
    /// Attempts to find the LocalizationUI.cs file by searching common paths.
    /// </summary>
    private string FindLocalizationUIPath()
    {
        var possiblePaths = new[]
        {
            // Common paths relative to app execution
            @"F:\GitHub\WhisperUI\Platform.Shared\LocalizationUI.cs",
            Path.Combine(NativeResource.appxFolder, "..", "..", "..", "..", "Platform.Shared", "LocalizationUI.cs"),
        };

        foreach (var path in possiblePaths)
        {
            if (File.Exists(path))
            {
                return path;
            }
        }

        return null;
    }

    #endregion

    #region Conversation

    /// <summary>
    /// Asks the AI about a specific cocktail.
    /// </summary>
    /// <param name="question">User's question</param>
    /// <param name="cocktail">The selected cocktail</param>
    public async Task<string> AskAboutCocktailAsync(string question, CocktailItem cocktail)
    {
        using var op = customEvent.StartOp(nameof(AICocktailsService) + "_" + nameof(AskAboutCocktailAsync));
        try
        {
            if (string.IsNullOrWhiteSpace(question))
            {
                return "Please ask me something about this cocktail! 🍸";
            }

            // Add user message to unified conversation history
            conversationHelper.AddMessage("user", question);

            // Build cocktail context
            string cocktailContext = cocktail?.BuildAIContext() ?? "No cocktail selected.";
            string systemMessage = string.Format(COCKTAIL_SYSTEM_PROMPT, cocktailContext);

            // Build attachments using unified helper
            var attachments = await conversationHelper.BuildAttachments(excludeIndex: null, maxHistoryMessages: 20);

            // Build current message using AIConversationHelper
            string contextPrompt = attachments.Count > 0 
                ? "Previous conversation history is attached for context.\n\nQuestion: " + question
                : question;
            
            string currentMessage = conversationHelper.BuildUserMessageWithInstruction(contextPrompt, null);
            
            XamarinExtension.AddUpdate(op, "message_length", currentMessage.Length.ToString());
            XamarinExtension.AddUpdate(op, "attachments_count", attachments.Count.ToString());

            // Call the chatbot service with attachments
            string response = await this.chatbotService.SendCompletionAsync(
                currentMessage,
                systemMessage,
                attachments: attachments,
                requestJsonFormat: true);

            if (!string.IsNullOrWhiteSpace(response))
            {
                XamarinExtension.AddUpdate(op, "response_length", response.Length.ToString());
                // Add assistant response to unified conversation history
                conversationHelper.AddMessage("assistant", response);
                return response;
            }

            return "I couldn't generate a response. Please try again!";
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            Debug.WriteLine($"Cocktail AI question error: {ex.Message}");

            // Record error in conversation history
            conversationHelper.AddMessage("system", "Error: " + ex.Message);

            return $"Sorry, I encountered an error: {ex.Message}";
        }
    }

    /// <summary>
    /// Asks a general cocktail question.
    /// </summary>
    public async Task<string> AskGeneralQuestionAsync(string question, string context)
    {
        using var op = customEvent.StartOp(nameof(AICocktailsService) + "_" + nameof(AskGeneralQuestionAsync));
        try
        {
            if (string.IsNullOrWhiteSpace(question))
            {
                return "Please ask me something about cocktails! 🍸";
            }

            string systemMessage = string.Format(COCKTAIL_SYSTEM_PROMPT, context ?? "General cocktail knowledge.");

            return await this.chatbotService.SendCompletionAsync(
                question,
                systemMessage,
                null,
                requestJsonFormat: true) ?? "I couldn't generate a response. Please try again!";
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            return $"Sorry, I encountered an error: {ex.Message}";
        }
    }
    #endregion
}
