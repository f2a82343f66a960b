/*
 * Turns a magnet link, a bare info hash or a .torrent file into editable fields (hash, name, size,
 * trackers), then rebuilds a btih magnet link from those fields according to the include toggles.
 * Parsing and torrent loading fill the properties first and then call GenerateMagnetLink, so the
 * output follows the inputs. A cached exact byte count shared by SetFileSizeBytes and
 * GenerateMagnetLink keeps the size precise even though FileSize shows a rounded text. Torrent
 * files go through a small bencode decoder, and the info hash is the SHA-1 of the info
 * dictionary's raw bytes. The clipboard, save picker and launcher commands all act on
 * GeneratedMagnetLink.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace WhisperUI;

public class MagnetIOPageViewModel : dalnefen.Toolkit14.ViewModelBase
{
    #region Private
    /// <summary>
    /// _includeSize starts false while name and trackers start true, so xl is left out of generated
    /// links until the user turns it on.
    /// </summary>
    private string _magnetLinkInput = string.Empty; private bool _includeSize;
    private string _infoHash = string.Empty;
    private string _displayName = string.Empty;
    private string _fileSize = string.Empty;
    private string _trackers = string.Empty;
    private string _manualInfoHash = string.Empty;
    private bool _includeName = true;
    private bool _includeTrackers = true;
    private string _generatedMagnetLink = string.Empty;
    private bool _isCopyButtonGreen;
    private bool _isBusy;
    /// <summary>
    /// These two fields hold the last byte count set through SetFileSizeBytes and its formatted
    /// text. GenerateMagnetLink uses the exact count while FileSize still equals that text, which
    /// avoids the rounding of the two-decimal display.
    /// </summary>
    private long _exactSizeBytes;
    private string _exactSizeText;
    #endregion

    #region Props

    /// <summary>
    /// Any edit clears IsCopyButtonGreen, so the copied indicator only stays on while the input is
    /// unchanged.
    /// </summary>
    public string MagnetLinkInput
    {
        get => _magnetLinkInput;
        set
        {
            if (_magnetLinkInput != value)
            {
                _magnetLinkInput = value;
                RaisePropertyChanged(nameof(MagnetLinkInput));
                if (IsCopyButtonGreen)
                {
                    IsCopyButtonGreen = false;
                }
            }
        }
    }

    public string InfoHash
    {
        get => _infoHash;
        set
        {
            if (_infoHash != value)
            {
                _infoHash = value;
                // Both visibility properties depend on whether InfoHash is empty. One shows the
                // parsed details and the other shows the manual hash box, so both must be notified
                // whenever InfoHash changes.
                RaisePropertyChanged(nameof(InfoHash));
                RaisePropertyChanged(nameof(ParsedInfoVisibility));
                RaisePropertyChanged(nameof(ManualInputVisibility));
            }
        }
    }

    public string DisplayName
    {
        get => _displayName;
        set
        {
            if (_displayName != value)
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }
    }

    public string FileSize
    {
        get => _fileSize;
        set
        {
            if (_fileSize != value)
            {
                _fileSize = value;
                RaisePropertyChanged(nameof(FileSize));
            }
        }
    }

    public string Trackers
    {
        get => _trackers;
        set
        {
            if (_trackers != value)
            {
                _trackers = value;
                RaisePropertyChanged(nameof(Trackers));
                RaisePropertyChanged(nameof(TrackerCount));
            }
        }
    }

    public string TrackerCount
    {
        get
        {
            // Splitting on either CR or LF with empty entries removed counts "a\r\nb" as "(2)",
            // not three.
            if (string.IsNullOrWhiteSpace(Trackers))
                return "(0)";

            var count = Trackers.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Length;
            return $"({count})";
        }
    }

    public string ManualInfoHash
    {
        get => _manualInfoHash;
        set
        {
            if (_manualInfoHash != value)
            {
                _manualInfoHash = value;
                RaisePropertyChanged(nameof(ManualInfoHash));
            }
        }
    }

    /// <summary>
    /// Toggling an include flag does not rebuild the link; GenerateMagnetLink has to run again
    /// before the change appears in the output.
    /// </summary>
    public bool IncludeName
    {
        get => _includeName;
        set
        {
            _includeName = value;
            RaisePropertyChanged(nameof(IncludeName));
        }
    }

    public bool IncludeTrackers
    {
        get => _includeTrackers;
        set
        {
            _includeTrackers = value;
            RaisePropertyChanged(nameof(IncludeTrackers));
        }
    }

    public bool IncludeSize
    {
        get => _includeSize;
        set
        {
            _includeSize = value;
            RaisePropertyChanged(nameof(IncludeSize));
        }
    }

    public string GeneratedMagnetLink
    {
        get => _generatedMagnetLink;
        set
        {
            if (_generatedMagnetLink != value)
            {
                _generatedMagnetLink = value;
                RaisePropertyChanged(nameof(GeneratedMagnetLink));
                // OutputVisibility and CanCopyMagnetLink are both derived from this value, so they
                // are notified with it.
                RaisePropertyChanged(nameof(OutputVisibility));
                RaisePropertyChanged(nameof(CanCopyMagnetLink));
            }
        }
    }

    public bool IsCopyButtonGreen
    {
        get => _isCopyButtonGreen;
        set
        {
            _isCopyButtonGreen = value;
            RaisePropertyChanged(nameof(IsCopyButtonGreen));
        }
    }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            _isBusy = value;
            RaisePropertyChanged(nameof(IsBusy));
            RaisePropertyChanged(nameof(IsBusyVisibility));
        }
    }
    #endregion

    #region Visibility Props
    public Visibility IsBusyVisibility => IsBusy ? Visibility.Visible : Visibility.Collapsed;

    public Visibility ParsedInfoVisibility => string.IsNullOrEmpty(InfoHash) ? Visibility.Collapsed : Visibility.Visible;

    public Visibility ManualInputVisibility => string.IsNullOrEmpty(InfoHash) ? Visibility.Visible : Visibility.Collapsed;

    public Visibility OutputVisibility => string.IsNullOrEmpty(GeneratedMagnetLink) ? Visibility.Collapsed : Visibility.Visible;

    public bool CanCopyMagnetLink => !string.IsNullOrWhiteSpace(GeneratedMagnetLink);
    #endregion

    #region Commands
    public SimpleCommand ParseMagnetCommand { get; set; }
    public SimpleCommand GenerateMagnetCommand { get; set; }
    public SimpleCommand CopyMagnetLinkCommand { get; set; }
    public SimpleCommand CopyInfoHashCommand { get; set; }
    public SimpleCommand ClearAllCommand { get; set; }
    public SimpleCommand PasteFromClipboardCommand { get; set; }
    public SimpleCommand LoadTorrentCommand { get; set; }
    public SimpleCommand DownloadMagnetFileCommand { get; set; }
    public SimpleCommand OpenInTorrentClientCommand { get; set; }
    #endregion
    /// <summary>
    /// Each command forwards to the matching method below; the async ones await the returned task
    /// inside the command delegate.
    /// </summary>
    public MagnetIOPageViewModel()
    {
        ParseMagnetCommand = new SimpleCommand(_ =>
        {
            ParseMagnetLink();
        });

        GenerateMagnetCommand = new SimpleCommand(_ =>
        {
            GenerateMagnetLink();
        });

        CopyMagnetLinkCommand = new SimpleCommand(async _ =>
        {
            await CopyMagnetLinkAsync();
        });

        CopyInfoHashCommand = new SimpleCommand(async _ =>
        {
            await CopyInfoHashAsync();
        });

        ClearAllCommand = new SimpleCommand(_ =>
        {
            ClearAll();
        });

        PasteFromClipboardCommand = new SimpleCommand(async _ =>
        {
            await PasteFromClipboardAsync();
        });

        LoadTorrentCommand = new SimpleCommand(async _ =>
        {
            await LoadTorrentAsync();
        });

        DownloadMagnetFileCommand = new SimpleCommand(async _ =>
        {
            await DownloadMagnetFileAsync();
        });

        OpenInTorrentClientCommand = new SimpleCommand(async _ =>
        {
            await OpenInTorrentClientAsync();
        });
    }

    #region Methods
    public void ParseMagnetLink()
    {
        // Input that is not a magnet URI is accepted only when it is a valid bare hash. In that
        // case only InfoHash is set, e.g. "abcd…" of 40 hex characters becomes uppercase, and no
        // link is generated.
        if (string.IsNullOrWhiteSpace(MagnetLinkInput))
            return;

        var input = MagnetLinkInput.Trim();
        if (!input.StartsWith("magnet:?", StringComparison.OrdinalIgnoreCase))
        {
            if (IsValidInfoHash(input))
            {
                InfoHash = input.ToUpperInvariant();
            }
            return;
        }

        try
        {
            // Substring(8) drops the 8-character "magnet:?" prefix, leaving for example
            // "xt=urn:btih:ABC&dn=Foo".
            var queryPart = input.Substring(8);
            var parameters = ParseQueryString(queryPart);
            // Name, size and trackers are cleared so that a link lacking dn, xl or tr does not
            // keep values from an earlier parse. InfoHash is only replaced when a btih or btmh xt
            // is found.
            DisplayName = string.Empty;
            FileSize = string.Empty;
            Trackers = string.Empty;

            if (parameters.TryGetValue("xt", out var xtValues))
            {
                foreach (var xt in xtValues)
                {
                    // The first xt with a btih or btmh URN wins. Substring(9) strips the
                    // 9-character "urn:btih:" or "urn:btmh:" prefix.
                    if (xt.StartsWith("urn:btih:", StringComparison.OrdinalIgnoreCase))
                    {
                        InfoHash = xt.Substring(9).ToUpperInvariant();
                        break;
                    }
                    else if (xt.StartsWith("urn:btmh:", StringComparison.OrdinalIgnoreCase))
                    {
                        InfoHash = xt.Substring(9).ToUpperInvariant();
                        break;
                    }
                }
            }

            if (parameters.TryGetValue("dn", out var dnValues) && dnValues.Count > 0)
            {
                // Only the first dn is used; UrlDecode turns "+" and %XX escapes back, so
                // "My+File%21" becomes "My File!".
                DisplayName = System.Web.HttpUtility.UrlDecode(dnValues[0]);
            }

            if (parameters.TryGetValue("xl", out var xlValues) && xlValues.Count > 0)
            {
                // A numeric xl goes through SetFileSizeBytes, so 1536 shows as "1.5 KB" while the
                // exact 1536 is cached. Any other value is shown as it stands.
                if (long.TryParse(xlValues[0], out var fileSizeBytes))
                {
                    SetFileSizeBytes(fileSizeBytes);
                }
                else
                {
                    FileSize = xlValues[0];
                }
            }

            if (parameters.TryGetValue("tr", out var trValues))
            {
                // Every tr value is kept in link order, one decoded URL per line.
                var trackers = trValues.Select(t => System.Web.HttpUtility.UrlDecode(t)).ToList();
                Trackers = string.Join("\n", trackers);
            }

            // Regenerating right away makes the output reflect the parsed fields, filtered by the
            // include toggles.
            GenerateMagnetLink();
        }
        catch (Exception)
        {
        }
    }

    public void GenerateMagnetLink()
    {
        // A parsed InfoHash takes precedence over ManualInfoHash. If the chosen hash fails
        // validation after trimming and uppercasing, the method returns and the previous
        // GeneratedMagnetLink stays as it was.
        string hashToUse = !string.IsNullOrEmpty(InfoHash) ? InfoHash : ManualInfoHash;

        if (string.IsNullOrWhiteSpace(hashToUse))
            return;

        hashToUse = hashToUse.Trim().ToUpperInvariant();
        if (!IsValidInfoHash(hashToUse))
            return;

        var magnetBuilder = new System.Text.StringBuilder();
        magnetBuilder.Append("magnet:?xt=urn:btih:");
        magnetBuilder.Append(hashToUse);

        if (IncludeName && !string.IsNullOrWhiteSpace(DisplayName))
        {
            magnetBuilder.Append("&dn=");
            magnetBuilder.Append(System.Web.HttpUtility.UrlEncode(DisplayName));
        }

        if (IncludeSize && !string.IsNullOrWhiteSpace(FileSize))
        {
            // While FileSize is still the text produced by SetFileSizeBytes, the exact cached
            // count is used. Otherwise the edited text is parsed, so "2 MB" gives 2097152. A
            // result of 0 or less omits xl.
            var fileSizeBytes = FileSize == _exactSizeText ? _exactSizeBytes : ParseFileSize(FileSize);
            if (fileSizeBytes > 0)
            {
                magnetBuilder.Append("&xl=");
                magnetBuilder.Append(fileSizeBytes);
            }
        }

        if (IncludeTrackers && !string.IsNullOrWhiteSpace(Trackers))
        {
            // Trackers are split on CR or LF and trimmed. Each one is URL-encoded into its own tr
            // parameter in the order listed.
            var trackerLines = Trackers.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var tracker in trackerLines)
            {
                var trimmed = tracker.Trim();
                if (!string.IsNullOrEmpty(trimmed))
                {
                    magnetBuilder.Append("&tr=");
                    magnetBuilder.Append(System.Web.HttpUtility.UrlEncode(trimmed));
                }
            }
        }

        GeneratedMagnetLink = magnetBuilder.ToString();
    }

    public async Task CopyMagnetLinkAsync()
    {
        if (string.IsNullOrWhiteSpace(GeneratedMagnetLink))
            return;

        var dataPackage = new DataPackage();
        dataPackage.SetText(GeneratedMagnetLink);
        Clipboard.SetContent(dataPackage);

        // The green state lasts until MagnetLinkInput changes or ClearAll runs.
        IsCopyButtonGreen = true;
    }

    public async Task CopyInfoHashAsync()
    {
        // Only the parsed InfoHash is copied; a hash typed into ManualInfoHash is not.
        if (string.IsNullOrWhiteSpace(InfoHash))
            return;

        var dataPackage = new DataPackage();
        dataPackage.SetText(InfoHash);
        Clipboard.SetContent(dataPackage);
    }

    /// <summary>
    /// The include toggles and the exact-size cache are left as they are. The cache only takes
    /// effect while FileSize equals _exactSizeText, and FileSize is emptied here.
    /// </summary>
    public void ClearAll()
    {
        MagnetLinkInput = string.Empty;
        InfoHash = string.Empty;
        DisplayName = string.Empty;
        FileSize = string.Empty;
        Trackers = string.Empty;
        ManualInfoHash = string.Empty;
        GeneratedMagnetLink = string.Empty;
        IsCopyButtonGreen = false;
    }

    public async Task PasteFromClipboardAsync()
    {
        try
        {
            var dataPackageView = Clipboard.GetContent();
            if (dataPackageView.Contains(StandardDataFormats.Text))
            {
                var text = await dataPackageView.GetTextAsync();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    // Pasting only fills MagnetLinkInput; ParseMagnetCommand must run afterwards
                    // to fill the fields.
                    MagnetLinkInput = text.Trim();
                }
            }
        }
        catch (Exception)
        {
        }
    }

    public async Task LoadTorrentAsync()
    {
        try
        {
            var picker = new FileOpenPicker();
            // In a desktop WinUI app a picker must be tied to a window handle through
            // InitializeWithWindow before it is shown; GlobalApp.Window supplies that window.
            var hwnd = WindowNative.GetWindowHandle(GlobalApp.Window);
            InitializeWithWindow.Initialize(picker, hwnd);
            picker.SuggestedStartLocation = PickerLocationId.Downloads;
            picker.FileTypeFilter.Add(".torrent");
            var file = await picker.PickSingleFileAsync();

            if (file != null)
            {
                await LoadTorrentFileAsync(file);
            }
        }
        catch (Exception)
        {
        }
    }

    public async Task LoadTorrentFileAsync(StorageFile file)
    {
        try
        {
            // IsBusy is reset in finally, so the busy indicator clears even when reading or
            // parsing throws.
            IsBusy = true;
            var bytes = await File.ReadAllBytesAsync(file.Path);
            var torrentData = ParseTorrentFile(bytes);

            if (torrentData != null)
            {
                // Fields are applied unevenly: InfoHash is replaced only when one was computed,
                // the name is always replaced (empty if absent), the size only when positive, and
                // the trackers are always replaced.
                if (!string.IsNullOrEmpty(torrentData.InfoHash))
                    InfoHash = torrentData.InfoHash;

                DisplayName = torrentData.Name ?? string.Empty;

                if (torrentData.Length > 0)
                    SetFileSizeBytes(torrentData.Length);

                Trackers = string.Join("\n", torrentData.Trackers);

                GenerateMagnetLink();
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            IsBusy = false;
        }
    }

    public async Task DownloadMagnetFileAsync()
    {
        if (string.IsNullOrWhiteSpace(GeneratedMagnetLink))
            return;

        try
        {
            var savePicker = new FileSavePicker();
            var hwnd = WindowNative.GetWindowHandle(GlobalApp.Window);
            InitializeWithWindow.Initialize(savePicker, hwnd);

            savePicker.SuggestedStartLocation = PickerLocationId.Downloads;
            savePicker.FileTypeChoices.Add("Magnet Link File", new[] { ".magnet" });
            savePicker.FileTypeChoices.Add("Text File", new[] { ".txt" });

            // The suggested name falls back to InfoHash, is cut to 50 characters, and has invalid
            // file-name characters replaced.
            var name = !string.IsNullOrEmpty(DisplayName) ? DisplayName : InfoHash;
            if (name.Length > 50) name = name.Substring(0, 50);
            name = SanitizeFileName(name);

            savePicker.SuggestedFileName = name;

            var file = await savePicker.PickSaveFileAsync();

            if (file != null)
            {
                // The file holds only the link text, with no other content.
                await File.WriteAllTextAsync(file.Path, GeneratedMagnetLink);
            }
        }
        catch (Exception)
        {
        }
    }

    public async Task OpenInTorrentClientAsync()
    {
        if (string.IsNullOrWhiteSpace(GeneratedMagnetLink))
            return;

        try
        {
            // LaunchUriAsync hands the magnet URI to whichever application is registered for that
            // scheme.
            await Windows.System.Launcher.LaunchUriAsync(new Uri(GeneratedMagnetLink));
        }
        catch (Exception)
        {
        }
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Each pair is split on its first "=" only, so values that contain "=" stay whole. Keys are
    /// case-insensitive and repeated keys accumulate in order, so "tr=a&amp;TR=b" yields tr: [a,
    /// b]. Values are not decoded here, and a pair without "=" maps to an empty string.
    /// </summary>
    private Dictionary<string, List<string>> ParseQueryString(string query)
    {
        var result = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        var pairs = query.Split('&');

        foreach (var pair in pairs)
        {
            var parts = pair.Split(new[] { '=' }, 2);
            if (parts.Length < 1) continue;

            var key = parts[0];
            var value = parts.Length > 1 ? parts[1] : string.Empty;

            if (!result.ContainsKey(key))
            {
                result[key] = new List<string>();
            }

            result[key].Add(value);
        }

        return result;
    }

    private bool IsValidInfoHash(string hash)
    {
        if (string.IsNullOrWhiteSpace(hash))
            return false;

        hash = hash.Trim();

        // The three accepted forms are 40 hex characters, 32 characters from the base32 alphabet
        // (A–Z and 2–7), or 64 hex characters. Every other length is rejected.
        if (hash.Length == 40 && System.Text.RegularExpressions.Regex.IsMatch(hash, @"^[0-9A-Fa-f]+$"))
            return true;

        if (hash.Length == 32 && System.Text.RegularExpressions.Regex.IsMatch(hash, @"^[A-Za-z2-7]+$"))
            return true;

        if (hash.Length == 64 && System.Text.RegularExpressions.Regex.IsMatch(hash, @"^[0-9A-Fa-f]+$"))
            return true;

        return false;
    }

    private string FormatFileSize(long bytes)
    {
        string[] sizes = { "B", "KB", "MB", "GB", "TB", "PB" };
        int order = 0;
        double size = bytes;

        // The value is divided by 1024 until it drops below 1024 or reaches PB. For example, 1536
        // becomes "1.5 KB" and 1048576 becomes "1 MB"; the 0.## format drops trailing zeros.
        while (size >= 1024 && order < sizes.Length - 1)
        {
            order++;
            size /= 1024;
        }

        return $"{size:0.##} {sizes[order]}";
    }

    private void SetFileSizeBytes(long bytes)
    {
        // The cache is filled before FileSize is assigned, so that by the time FileSize changes,
        // _exactSizeText already matches it for GenerateMagnetLink's comparison.
        _exactSizeBytes = bytes;
        _exactSizeText = FormatFileSize(bytes);
        FileSize = _exactSizeText;
    }

    private long ParseFileSize(string sizeString)
    {
        if (string.IsNullOrWhiteSpace(sizeString))
            return 0;

        sizeString = sizeString.Trim().ToUpperInvariant();

        // A plain integer is taken as bytes. Otherwise a number with an optional binary unit is
        // expected, so "1.5 GB" is 1.5 × 1073741824 = 1610612736. The cast truncates toward zero,
        // and unrecognized text returns 0.
        if (long.TryParse(sizeString, out var bytes))
            return bytes;

        var match = System.Text.RegularExpressions.Regex.Match(sizeString,
            @"^([\d.]+)\s*(B|KB|MB|GB|TB|PB)?$",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        if (match.Success && double.TryParse(match.Groups[1].Value, out var value))
        {
            var unit = match.Groups[2].Value.ToUpperInvariant();
            long multiplier = unit switch
            {
                "KB" => 1024,
                "MB" => 1024 * 1024,
                "GB" => 1024 * 1024 * 1024,
                "TB" => 1024L * 1024 * 1024 * 1024,
                "PB" => 1024L * 1024 * 1024 * 1024 * 1024,
                _ => 1
            };

            return (long)(value * multiplier);
        }

        return 0;
    }

    private string SanitizeFileName(string fileName)
    {
        // Each character the platform rejects in file names becomes "_", so on Windows "a/b:c"
        // becomes "a_b_c".
        foreach (var c in Path.GetInvalidFileNameChars())
        {
            fileName = fileName.Replace(c, '_');
        }
        return fileName;
    }

    private TorrentData ParseTorrentFile(byte[] data)
    {
        try
        {
            var torrentData = new TorrentData();
            int index = 0;
            // The whole file is decoded once. Any exception in decoding or reading the structure
            // returns null, and the caller then leaves every field untouched.
            var decoded = DecodeBencode(data, ref index);

            if (decoded is Dictionary<string, object> root)
            {
                if (root.TryGetValue("announce", out var announce))
                {
                    if (announce is byte[] bytes)
                    {
                        torrentData.Trackers.Add(System.Text.Encoding.UTF8.GetString(bytes));
                    }
                }

                // Tiers of announce-list are flattened in order. URLs already taken from announce
                // or an earlier tier are skipped.
                if (root.TryGetValue("announce-list", out var announceList))
                {
                    if (announceList is List<object> tiers)
                    {
                        foreach (var tier in tiers)
                        {
                            if (tier is List<object> tierList)
                            {
                                foreach (var tracker in tierList)
                                {
                                    if (tracker is byte[] bytes)
                                    {
                                        var tracker_url = System.Text.Encoding.UTF8.GetString(bytes);
                                        if (!torrentData.Trackers.Contains(tracker_url))
                                        {
                                            torrentData.Trackers.Add(tracker_url);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (root.TryGetValue("info", out var info))
                {
                    if (info is Dictionary<string, object> infoDict)
                    {
                        if (infoDict.TryGetValue("name", out var name))
                        {
                            if (name is byte[] bytes)
                            {
                                torrentData.Name = System.Text.Encoding.UTF8.GetString(bytes);
                            }
                        }

                        // A single-file torrent has length directly in info. Otherwise the lengths
                        // of all entries in files are summed.
                        if (infoDict.TryGetValue("length", out var length) && length is long len)
                        {
                            torrentData.Length = len;
                        }
                        else if (infoDict.TryGetValue("files", out var files))
                        {
                            if (files is List<object> fileList)
                            {
                                long totalLength = 0;
                                foreach (var fileObj in fileList)
                                {
                                    if (fileObj is Dictionary<string, object> file)
                                    {
                                        if (file.TryGetValue("length", out var fileLen) && fileLen is long fileLength)
                                        {
                                            totalLength += fileLength;
                                        }
                                    }
                                }
                                torrentData.Length = totalLength;
                            }
                        }

                        // The hash must cover the exact bencoded bytes of the info value. Decoding
                        // again from infoStart moves i to just past that dictionary, so i -
                        // infoStart is its byte length.
                        var infoStart = FindInfoDictionary(data);
                        if (infoStart >= 0)
                        {
                            var i = infoStart;
                            DecodeBencode(data, ref i);
                            var infoLength = i - infoStart;
                            var infoBytes = new byte[infoLength];
                            Array.Copy(data, infoStart, infoBytes, 0, infoLength);

                            using (var sha1 = System.Security.Cryptography.SHA1.Create())
                            {
                                var hash = sha1.ComputeHash(infoBytes);
                                // BitConverter renders bytes as "AB-CD-…"; removing the dashes
                                // leaves 40 uppercase hex characters for the 20-byte SHA-1.
                                torrentData.InfoHash = BitConverter.ToString(hash).Replace("-", "").ToUpperInvariant();
                            }
                        }
                    }
                }
            }

            return torrentData;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the index just after the first occurrence of the bytes "4:info", the bencoded key,
    /// which is where its value begins. Returns -1 if the bytes are absent.
    /// </summary>
    private int FindInfoDictionary(byte[] data)
    {
        var searchPattern = System.Text.Encoding.ASCII.GetBytes("4:info");
        for (int i = 0; i < data.Length - searchPattern.Length; i++)
        {
            bool match = true;
            for (int j = 0; j < searchPattern.Length; j++)
            {
                if (data[i + j] != searchPattern[j])
                {
                    match = false;
                    break;
                }
            }
            if (match)
            {
                return i + searchPattern.Length;
            }
        }
        return -1;
    }

    /// <summary>
    /// Recursive decoder that moves index past whatever it consumes, so callers can chain calls. A
    /// "d" gives a Dictionary with UTF-8 keys, an "l" gives a List, "i…e" gives a long, and
    /// "len:bytes" gives raw byte[]. For example, "d3:fooi42ee" gives {"foo": 42L}.
    /// </summary>
    private object DecodeBencode(byte[] data, ref int index)
    {
        if (index >= data.Length)
            return null;

        char c = (char)data[index];

        if (c == 'd')
        {
            index++;
            var dict = new Dictionary<string, object>();

            while (index < data.Length && data[index] != 'e')
            {
                var key = DecodeBencode(data, ref index) as byte[];
                // Keys must be byte strings; a non-string key ends the dictionary early.
                if (key == null) break;

                var value = DecodeBencode(data, ref index);
                dict[System.Text.Encoding.UTF8.GetString(key)] = value;
            }

            // Skips the closing "e" so the caller resumes at the next element.
            index++;
            return dict;
        }
        else if (c == 'l')
        {
            index++;
            var list = new List<object>();

            while (index < data.Length && data[index] != 'e')
            {
                list.Add(DecodeBencode(data, ref index));
            }

            index++;
            return list;
        }
        else if (c == 'i')
        {
            index++;
            var start = index;
            while (index < data.Length && data[index] != 'e')
                index++;

            var numStr = System.Text.Encoding.ASCII.GetString(data, start, index - start);
            index++;
            return long.Parse(numStr);
        }
        else if (char.IsDigit(c))
        {
            var start = index;
            while (index < data.Length && data[index] != ':')
                index++;

            var lengthStr = System.Text.Encoding.ASCII.GetString(data, start, index - start);
            // For "4:spam" the length is 4. Index then steps over ":" and copies the next 4 bytes.
            var length = int.Parse(lengthStr);

            index++;
            var bytes = new byte[length];
            Array.Copy(data, index, bytes, 0, length);
            index += length;

            return bytes;
        }

        return null;
    }

    /// <summary>
    /// Carries the decoded values from ParseTorrentFile to LoadTorrentFileAsync. Trackers starts as
    /// an empty list, so joining it with none gives an empty string.
    /// </summary>
    private class TorrentData
    {
        public string InfoHash { get; set; }
        public string Name { get; set; }
        public long Length { get; set; }
        public List<string> Trackers { get; set; } = new List<string>();
    }
    #endregion
}
