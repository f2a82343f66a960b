/*
 * View model behind a text case-conversion page that holds one editable text and rewrites it in
 * place. Each command either transforms InputText through ConvertCase or ReplaceCharacters, or
 * exports it by copying to the clipboard or saving to a file. Every rewrite goes back through the
 * InputText setter, so change notifications, the copy command's enabled state and the green
 * copy-button flag stay in step with the text. An empty or whitespace-only text makes every
 * operation a no-op except clearing; ReplaceCharacters still runs on whitespace-only text.
 */
using dalnefen.Toolkit14;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using System.Windows.Input;
using Microsoft.UI.Xaml;
using static CliWrap.Cli;
using System.Text.RegularExpressions;
using Microsoft.UI;
using Newtonsoft.Json;
using Windows.Storage.Pickers;
using Windows.Storage;
using WinRT.Interop;

namespace WhisperUI
{
     public class ConvertCasePageViewModel : ViewModelBase
    {
    private string _inputText = string.Empty;
    public string InputText
    {
        get => _inputText;
        set
        {
            // Assigning the same value raises no notifications, so a conversion that changes
            // nothing leaves the green flag as it is.
            if (_inputText != value)
            {
                _inputText = value;
                RaisePropertyChanged(nameof(InputText));
                // CanCopyToClipboard is derived from the text, so it must be re-announced here for
                // the copy command to re-evaluate its enabled state.
                RaisePropertyChanged(nameof(CanCopyToClipboard));
                // Any edit after a copy turns the copy button back from green, marking the
                // clipboard as possibly stale.
                if (IsCopyButtonGreen) IsCopyButtonGreen = false;
            }
        }
    }
    public bool ReplaceSpaces { get; set; } = true;
    public string SpaceReplacement { get; set; } = "_";
    public bool ReplaceSpaceClusters { get; set; }
    public bool ReplaceTabs { get; set; }
    public string TabReplacement { get; set; } = "→";
    public bool ReplaceTabClusters { get; set; }
    public bool ReplaceNewlines { get; set; }
    public string NewlineReplacement { get; set; } = "↵";
    public bool ReplaceNewlineClusters { get; set; }
    private string _customReplaceText = "\"";
    public string CustomReplaceText
    {
        get => _customReplaceText;
        set { _customReplaceText = value; RaisePropertyChanged(nameof(CustomReplaceText)); }
    }
    private string _customReplacementText = "_";
    public string CustomReplacementText
    {
        get => _customReplacementText;
        set { _customReplacementText = value; RaisePropertyChanged(nameof(CustomReplacementText)); }
    }
    public SimpleCommand SentenceCaseCommand { get; set; }
    public SimpleCommand LowerCaseCommand { get; set; }
    public SimpleCommand UpperCaseCommand { get; set; }
    public SimpleCommand CapitalizedCaseCommand { get; set; }
    public SimpleCommand AlternatingCaseCommand { get; set; }
    public SimpleCommand TitleCaseCommand { get; set; }
    public SimpleCommand InverseCaseCommand { get; set; }
    public SimpleCommand ReplaceCharactersCommand { get; set; }
    public SimpleCommand DownloadTextCommand { get; set; }
    public ICommand CopyToClipboardCommand { get; set; }
    public SimpleCommand ClearTextCommand { get; set; }
    private bool _isCopyButtonGreen = false;
    public bool IsCopyButtonGreen
    {
        get => _isCopyButtonGreen;
        set { _isCopyButtonGreen = value; RaisePropertyChanged(nameof(IsCopyButtonGreen)); }
    }
    public bool CanCopyToClipboard => !string.IsNullOrWhiteSpace(InputText);
    public ConvertCasePageViewModel()
    {
        SentenceCaseCommand = new SimpleCommand(_ => ConvertCase("sentence"));
        LowerCaseCommand = new SimpleCommand(_ => ConvertCase("lower"));
        UpperCaseCommand = new SimpleCommand(_ => ConvertCase("upper"));
        CapitalizedCaseCommand = new SimpleCommand(_ => ConvertCase("capitalized"));
        AlternatingCaseCommand = new SimpleCommand(_ => ConvertCase("alternating"));
        TitleCaseCommand = new SimpleCommand(_ => ConvertCase("title"));
        InverseCaseCommand = new SimpleCommand(_ => ConvertCase("inverse"));
        ReplaceCharactersCommand = new SimpleCommand(_ => ReplaceCharacters());
        DownloadTextCommand = new SimpleCommand(async _ => await DownloadTextAsync());
        // The command listens for CanCopyToClipboard changes and uses the same property as its
        // can-execute check.
        CopyToClipboardCommand = new XamlCommand(async () => await CopyToClipboardAsync(),
            this, new[] { nameof(CanCopyToClipboard) }, new Func<object, bool>[] { _ => CanCopyToClipboard });
        ClearTextCommand = new SimpleCommand(_ => ClearText());
    }
    /// <summary>
    /// An unrecognised type falls through to the current text, which the setter then ignores as
    /// unchanged.
    /// </summary>
    public void ConvertCase(string type)
    {
        if (string.IsNullOrWhiteSpace(InputText)) return;
        InputText = type switch
        {
            "sentence" => ToSentenceCase(InputText),
            "lower" => InputText.ToLower(),
            "upper" => InputText.ToUpper(),
            "capitalized" => ToCapitalizedCase(InputText),
            "alternating" => ToAlternatingCase(InputText),
            "title" => ToTitleCase(InputText),
            "inverse" => ToInverseCase(InputText),
            _ => InputText
        };
    }

