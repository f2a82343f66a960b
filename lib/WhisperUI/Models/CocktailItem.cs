/*
 * Models a cocktail card and the metadata.json it is built from. CocktailMetadata and its nested
 * classes mirror the JSON for System.Text.Json. CocktailItem keeps localization keys, image paths
 * and ingredients, and translates the keys each time a text property is read. Its view state and
 * images raise PropertyChanged through Set, and only when the value actually changes. Images stay
 * null until LoadImagesAsync fills them. BuildAIContext and the ingredient display text reuse the
 * same translated texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;

namespace WhisperUI.Models;

/// <summary>
/// One cocktail card of the AI Cocktails Essentials app, read by <see cref="Services.AICocktailsService"/> from
/// cocktail/outputs/&lt;name&gt;/metadata.json plus the four card images beside it. The texts are localization keys
/// ("AICocktails_tom_collins.title", see LocalizationUI) translated on display.
/// </summary>
public class CocktailItem : INotifyPropertyChanged
{
    /// <summary>
    /// The card view state sits behind Set so bindings see every flip, selection, visibility and
    /// opacity change.
    /// </summary>
    bool _isFlipped;
    bool _isSelected;
    /// <summary>
    /// Cards start visible and fully opaque (_opacity = 1) until the UI changes them.
    /// </summary>
    bool _isVisible = true;
    double _opacity = 1;
    ImageSource _frontHorizontalImage;
    ImageSource _frontVerticalImage;
    ImageSource _backHorizontalImage;
    ImageSource _backVerticalImage;

    public event PropertyChangedEventHandler PropertyChanged;

    public string Id { get; set; }

    public string Version { get; set; }

    public string TitleKey { get; set; }

    public string TastingNoteKey { get; set; }

    public string HistoryKey { get; set; }

    public string InstructionsKey { get; set; }

    public string FolderPath { get; set; }

    public string FrontHorizontalPath { get; set; }

    public string FrontVerticalPath { get; set; }

    public string BackHorizontalPath { get; set; }

    public string BackVerticalPath { get; set; }

    public List<CocktailIngredient> Ingredients { get; set; } = new();

    /// <summary>
    /// Title falls back to Id and then to an empty string, so it is never null. The other text
    /// properties return null when the key is missing or translates to an empty string.
    /// </summary>
    public string Title => Text(TitleKey) ?? Id ?? string.Empty;

    public string TastingNote => Text(TastingNoteKey);

    public string History => Text(HistoryKey);

    public string Instructions => Text(InstructionsKey);

    /// <summary>
    /// Picks singular or plural from the count: 1 gives "1 ingredient", 0 gives "0 ingredients", 3
    /// gives "3 ingredients".
    /// </summary>
    public string IngredientCountText => Ingredients.Count == 1 ? "1 ingredient" : $"{Ingredients.Count} ingredients";

    /// <summary>
    /// One line per ingredient: "• 50 ml Gin (note)".
    /// </summary>
    public string IngredientsDisplayText => string.Join(Environment.NewLine, Ingredients.Select(i => "• " + i.DisplayText));

    /// <summary>
    /// The back of the card is shown.
    /// </summary>
    public bool IsFlipped { get => _isFlipped; set => Set(ref _isFlipped, value); }

    public bool IsSelected { get => _isSelected; set => Set(ref _isSelected, value); }

    public bool IsVisible { get => _isVisible; set => Set(ref _isVisible, value); }

    public double Opacity { get => _opacity; set => Set(ref _opacity, value); }

    public ImageSource FrontHorizontalImage { get => _frontHorizontalImage; private set => Set(ref _frontHorizontalImage, value); }

    public ImageSource FrontVerticalImage { get => _frontVerticalImage; private set => Set(ref _frontVerticalImage, value); }

    public ImageSource BackHorizontalImage { get => _backHorizontalImage; private set => Set(ref _backHorizontalImage, value); }

    public ImageSource BackVerticalImage { get => _backVerticalImage; private set => Set(ref _backVerticalImage, value); }

    /// <summary>
    /// Loads the card images that exist in the cocktail folder (call on the UI thread).
    /// </summary>
    public Task LoadImagesAsync()
    {
        // ??= skips slots that already hold an image, so a repeated call does no reloading but
        // retries paths that had no file before. All work runs synchronously, and the method
        // returns an already completed task.
        FrontHorizontalImage ??= Load(FrontHorizontalPath);
        FrontVerticalImage ??= Load(FrontVerticalPath);
        BackHorizontalImage ??= Load(BackHorizontalPath);
        BackVerticalImage ??= Load(BackVerticalPath);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The cocktail described for the AI bartender: name, tasting note, ingredients, instructions and history.
    /// </summary>
    public string BuildAIContext()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"Cocktail: {Title}");
        if (!string.IsNullOrEmpty(TastingNote))
        {
            sb.AppendLine($"Tasting note: {TastingNote}");
        }
        if (Ingredients.Count > 0)
        {
            sb.AppendLine("Ingredients:");
            foreach (var ingredient in Ingredients)
            {
                sb.AppendLine("- " + ingredient.DisplayText);
            }
        }
        if (!string.IsNullOrEmpty(Instructions))
        {
            sb.AppendLine($"Instructions: {Instructions}");
        }
        if (!string.IsNullOrEmpty(History))
        {
            sb.AppendLine($"History: {History}");
        }
        // TrimEnd drops the newline left by the last AppendLine. Sections with empty text and an
        // empty ingredient list are left out entirely.
        return sb.ToString().TrimEnd();
    }

    public override string ToString() => Title;

    /// <summary>
    /// Shared with CocktailIngredient so that every model text treats a null or empty key, or an
    /// empty translation, as null.
    /// </summary>
    internal static string Text(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }
        var text = key.Translate();
        return string.IsNullOrEmpty(text) ? null : text;
    }

    static ImageSource Load(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return null;
        }
        // The path is made absolute because constructing a Uri from a relative path throws.
        // Missing or empty paths return null earlier, so the card shows no image instead of
        // failing.
        return new BitmapImage(new Uri(Path.GetFullPath(path)));
    }

    void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        // Uses the default comparer for T, so assigning an equal value raises no event and bound
        // views are not refreshed needlessly.
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return;
        }
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/// <summary>
/// One ingredient of a <see cref="CocktailItem"/>; name and note are localization keys.
/// </summary>
public class CocktailIngredient
{
    public string NameKey { get; set; }

    public string NoteKey { get; set; }

    public double? Amount { get; set; }

    public string Unit { get; set; }

    public double? MetricAmount { get; set; }

    public string MetricUnit { get; set; }

    public string Name => CocktailItem.Text(NameKey);

    public string Note => CocktailItem.Text(NoteKey);

    /// <summary>
    /// "50 ml Gin (note)"; the metric amount is preferred when present.
    /// </summary>
    public string DisplayText
    {
        get
        {
            // Metric values win only when MetricAmount is set. For example, Metric 50 "ml" with
            // Amount 1.5 "oz" and Name "Gin" gives "50 ml Gin". The unit always comes from the
            // same pair as the amount.
            var amount = MetricAmount ?? Amount;
            var unit = MetricAmount != null ? MetricUnit : Unit;
            // Without any amount, only the unit and name are used, e.g. Unit "dash" and Name
            // "Bitters" give "dash Bitters".
            var text = amount != null ? $"{amount} {unit} {Name}" : $"{unit} {Name}";
            // Trim removes the spaces left by a null unit or name, e.g. no amount and a null unit
            // give " Gin", which trims to "Gin".
            text = text.Trim();
            // The note is appended in parentheses only when it translates to non-empty text.
            return string.IsNullOrEmpty(Note) ? text : $"{text} ({Note})";
        }
    }
}

/// <summary>
/// The metadata.json of a cocktail folder.
/// </summary>
public class CocktailMetadata
{
    /// <summary>
    /// The JsonPropertyName attributes map the file's snake_case names, such as tasting_note, onto
    /// these properties.
    /// </summary>
    [JsonPropertyName("id")]
    public string Id { get; set; }

    [JsonPropertyName("version")]
    public string Version { get; set; }

    [JsonPropertyName("title")]
    public CocktailText Title { get; set; }

    [JsonPropertyName("tasting_note")]
    public CocktailText TastingNote { get; set; }

    [JsonPropertyName("history")]
    public CocktailText History { get; set; }

    [JsonPropertyName("instructions")]
    public CocktailText Instructions { get; set; }

    [JsonPropertyName("ingredients")]
    public List<CocktailMetadataIngredient> Ingredients { get; set; }

    /// <summary>
    /// A text with its localization key ("cocktail.tom_collins.title") and English default.
    /// </summary>
    public class CocktailText
    {
        [JsonPropertyName("key")]
        public string Key { get; set; }

        [JsonPropertyName("default")]
        public string Default { get; set; }
    }

    public class CocktailMetadataIngredient
    {
        /// <summary>
        /// Image / localization key of this ingredient line.
        /// </summary>
        [JsonPropertyName("key")]
        public string Key { get; set; }

        [JsonPropertyName("item")]
        public CocktailText Item { get; set; }

        /// <summary>
        /// Unlike Item, the note is a plain string here and carries no key/default pair.
        /// </summary>
        [JsonPropertyName("note")]
        public string Note { get; set; }

        [JsonPropertyName("amount")]
        public double? Amount { get; set; }

        [JsonPropertyName("unit")]
        public string Unit { get; set; }

        /// <summary>
        /// Optional metric measure. When it is present, CocktailIngredient can prefer it over
        /// amount and unit.
        /// </summary>
        [JsonPropertyName("metric")]
        public CocktailMetric Metric { get; set; }
    }

    public class CocktailMetric
    {
        [JsonPropertyName("amount")]
        public double? Amount { get; set; }

        [JsonPropertyName("unit")]
        public string Unit { get; set; }
    }
}
