/*
 * LoadAsync turns the groups in the settings file into PDFToolItem rows and fills a per-tool
 * options dictionary. OpenTool builds a dialog from those options and the shared file picker.
 * ConvertAsync posts the picked files together with every option value as multipart form fields.
 * The options dictionary is the state shared by all three: text boxes edit its DefaultValue
 * entries in place, so later opens and conversions of that tool use the edited text until
 * LoadAsync replaces the entry. Outputs is rewritten after every conversion attempt, including one
 * that stops partway.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// Home page of the PDF converter (PDFHomePage): the tools of a group (Organize, Converters, SignSecurity; all when none)
/// from spdfsettings.json. A tool opens PDFConvertDialog with the file picker and its options, and posts the picked files
/// to the Stirling-PDF server (AppGlobalSettings.PDFConverterHost, POST /api/v1/{tool key}, multipart "fileInput"):
/// all in one request when the tool combines files, else one request per file. Each result is saved beside its input.
/// </summary>
public class PDFHomePageViewModel : ViewModelBase
{
    /// <summary>
    /// One client is shared by all instances; any request running longer than ten minutes is
    /// cancelled.
    /// </summary>
    static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };
    /// <summary>
    /// Keyed by tool key, this holds the option list each tool posts. LoadAsync fills it, and
    /// OpenTool and ConvertAsync index it, so a tool must be loaded before it is opened.
    /// </summary>
    readonly Dictionary<string, List<SetttingsGroup.Item>> options = new();

    public PDFHomePageViewModel(ICustomEvent customEvent)
    {
        CustomEvent = customEvent;
    }

    public ICustomEvent CustomEvent { get; }

    public Func<XamlRoot> GetXamlRootCallback;

    public ObservableCollection<PDFToolItem> Tools { get; } = new();

    /// <summary>The files written by the last conversion.</summary>
    public string[] Outputs { get; private set; } = Array.Empty<string>();

    public async Task LoadAsync(string group)
    {
        using var _ = MakeBusy();
        using var __ = CustomEvent.StartOp($"{nameof(PDFHomePageViewModel)}_{nameof(LoadAsync)}");
        var settings = await SettingsUIHelper.GetByNameAsync("spdfsettings.json");
        Tools.Clear();
        var tools = new List<PDFToolItem>();
        // A missing settings file or a null Settings list yields no tools instead of throwing.
        foreach (var setting in settings?.Settings ?? new())
        {
            // A null group loads every group; otherwise only the group whose key matches exactly.
            if (group != null && setting.Key != group)
                continue;
            foreach (var item in setting.Items)
            {
                // An item whose key repeats overwrites the options stored for the earlier one.
                options[item.Key] = item.Values ?? new();
                tools.Add(new PDFToolItem
                {
                    Key = item.Key,
                    DisplayName = new SetttingsGroup.Translatable { Key = item.Key, DisplayName = item.DisplayName },
                    Description = item.SubtitleText,
                    PrimaryButon = new SetttingsGroup.Translatable { DisplayName = item.RuntimeSettings?.TryGetValue("PrimaryButon").IfEmptyUse("OK") },
                    GroupName = new SetttingsGroup.Translatable { Key = setting.Key, DisplayName = setting.DisplayName },
                    Group = setting.Key,
                    Icon = item.Extension?.UWP?.Icon,
                    CombineFiles = item.RuntimeSettings?.TryGetValue("CombineFiles") == true.ToString(),
                    OrderIndex = int.TryParse(item.RuntimeSettings?.TryGetValue("OrderIndex"), out var index) ? index : 0,
                    Command = new XamlCommand<PDFToolItem>(OpenTool),
                });
            }
        }
        // OrderBy is stable, so tools with equal OrderIndex keep their settings order.
        foreach (var tool in tools.OrderBy(c => c.OrderIndex))
            Tools.Add(tool);
    }

    async void OpenTool(PDFToolItem tool)
    {
        var panel = new StackPanel { Spacing = 8 };
        panel.Children.Add(new MultiplePickerControl());
        // Only options of type TextBox get an editor; the others are still posted with their
        // stored DefaultValue.
        foreach (var option in options[tool.Key].Where(c => c.Type == "TextBox"))
        {
            var box = new TextBox { Header = option.Translate(), Text = option.DefaultValue };
            box.TextChanged += (_, _) => option.DefaultValue = box.Text;
            panel.Children.Add(box);
        }
        // The previous pick is cleared so that a dialog closed without choosing files sends
        // nothing left over from an earlier run.
        MultiplePickerControlViewModel.PickedFilesStatic = null;
        // The primary action opens the folder of the first output. The second callback negates
        // ConvertAsync, so it yields true exactly when the conversion failed.
        await GetXamlRootCallback().DisplayDialogAsync(tool.DisplayName.Translate(), panel,
            new WinUI3Helper.DialogButtonAction(tool.PrimaryButon.Translate(), async () => await GlobalApp.OpenFileAsync(Path.GetDirectoryName(Outputs.FirstOrDefault() ?? "")),
                async () => !await ConvertAsync(tool, MultiplePickerControlViewModel.PickedFilesStatic)));
    }

    /// <summary>Runs the tool on the files; false (the dialog stays open) when no file is picked or the server refuses.</summary>
    public async Task<bool> ConvertAsync(PDFToolItem tool, string[] files)
    {
        using var _ = MakeBusy();
        using var __ = CustomEvent.StartOp($"{nameof(PDFHomePageViewModel)}_{nameof(ConvertAsync)}");
        // A null or empty file list returns before any request is made.
        if (!files.IsNotEmptyItems())
            return false;
        var outputs = new List<string>();
        try
        {
            // When combining, the single batch holds all files; otherwise each file is its own
            // batch. For example, three files give three requests and three outputs.
            foreach (var batch in tool.CombineFiles ? new[] { files } : files.Select(c => new[] { c }))
            {
                using var form = new MultipartFormDataContent();
                foreach (var file in batch)
                    form.Add(new ByteArrayContent(await File.ReadAllBytesAsync(file)), "fileInput", Path.GetFileName(file));
                // Every option of the tool is posted, with a null value sent as an empty string.
                foreach (var option in options[tool.Key])
                    form.Add(new StringContent(option.DefaultValue ?? string.Empty), option.Key);
                using var response = await http.PostAsync($"{AppGlobalSettings.PDFConverterHost.TrimEnd('/')}/api/v1/{tool.Key}", form);
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException($"{tool.Key}: {(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}");
                var disposition = response.Content.Headers.ContentDisposition;
                // The name comes from Content-Disposition, preferring filename* and stripping
                // quotes. Without one, the first input's name is used.
                var name = (disposition?.FileNameStar ?? disposition?.FileName ?? string.Empty).Trim('"').IfEmptyUse(Path.GetFileName(batch[0]));
                // GetFileName drops any directory part the server sends, so the output always
                // lands in the first input's folder.
                var output = Path.Combine(Path.GetDirectoryName(batch[0]), Path.GetFileName(name));
                // A result that would land on its own input gets "_out" added, so C:\a\doc.pdf
                // becomes C:\a\doc_out.pdf and the input is not overwritten.
                if (string.Equals(Path.GetFullPath(output), Path.GetFullPath(batch[0]), StringComparison.OrdinalIgnoreCase))
                    output = Path.Combine(Path.GetDirectoryName(batch[0]), $"{Path.GetFileNameWithoutExtension(output)}_out{Path.GetExtension(output)}");
                // An existing file with the output name is replaced.
                await File.WriteAllBytesAsync(output, await response.Content.ReadAsByteArrayAsync());
                outputs.Add(output);
            }
            return true;
        }
        catch (Exception ex) when (ex is HttpRequestException or IOException)
        {
            CustomEvent.TrackError(ex);
            return false;
        }
        finally
        {
            // Files written before a failure are kept. For example, if the second of three
            // requests fails, Outputs holds one file.
            Outputs = outputs.ToArray();
            RaisePropertyChanged(nameof(Outputs));
        }
    }
}