    /// <summary>
    /// Steps run in a fixed order: custom text, then spaces, tabs and newlines. Later steps see the
    /// output of earlier ones, so a custom replacement that inserts spaces will have those spaces
    /// replaced too.
    /// </summary>
    public void ReplaceCharacters()
    {
        string text = InputText;
        if (string.IsNullOrEmpty(text)) return;
        // 第一步：执行自定义字符替换
        if (!string.IsNullOrEmpty(CustomReplaceText))
        {
            text = text.Replace(CustomReplaceText, CustomReplacementText ?? "_");
        }
        if (ReplaceSpaces)
        {
            string replacement = SpaceReplacement ?? "_";
            // Cluster mode collapses a run into one replacement: "a   b" gives "a_b", while the
            // plain mode gives "a___b".
            if (ReplaceSpaceClusters)
            {
                text = Regex.Replace(text, @" +", replacement);
            }
            else
            {
                text = text.Replace(" ", replacement);
            }
        }
        if (ReplaceTabs)
        {
            string replacement = TabReplacement ?? "→";
            if (ReplaceTabClusters)
            {
                text = Regex.Replace(text, @"\t+", replacement);
            }
            else
            {
                text = text.Replace("\t", replacement);
            }
        }
        if (ReplaceNewlines)
        {
            string replacement = NewlineReplacement ?? "↵";
            if (ReplaceNewlineClusters)
            {
                // CRLF is listed before the single characters so a Windows line break counts as
                // one break; with clusters "a\r\n\r\nb" becomes "a↵b", without it becomes "a↵↵b".
                text = Regex.Replace(text, @"(\r\n|\r|\n)+", replacement);
            }
            else
            {
                text = Regex.Replace(text, @"\r\n|\r|\n", replacement);
            }
        }
        InputText = text;
    }

    public async Task CopyToClipboardAsync()
    {
        if (string.IsNullOrWhiteSpace(InputText)) return;
        var dataPackage = new DataPackage();
        dataPackage.SetText(InputText);
        Clipboard.SetContent(dataPackage);
        // The green flag stays on until the next text change resets it in the InputText setter.
        IsCopyButtonGreen = true;
    }

    public async Task DownloadTextAsync()
    {
        if (string.IsNullOrWhiteSpace(InputText)) return;
        var savePicker = new FileSavePicker();
        var hwnd = WindowNative.GetWindowHandle(App.MainWindow);
        // A WinUI desktop picker has to be bound to a window handle before it is shown.
        InitializeWithWindow.Initialize(savePicker, hwnd);
        savePicker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
        savePicker.FileTypeChoices.Add("Text file", new List<string> { ".txt" });
        savePicker.SuggestedFileName = "converted-text";
        StorageFile file = await savePicker.PickSaveFileAsync();
        // A cancelled picker returns null, and nothing is written.
        if (file != null)
        {
            await FileIO.WriteTextAsync(file, InputText);
        }
    }

    public void ClearText()
    {
        InputText = string.Empty;
    }

    private string ToSentenceCase(string text)
    {
        // Lowercases everything, then uppercases the first letter of the string and whatever
        // punctuation-plus-whitespace-plus-word-character sequence follows a sentence end.
        // Example: "HELLO. wORLD" becomes "Hello. World". The caret matches only the very start,
        // so letters after a bare line break stay lowercase.
        return Regex.Replace(text.ToLower(), @"(^[a-z])|[\.!?]\s+(\w)", match => match.Value.ToUpper());
    }

    private string ToCapitalizedCase(string text)
    {
        // Splits on single spaces only, so double spaces yield empty entries that are skipped and
        // rejoined, keeping the original spacing; tabs and newlines are not word boundaries.
        // Example: "hELLO  wORLD" becomes "Hello  World".
        var words = text.ToLower().Split(' ');
        for (int i = 0; i < words.Length; i++)
        {
            if (!string.IsNullOrEmpty(words[i]))
            {
                words[i] = char.ToUpper(words[i][0]) + words[i].Substring(1);
            }
        }
        return string.Join(" ", words);
    }

    private string ToAlternatingCase(string text)
    {
        var result = new StringBuilder();
        // Only letters advance the toggle, so "ab c" becomes "Ab C" rather than restarting after
        // the space.
        bool upper = true;
        foreach (char c in text)
        {
            if (char.IsLetter(c))
            {
                result.Append(upper ? char.ToUpper(c) : char.ToLower(c));
                upper = !upper;
            }
            else
            {
                result.Append(c);
            }
        }
        return result.ToString();
    }

    private string ToTitleCase(string text)
    {
        // Same steps as capitalized case: lowercase, split on spaces, uppercase each non-empty
        // word's first character.
        var words = text.ToLower().Split(' ');
        for (int i = 0; i < words.Length; i++)
        {
            if (!string.IsNullOrEmpty(words[i]))
            {
                words[i] = char.ToUpper(words[i][0]) + words[i].Substring(1);
            }
        }
        return string.Join(" ", words);
    }

    private string ToInverseCase(string text)
    {
        var result = new StringBuilder();
        foreach (char c in text)
        {
            // Characters that are neither upper nor lower case, such as digits and punctuation,
            // pass through unchanged.
            if (char.IsUpper(c))
                result.Append(char.ToLower(c));
            else if (char.IsLower(c))
                result.Append(char.ToUpper(c));
            else
                result.Append(c);
        }
        return result.ToString();
    }
    }
}
