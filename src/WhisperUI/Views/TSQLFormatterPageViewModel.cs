/*
 * Backs a T-SQL formatting page: it holds input, output and status text plus formatting options,
 * and exposes commands to format, clear, copy, paste and swap. The constructor loads four options
 * from AppGlobalSettings, and each of their setters writes the new value back there. FormatSQL
 * reads InputText, then minifies it locally or passes SpacesPerTab, UppercaseKeywords and
 * LinesBetweenQueries to SimpleTSqlFormatter, and writes OutputText and StatusText. Copy and paste
 * go through the Windows clipboard.
 */
using dalnefen.Toolkit14;
using Windows.ApplicationModel.DataTransfer;
using System.Text.RegularExpressions;
using WhisperUI.Services;

namespace WhisperUI.Views;

public class TSQLFormatterPageViewModel : ViewModelBase
{
    private string _inputText = string.Empty;
    private string _outputText = string.Empty;
    private string _statusText = string.Empty;
    /// <summary>
    /// Single flag behind both IsFullFormatting and IsMinify; full formatting is the default.
    /// </summary>
    private bool _isFullFormatting = true;
    private int _spacesPerTab = 4;
    private int _maxLineWidth = 120;
    private int _linesBetweenQueries = 2;
    private bool _uppercaseKeywords = true;

    public string InputText
    {
        get => _inputText;
        set => Set(ref _inputText, value);
    }

    public string OutputText
    {
        get => _outputText;
        set => Set(ref _outputText, value);
    }

    public string StatusText
    {
        get => _statusText;
        set => Set(ref _statusText, value);
    }

    public bool IsFullFormatting
    {
        get => _isFullFormatting;
        set
        {
            Set(ref _isFullFormatting, value);
            // IsMinify is computed from the same field, so its change is announced here for
            // bindings to refresh.
            RaisePropertyChanged(nameof(IsMinify));
        }
    }

    public bool IsMinify
    {
        get => !_isFullFormatting;
        // Routed through IsFullFormatting so both property notifications fire.
        set => IsFullFormatting = !value;
    }

    public int SpacesPerTab
    {
        get => _spacesPerTab;
        set
        {
            Set(ref _spacesPerTab, value);
            // Each assignment is also saved to the app settings, and LoadSettings reads it back
            // when a new instance is created.
            AppGlobalSettings.TSQLFormatter_SpacesPerTab = value;
        }
    }

    public int MaxLineWidth
    {
        get => _maxLineWidth;
        set
        {
            Set(ref _maxLineWidth, value);
            AppGlobalSettings.TSQLFormatter_MaxLineWidth = value;
        }
    }

    public int LinesBetweenQueries
    {
        get => _linesBetweenQueries;
        set
        {
            Set(ref _linesBetweenQueries, value);
            AppGlobalSettings.TSQLFormatter_LinesBetweenQueries = value;
        }
    }

    public bool UppercaseKeywords
    {
        get => _uppercaseKeywords;
        set
        {
            Set(ref _uppercaseKeywords, value);
            AppGlobalSettings.TSQLFormatter_UppercaseKeywords = value;
        }
    }

    public SimpleCommand FormatCommand { get; }
    public SimpleCommand ClearCommand { get; }
    public SimpleCommand CopyCommand { get; }
    public SimpleCommand PasteCommand { get; }
    public SimpleCommand SwapCommand { get; }

    public TSQLFormatterPageViewModel()
    {
        FormatCommand = new SimpleCommand(_ => FormatSQL());
        ClearCommand = new SimpleCommand(_ => Clear());
        CopyCommand = new SimpleCommand(_ => CopyToClipboard());
        // Async because reading clipboard text is awaited.
        PasteCommand = new SimpleCommand(async _ => await PasteFromClipboard());
        SwapCommand = new SimpleCommand(_ => SwapInputOutput());

        // Runs after the commands are built and writes the fields directly, bypassing the setters,
        // so loaded values are not saved straight back.
        LoadSettings();
    }

    private void LoadSettings()
    {
        _spacesPerTab = AppGlobalSettings.TSQLFormatter_SpacesPerTab;
        _maxLineWidth = AppGlobalSettings.TSQLFormatter_MaxLineWidth;
        _linesBetweenQueries = AppGlobalSettings.TSQLFormatter_LinesBetweenQueries;
        _uppercaseKeywords = AppGlobalSettings.TSQLFormatter_UppercaseKeywords;
    }

    private void FormatSQL()
    {
        // Blank input clears output and status instead of formatting.
        if (string.IsNullOrWhiteSpace(InputText))
        {
            OutputText = string.Empty;
            StatusText = string.Empty;
            return;
        }

        try
        {
            string result;
            
            // Minify collapses the SQL to one line; otherwise the token-based formatter runs with
            // the current options.
            if (IsMinify)
            {
                result = MinifySql(InputText);
            }
            else
            {
                result = FormatTSql(InputText);
            }

            OutputText = result;
            StatusText = $"SQL formatted successfully";
        }
        catch (Exception ex)
        {
            // A formatter exception is shown in both output and status, replacing any earlier
            // output.
            OutputText = $"Error formatting SQL: {ex.Message}";
            StatusText = $"Error: {ex.Message}";
        }
    }

    private string FormatTSql(string sql)
    {
        // Use our simple T-SQL formatter
        var formatter = new SimpleTSqlFormatter(
            indent: new string(' ', SpacesPerTab),
            uppercaseKeywords: UppercaseKeywords,
            linesBetweenQueries: LinesBetweenQueries
        );

        return formatter.Format(sql);
    }

    /// <summary>
    /// Literals, quoted or bracketed names and comments are kept, and each comment keeps its
    /// trailing newline so the code after it stays outside the comment; every other whitespace run
    /// becomes one space. For example, 'SELECT  a\n  FROM t' becomes 'SELECT a FROM t'.
    /// </summary>
    private string MinifySql(string sql)
    {
        // Collapse all whitespace into single spaces
        return Regex.Replace(sql, @"'(?:[^']|'')*'|""[^""]*""|\[.*?\]|--[^\n]*\n?|\s+", m => char.IsWhiteSpace(m.Value[0]) ? " " : m.Value).Trim();
    }

    private void Clear()
    {
        InputText = string.Empty;
        OutputText = string.Empty;
        StatusText = "Cleared";
    }

    private void CopyToClipboard()
    {
        // Whitespace-only output counts as nothing to copy.
        if (!string.IsNullOrWhiteSpace(OutputText))
        {
            var dataPackage = new DataPackage();
            dataPackage.SetText(OutputText);
            Clipboard.SetContent(dataPackage);
            StatusText = "Copied to clipboard!";
        }
        else
        {
            StatusText = "Nothing to copy";
        }
    }

    private async Task PasteFromClipboard()
    {
        try
        {
            var dataPackageView = Clipboard.GetContent();
            // Without text on the clipboard nothing changes, not even the status.
            if (dataPackageView.Contains(StandardDataFormats.Text))
            {
                var text = await dataPackageView.GetTextAsync();
                InputText = text;
                StatusText = "Pasted from clipboard";
            }
        }
        catch
        {
            // Any clipboard failure only updates the status; the input is left as it was.
            StatusText = "Failed to paste from clipboard";
        }
    }

    private void SwapInputOutput()
    {
        // Holds the input so the output can overwrite it before the swap completes.
        var temp = InputText;
        InputText = OutputText;
        OutputText = temp;
        StatusText = "Input and output swapped";
    }
}
