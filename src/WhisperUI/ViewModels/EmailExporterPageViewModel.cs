/*
 * Drives an email export page: it connects to an IMAP server with MailKit, lists the account's
 * selectable folders, loads up to 100 of the latest matching messages from the chosen folder, and
 * writes chosen messages to disk as EML, plain text or HTML. Control flows from bound commands and
 * property setters. A successful connection test saves the settings and loads folders, setting
 * SelectedFolder starts a message load, and setting SelectedEmail rebuilds the preview text. One
 * ImapClient field is shared by every server call and is replaced on each connection test, while
 * the full loaded message list is kept aside so text search can filter locally. Server settings go
 * to local application settings and the user name and password to the Windows password vault, and
 * both are read back when the view model is constructed.
 */
using MailKit.Net.Imap;
using MailKit.Net.Pop3;
using MailKit.Search;
using MailKit;
using MimeKit;
using System.Collections.ObjectModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using MimeKit.Text;
using MailKit.Security;
using Microsoft.UI;
using Microsoft.UI.Xaml.Media;
using Windows.Storage.Pickers;
using WinRT.Interop;
using dalnefen.Toolkit14;

namespace WhisperUI
{
    /// <summary>
    /// Display entry for one mail folder. Name is the slash-joined path shown to the user, FullName
    /// is the server path used to reopen the folder, and ToString returns Name so a plain list
    /// shows it. MessageCountDisplay wraps the count in parentheses; the folder loader here always
    /// sets the count to 0, so it reads "(0)".
    /// </summary>
    public class EmailFolder
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public int MessageCount { get; set; }
        public string MessageCountDisplay => $"({MessageCount})";
        public override string ToString() => Name;
    }

    /// <summary>
    /// Flattened copy of one downloaded message for binding and export, with the parsed MimeMessage
    /// kept alongside for EML output. IsSelected is a plain auto-property that raises no change
    /// notification of its own. ToString gives the short date pattern, From and Subject separated
    /// by two spaces.
    /// </summary>
    public class EmailMessage
    {
        public string Subject { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public DateTime Date { get; set; }
        public string Body { get; set; }
        public bool HasAttachments { get; set; }
        public bool IsSelected { get; set; }
        public MimeMessage MimeMessage { get; set; }
        public override string ToString() => $"{Date:g}  {From}  {Subject}";
    }

    [Singleton]
    public class EmailExporterPageViewModel : ViewModelBase
    {
        // IMAP/POP3 Settings
        private string _imapServer = string.Empty;
        /// <summary>
        /// Port is kept as text for the input box and parsed with int.Parse only when connecting,
        /// so a blank or non-numeric value makes the connection test fail with the parse error
        /// shown in ConnectionStatus.
        /// </summary>
        private string _port = string.Empty;
        private string _username = string.Empty;
        private string _password = string.Empty;
        private bool _useSSL = true;
        private bool _isConnectionSuccessful = false;
        private string _connectionStatus = string.Empty;
        private Brush _connectionStatusColor;

        public string IMAPServer
        {
            get => _imapServer;
            set => Set(nameof(IMAPServer), ref _imapServer, value);
        }

        public string Port
        {
            get => _port;
            set => Set(nameof(Port), ref _port, value);
        }

        public string Username
        {
            get => _username;
            set => Set(nameof(Username), ref _username, value);
        }

        public string Password
        {
            get => _password;
            set => Set(nameof(Password), ref _password, value);
        }

        public bool UseSSL
        {
            get => _useSSL;
            set => Set(nameof(UseSSL), ref _useSSL, value);
        }

        public bool IsConnectionSuccessful
        {
            get => _isConnectionSuccessful;
            set => Set(nameof(IsConnectionSuccessful), ref _isConnectionSuccessful, value);
        }

        public string ConnectionStatus
        {
            get => _connectionStatus;
            set => Set(nameof(ConnectionStatus), ref _connectionStatus, value);
        }

        public Brush ConnectionStatusColor
        {
            // Created lazily as a gray brush on first read, so the status indicator has a neutral
            // color before any test; the connection test replaces it with green or red.
            get => _connectionStatusColor ??= new SolidColorBrush(Colors.Gray);
            set => Set(nameof(ConnectionStatusColor), ref _connectionStatusColor, value);
        }

        // Export Settings
        private int _formatIndex = 0;
        private bool _useDateRange = false;
        /// <summary>
        /// Both dates are captured when the view model is created, giving a default window of the
        /// last 30 days; they only affect loading while UseDateRange is true.
        /// </summary>
        private DateTimeOffset? _startDate = DateTimeOffset.Now.AddDays(-30);
        private DateTimeOffset? _endDate = DateTimeOffset.Now;
        private bool _includeAttachments = false;
        private string _outputFolder = string.Empty;

        /// <summary>
        /// Chooses the export writer: 0 writes EML, 1 plain text, 2 HTML; any other value writes no
        /// file, though the export loop still advances progress.
        /// </summary>
        public int FormatIndex
        {
            get => _formatIndex;
            set => Set(nameof(FormatIndex), ref _formatIndex, value);
        }

        public bool UseDateRange
        {
            get => _useDateRange;
            set
            {
                Set(nameof(UseDateRange), ref _useDateRange, value);
                RaisePropertyChanged(nameof(UseDateRange));
            }
        }

        public DateTimeOffset? StartDate
        {
            get => _startDate;
            set => Set(nameof(StartDate), ref _startDate, value);
        }

        public DateTimeOffset? EndDate
        {
            get => _endDate;
            set => Set(nameof(EndDate), ref _endDate, value);
        }

        public bool IncludeAttachments
        {
            get => _includeAttachments;
            set => Set(nameof(IncludeAttachments), ref _includeAttachments, value);
        }

        public string OutputFolder
        {
            get => _outputFolder;
            set => Set(nameof(OutputFolder), ref _outputFolder, value);
        }

        // Folder and Email Lists
        private ObservableCollection<EmailFolder> _folders = new ObservableCollection<EmailFolder>();
        private ObservableCollection<EmailMessage> _emails = new ObservableCollection<EmailMessage>();
        private EmailFolder _selectedFolder;
        private EmailMessage _selectedEmail;
        private string _searchText = string.Empty;
        private string _previewText = string.Empty;
        private bool _showProgress = false;
        private double _progressValue = 0;
        private string _statusMessage = string.Empty;

        public ObservableCollection<EmailFolder> Folders
        {
            get => _folders;
            set => Set(nameof(Folders), ref _folders, value);
        }

        public EmailFolder SelectedFolder
        {
            get => _selectedFolder;
            set 
            {
                Set(nameof(SelectedFolder), ref _selectedFolder, value);
                if (value != null)
                {
                    // LoadEmailsAsync is started without being awaited, so the setter returns at
                    // once while the load runs on; assigning null clears the selection without
                    // loading.
                    LoadEmailsAsync();
                }
            }
        }

        public ObservableCollection<EmailMessage> Emails
        {
            get => _emails;
            set => Set(nameof(Emails), ref _emails, value);
        }

        public EmailMessage SelectedEmail
        {
            get => _selectedEmail;
            set 
            {
                Set(nameof(SelectedEmail), ref _selectedEmail, value);
                // Every assignment, including null, rebuilds PreviewText through UpdatePreview.
                UpdatePreview(value);
            }
        }

        public string SearchText
        {
            get => _searchText;
            set => Set(nameof(SearchText), ref _searchText, value);
        }

        public string PreviewText
        {
            get => _previewText;
            set => Set(nameof(PreviewText), ref _previewText, value);
        }

        public bool ShowProgress
        {
            get => _showProgress;
            set => Set(nameof(ShowProgress), ref _showProgress, value);
        }

        public double ProgressValue
        {
            get => _progressValue;
            set => Set(nameof(ProgressValue), ref _progressValue, value);
        }

        public string StatusMessage
        {
            get => _statusMessage;
            set => Set(nameof(StatusMessage), ref _statusMessage, value);
        }

        // Commands
        public ICommand TestConnectionCommand { get; }
        public ICommand RefreshFoldersCommand { get; }
        public ICommand SearchEmailsCommand { get; }
        public ICommand SelectAllCommand { get; }
        public ICommand SelectNoneCommand { get; }
        public ICommand BrowseFolderCommand { get; }
        public ICommand ExportSelectedCommand { get; }
        public ICommand ExportAllCommand { get; }

        // Email client
        private ImapClient _imapClient;
        /// <summary>
        /// Allows one LoadEmailsAsync at a time; a second folder selection waits here until the
        /// current load finishes, then loads its own folder.
        /// </summary>
        private readonly SemaphoreSlim _loadLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Unfiltered result of the latest load, newest first; search filters this list rather than
        /// Emails, so successive searches do not narrow one another.
        /// </summary>
        private List<EmailMessage> _loadedEmails = new List<EmailMessage>();
        private Windows.Security.Credentials.PasswordVault _passwordVault;
        
        /// <summary>
        /// Commands wrap the private async methods. The default output folder is an EmailExports
        /// folder under the user's Documents, and saved server settings and credentials are then
        /// read into the bound properties.
        /// </summary>
        public EmailExporterPageViewModel()
        {
            // Initialize commands
            TestConnectionCommand = new SimpleCommand(async _ => await TestConnectionAsync());
            RefreshFoldersCommand = new SimpleCommand(async _ => await LoadFoldersAsync());
            SearchEmailsCommand = new SimpleCommand(async _ => await SearchEmailsAsync());
            SelectAllCommand = new SimpleCommand(_ => SelectAll(true));
            SelectNoneCommand = new SimpleCommand(_ => SelectAll(false));
            BrowseFolderCommand = new SimpleCommand(async _ => await BrowseFolderAsync());
            ExportSelectedCommand = new SimpleCommand(async _ => await ExportEmailsAsync(false));
            ExportAllCommand = new SimpleCommand(async _ => await ExportEmailsAsync(true));

            OutputFolder = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), 
                "EmailExports");

            // Try to load saved credentials
            LoadSavedCredentials();
        }

        /// <summary>
        /// Replaces the shared client with a freshly connected and authenticated one. On success it
        /// saves the settings and loads the folder list; on any failure, including an unparsable
        /// port, it records the error and leaves IsConnectionSuccessful false, which callers check
        /// after calling it. The progress flag is cleared in finally either way.
        /// </summary>
        private async Task TestConnectionAsync()
        {
            try
            {
                ShowProgress = true;
                StatusMessage = "Testing connection...";
                
                // Clean up existing connection
                if (_imapClient != null && _imapClient.IsConnected)
                {
                    await _imapClient.DisconnectAsync(true);
                }
                
                _imapClient = new ImapClient();
                
                await _imapClient.ConnectAsync(IMAPServer, int.Parse(Port), UseSSL);
                await _imapClient.AuthenticateAsync(Username, Password);
                
                IsConnectionSuccessful = true;
                ConnectionStatus = "Connection successful!";
                // Only the brush is created inside IOC.RunAtUI; the other status properties are
                // set directly.
                IOC.RunAtUI(() => ConnectionStatusColor = new SolidColorBrush(Colors.LimeGreen));
                
                // Save credentials securely
                SaveCredentials();
                
                // Load folders automatically
                await LoadFoldersAsync();
            }
            catch (Exception ex)
            {
                IsConnectionSuccessful = false;
                ConnectionStatus = $"Connection failed: {ex.Message}";
                IOC.RunAtUI(() => ConnectionStatusColor = new SolidColorBrush(Colors.Red));
            }
            finally
            {
                ShowProgress = false;
            }
        }

        /// <summary>
        /// Rebuilds Folders from the account's personal namespace. When no connected client exists
        /// it first runs the connection test and returns if that fails. Any error is reported in
        /// StatusMessage and leaves the previous folder list in place.
        /// </summary>
        private async Task LoadFoldersAsync()
        {
            try
            {
                if (_imapClient == null || !_imapClient.IsConnected)
                {
                    await TestConnectionAsync();
                    if (!IsConnectionSuccessful)
                        return;
                }

                // Only the first personal namespace is walked; if the server reports none, the
                // index throws and the catch below reports it.
                var folders = new List<EmailFolder>();
                
                // Get all folders recursively
                var personal = _imapClient.GetFolder(_imapClient.PersonalNamespaces[0]);
                var subfolders = await personal.GetSubfoldersAsync(false);
                
                foreach (var folder in subfolders)
                {
                    // Each top-level folder starts with an empty prefix, so its own Name is used
                    // as-is.
                    await LoadFolderHierarchy(folder, folders, string.Empty);
                }

                // A new collection is assigned instead of filling the old one, so the Folders
                // setter raises one change notification for the whole list.
                Folders = new ObservableCollection<EmailFolder>(folders);
                
                // Select Inbox by default if available
                if (folders.Any())
                {
                    // Matches on the display Name, so only a top-level INBOX qualifies (a nested
                    // one would be named like Parent/INBOX); otherwise the first folder in
                    // traversal order is chosen. Assigning SelectedFolder starts loading its
                    // messages.
                    SelectedFolder = folders.FirstOrDefault(f => f.Name.Equals("INBOX", StringComparison.OrdinalIgnoreCase)) 
                                    ?? folders.First();
                }
            }
            catch (Exception ex)
            {
                StatusMessage = $"Error loading folders: {ex.Message}";
            }
        }

        /// <summary>
        /// Depth-first walk that appends selectable folders to the shared list in pre-order, so
        /// each parent precedes its children. The prefix carries the parent's display path: a
        /// folder Work with child Projects yields Work and Work/Projects. A NoSelect folder is left
        /// out of the list but its name still goes into its children's prefix, and a folder with an
        /// empty name adds nothing to it.
        /// </summary>
        private async Task LoadFolderHierarchy(IMailFolder folder, List<EmailFolder> folders, string prefix)
        {
            // Failures are swallowed per folder: if listing this folder's children throws, the
            // folder itself may already be added but its subtree is skipped, and sibling folders
            // continue.
            try
            {
                // Skip non-selectable folders
                if (!folder.Attributes.HasFlag(FolderAttributes.NoSelect))
                {
                    folders.Add(new EmailFolder
                    {
                        Name = string.IsNullOrEmpty(prefix) ? folder.Name : $"{prefix}/{folder.Name}",
                        FullName = folder.FullName,
                        MessageCount = 0
                    });
                }

                // Load subfolders
                var subfolders = await folder.GetSubfoldersAsync(false);
                foreach (var subfolder in subfolders)
                {
                    await LoadFolderHierarchy(subfolder, folders, 
                        string.IsNullOrEmpty(folder.Name) ? prefix : 
                        string.IsNullOrEmpty(prefix) ? folder.Name : $"{prefix}/{folder.Name}");
                }
            }
            catch (Exception)
            {
                // Skip folders that can't be accessed
            }
        }

        /// <summary>
        /// Downloads and summarises the last matching messages of SelectedFolder while holding
        /// _loadLock. Every exit path, including the early return when the connection test fails,
        /// clears progress and releases the lock in finally.
        /// </summary>
        private async Task LoadEmailsAsync()
        {
            await _loadLock.WaitAsync();
            try
            {
                if (_imapClient == null || !_imapClient.IsConnected)
                {
                    await TestConnectionAsync();
                    if (!IsConnectionSuccessful)
                        return;
                }

                ShowProgress = true;
                StatusMessage = "Loading emails...";

                // The folder is looked up again by FullName on each load and opened read-only; it
                // is closed without expunging once the fetch is done.
                var folder = await _imapClient.GetFolderAsync(SelectedFolder.FullName);
                await folder.OpenAsync(FolderAccess.ReadOnly);

                // Build search query based on date range
                SearchQuery query = SearchQuery.All;
                
                // The range applies only when the toggle is on and both dates are set. The end
                // bound is moved forward one day because the IMAP BEFORE criterion excludes the
                // given day, so messages delivered on the end date itself are still found.
                if (UseDateRange && StartDate.HasValue && EndDate.HasValue)
                {
                    query = SearchQuery.DeliveredAfter(StartDate.Value.DateTime)
                           .And(SearchQuery.DeliveredBefore(EndDate.Value.DateTime.AddDays(1)));
                }

                var uids = await folder.SearchAsync(query);
                
                var emails = new List<EmailMessage>();
                
                // Limit to most recent 100 emails for performance
                int count = Math.Min(uids.Count, 100);
                // The loop takes the tail of the result list: with 250 matches, count is 100 and
                // indexes 150 to 249 are fetched; with 40 matches, all 40 are.
                for (int i = uids.Count - count; i < uids.Count; i++)
                {
                    var message = await folder.GetMessageAsync(uids[i]);
                    // Each message is downloaded in full, one request per message. A missing
                    // subject gets placeholder text, and Body falls back from the text part to the
                    // HTML part to empty, so search and preview do not meet a null body.
                    emails.Add(new EmailMessage
                    {
                        Subject = message.Subject ?? "(No subject)",
                        From = message.From?.ToString() ?? "Unknown",
                        To = message.To?.ToString() ?? "Unknown",
                        Date = message.Date.DateTime,
                        Body = message.TextBody ?? message.HtmlBody ?? string.Empty,
                        HasAttachments = message.Attachments.Any(),
                        IsSelected = false,
                        MimeMessage = message
                    });
                }

                await folder.CloseAsync(expunge: false);
                
                // Sorted newest first by the Date header rather than by position in the search
                // result.
                _loadedEmails = emails.OrderByDescending(e => e.Date).ToList();
                Emails = new ObservableCollection<EmailMessage>(_loadedEmails);
                StatusMessage = $"Loaded {emails.Count} emails";
            }
            catch (Exception ex)
            {
                StatusMessage = $"Error loading emails: {ex.Message}";
            }
            finally
            {
                ShowProgress = false;
                _loadLock.Release();
            }
        }

        /// <summary>
        /// A blank query reloads the folder from the server; otherwise it filters the last loaded
        /// list locally and case-insensitively on subject, sender or body. The results replace
        /// Emails, so a later export-all exports only the matches.
        /// </summary>
        private async Task SearchEmailsAsync()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    await LoadEmailsAsync();
                    return;
                }

                // Filter loaded emails
                var filtered = _loadedEmails.Where(e => 
                    e.Subject.Contains(SearchText, StringComparison.OrdinalIgnoreCase) ||
                    e.From.Contains(SearchText, StringComparison.OrdinalIgnoreCase) ||
                    e.Body.Contains(SearchText, StringComparison.OrdinalIgnoreCase))
                    .ToList();

                Emails = new ObservableCollection<EmailMessage>(filtered);
                StatusMessage = $"Found {filtered.Count} matching emails";
            }
            catch (Exception ex)
            {
                StatusMessage = $"Error searching emails: {ex.Message}";
            }
        }

        /// <summary>
        /// Sets IsSelected on every message currently shown, which is the filtered view rather than
        /// the full load. Because the items raise no notifications, a change notification for
        /// Emails is raised afterwards.
        /// </summary>
        private void SelectAll(bool select)
        {
            foreach (var email in Emails)
            {
                email.IsSelected = select;
            }
            RaisePropertyChanged(nameof(Emails));
        }

        /// <summary>
        /// Builds the preview as a From line, a Date line, a blank line and the body cut to 500
        /// characters: an 800-character body shows its first 500 followed by "...", 503 in all,
        /// while a 500-character body is shown whole.
        /// </summary>
        private void UpdatePreview(EmailMessage email)
        {
            if (email != null)
            {
                // Truncate body to first 500 characters for preview
                int maxLength = 500;
                string truncatedBody = email.Body.Length > maxLength 
                    ? email.Body.Substring(0, maxLength) + "..." 
                    : email.Body;

                PreviewText = $"From: {email.From}\nDate: {email.Date}\n\n{truncatedBody}";
            }
            else
            {
                PreviewText = string.Empty;
            }
        }

        /// <summary>
        /// The WinRT folder picker is initialised with the window handle of GlobalApp.Window before
        /// it is shown, as a desktop app must do. Cancelling returns null and keeps the current
        /// OutputFolder.
        /// </summary>
        private async Task BrowseFolderAsync()
        {
            try
            {
                var folderPicker = new FolderPicker();
                folderPicker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
                
                // Get the window handle and initialize the picker
                var hwnd = WindowNative.GetWindowHandle(GlobalApp.Window);
                InitializeWithWindow.Initialize(folderPicker, hwnd);
                
                var folder = await folderPicker.PickSingleFolderAsync();
                
                if (folder != null)
                {
                    OutputFolder = folder.Path;
                }
            }
            catch (Exception ex)
            {
                StatusMessage = $"Error selecting folder: {ex.Message}";
            }
        }

        /// <summary>
        /// Writes one file per message into OutputFolder in the chosen format. Export-all takes
        /// every message in the current, possibly filtered, Emails list; export-selected takes
        /// checked messages plus the highlighted one, so a highlighted message exports even with
        /// nothing checked. The folder is created if missing, and an error stops the loop with
        /// files already written left in place.
        /// </summary>
        private async Task ExportEmailsAsync(bool exportAll)
        {
            try
            {
                var emailsToExport = exportAll 
                    ? Emails.ToList() 
                    : Emails.Where(e => e.IsSelected || e == SelectedEmail).ToList();

                if (!emailsToExport.Any())
                {
                    StatusMessage = "No emails selected for export";
                    return;
                }

                // Create output directory
                if (!Directory.Exists(OutputFolder))
                {
                    Directory.CreateDirectory(OutputFolder);
                }

                ShowProgress = true;
                ProgressValue = 0;
                StatusMessage = $"Exporting {emailsToExport.Count} emails...";

                for (int i = 0; i < emailsToExport.Count; i++)
                {
                    var email = emailsToExport[i];
                    // File names are the message date as yyyyMMdd_HHmmss, an underscore and the
                    // sanitized subject.
                    var fileNameBase = $"{email.Date:yyyyMMdd_HHmmss}_{SanitizeFileName(email.Subject)}";
                    
                    switch (FormatIndex)
                    {
                        case 2: // HTML
                            await ExportToHTMLAsync(email, Path.Combine(OutputFolder, $"{fileNameBase}.html"));
                            break;
                        case 0: // EML
                            await ExportToEMLAsync(email, Path.Combine(OutputFolder, $"{fileNameBase}.eml"));
                            break;
                        case 1: // TXT
                            await ExportToTXTAsync(email, Path.Combine(OutputFolder, $"{fileNameBase}.txt"));
                            break;
                    }

                    // Percent of messages done: with 3 messages progress reads about 33.3, 66.7,
                    // then 100.
                    ProgressValue = (i + 1) * 100.0 / emailsToExport.Count;
                }

                StatusMessage = $"Successfully exported {emailsToExport.Count} emails";
            }
            catch (Exception ex)
            {
                StatusMessage = $"Error exporting emails: {ex.Message}";
            }
            finally
            {
                ShowProgress = false;
            }
        }

        /// <summary>
        /// Produces HTML, not PDF: the path's extension is changed to .html and the HTML exporter
        /// writes the file.
        /// </summary>
        private async Task ExportToPDFAsync(EmailMessage email, string filePath)
        {
            await ExportToHTMLAsync(email, Path.ChangeExtension(filePath, ".html"));
        }

        /// <summary>
        /// Renders a standalone UTF-8 HTML page with a header block and the body. Subject, sender
        /// and recipients are always HTML-encoded before being placed in the markup.
        /// </summary>
        private async Task ExportToHTMLAsync(EmailMessage email, string filePath)
        {
            var subject = WebUtility.HtmlEncode(email.Subject);
            var from = WebUtility.HtmlEncode(email.From);
            var to = WebUtility.HtmlEncode(email.To);
            // Body holds HTML only when the message has no text part but has an HTML part,
            // matching the fallback in LoadEmailsAsync; that HTML goes through FilterHtmlBody,
            // while a text body is encoded so any markup in it shows as text.
            var body = email.MimeMessage?.TextBody == null && email.MimeMessage?.HtmlBody != null
                ? FilterHtmlBody(email.Body)
                : WebUtility.HtmlEncode(email.Body);

            // Create formatted HTML content
            var html = $@"<!DOCTYPE html>
<html>
<head>
    <meta charset='utf-8'>
    <title>{subject}</title>
    <style>
        body {{ font-family: Arial, sans-serif; margin: 20px; }}
        .header {{ border-bottom: 1px solid #ccc; padding-bottom: 10px; margin-bottom: 20px; }}
        .field {{ margin-bottom: 10px; }}
        .field-label {{ font-weight: bold; }}
    </style>
</head>
<body>
    <div class='header'>
        <div class='field'>
            <span class='field-label'>From:</span> {from}
        </div>
        <div class='field'>
            <span class='field-label'>To:</span> {to}
        </div>
        <div class='field'>
            <span class='field-label'>Date:</span> {email.Date}
        </div>
        <div class='field'>
            <span class='field-label'>Subject:</span> {subject}
        </div>
    </div>
    <div class='body'>
        {body}
    </div>
</body>
</html>";

            // File.WriteAllTextAsync writes UTF-8 and replaces any existing file of that name.
            await File.WriteAllTextAsync(filePath, html);
        }

        /// <summary>
        /// Re-emits the HTML through MimeKit's HtmlToHtml converter with comments dropped, removing
        /// script and embedding elements together with their content and stripping event-handler
        /// and script-URL attributes from the remaining tags.
        /// </summary>
        private static string FilterHtmlBody(string html)
        {
            var converter = new HtmlToHtml
            {
                FilterHtml = true,
                FilterComments = true,
                HtmlTagCallback = (ctx, writer) =>
                {
                    switch (ctx.TagId)
                    {
                        // These elements are removed together with their end tags and everything
                        // between them.
                        case HtmlTagId.Script:
                        case HtmlTagId.Object:
                        case HtmlTagId.Embed:
                        case HtmlTagId.Applet:
                        case HtmlTagId.IFrame:
                        case HtmlTagId.Frame:
                        case HtmlTagId.FrameSet:
                            ctx.DeleteTag = true;
                            ctx.DeleteEndTag = true;
                            ctx.SuppressInnerContent = true;
                            return;
                    }

                    if (ctx.IsEndTag)
                    {
                        // End tags are copied whole, since they carry nothing to filter.
                        ctx.WriteTag(writer, true);
                        return;
                    }

                    // The start tag is written without its attributes, which are then added one at
                    // a time so the filtered ones can be skipped.
                    ctx.WriteTag(writer, false);
                    foreach (var attribute in ctx.Attributes)
                    {
                        // Whitespace and control characters are removed only for the check, so a
                        // value like "java script:" with an embedded space or tab is still
                        // recognised; kept attributes are written with their original values.
                        var value = new string((attribute.Value ?? string.Empty).Where(c => !char.IsWhiteSpace(c) && !char.IsControl(c)).ToArray());
                        // Attribute names starting with on, such as onclick, are dropped whatever
                        // their value.
                        if (attribute.Name.StartsWith("on", StringComparison.OrdinalIgnoreCase) ||
                            value.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) ||
                            value.StartsWith("vbscript:", StringComparison.OrdinalIgnoreCase))
                            continue;
                        writer.WriteAttribute(attribute);
                    }
                }
            };
            return converter.Convert(html);
        }

        /// <summary>
        /// Writes the parsed MIME message in full, attachments included; File.Create replaces an
        /// existing file of the same name.
        /// </summary>
        private async Task ExportToEMLAsync(EmailMessage email, string filePath)
        {
            using (var stream = File.Create(filePath))
            {
                await email.MimeMessage.WriteToAsync(stream);
            }
        }

        /// <summary>
        /// Plain-text header block followed by a blank line and Body; when Body came from the HTML
        /// part, its markup is written unchanged.
        /// </summary>
        private async Task ExportToTXTAsync(EmailMessage email, string filePath)
        {
            var content = $@"From: {email.From}
To: {email.To}
Date: {email.Date}
Subject: {email.Subject}

{email.Body}";

            await File.WriteAllTextAsync(filePath, content);
        }

        /// <summary>
        /// Splits on every character the file system rejects, drops empty pieces and rejoins with
        /// underscores: "Re: a/b" becomes "Re_ a_b", a run of invalid characters collapses to one
        /// underscore, and leading or trailing ones disappear.
        /// </summary>
        private string SanitizeFileName(string fileName)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            return string.Join("_", fileName.Split(invalidChars, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Public entry point for saving the current server settings and credentials outside a
        /// connection test.
        /// </summary>
        public void PersistSettings()
        {
            SaveCredentials();
        }

        /// <summary>
        /// Keeps at most one vault entry under the EmailExporter resource by removing every
        /// existing one before adding the current user name and password. Server, port and SSL flag
        /// go to local application settings under EmailExporter_ keys. Any failure is swallowed, so
        /// saving never interrupts a connection test.
        /// </summary>
        private void SaveCredentials()
        {
            try
            {
                _passwordVault ??= new Windows.Security.Credentials.PasswordVault();
                // Remove existing credentials first
                try
                {
                    // FindAllByResource throws when nothing is stored yet, so this inner catch
                    // lets the first save go on to the add.
                    var credentials = _passwordVault.FindAllByResource("EmailExporter");
                    foreach (var cred in credentials)
                    {
                        _passwordVault.Remove(cred);
                    }
                }
                catch { }
                
                // Save new credentials securely
                var credential = new Windows.Security.Credentials.PasswordCredential(
                    resource: "EmailExporter",
                    userName: Username,
                    password: Password);
                    
                _passwordVault.Add(credential);
                
                // Also save server settings to application settings
                Windows.Storage.ApplicationDataContainer localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
                // Port is stored as the entered text, which LoadSavedCredentials reads back as a
                // string.
                localSettings.Values["EmailExporter_IMAPServer"] = IMAPServer;
                localSettings.Values["EmailExporter_Port"] = Port;
                localSettings.Values["EmailExporter_UseSSL"] = UseSSL;
            }
            catch (Exception)
            {
                // Silently fail, credentials just won't be saved
            }
        }
        
        /// <summary>
        /// Restores each server setting only if its key exists, leaving the field defaults
        /// otherwise. If the vault holds several entries for the resource, the first is used.
        /// </summary>
        private void LoadSavedCredentials()
        {
            try
            {
                // Load server settings
                Windows.Storage.ApplicationDataContainer localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
                if (localSettings.Values.ContainsKey("EmailExporter_IMAPServer"))
                    IMAPServer = localSettings.Values["EmailExporter_IMAPServer"] as string ?? string.Empty;
                
                if (localSettings.Values.ContainsKey("EmailExporter_Port"))
                    Port = localSettings.Values["EmailExporter_Port"] as string ?? string.Empty;
                
                if (localSettings.Values.ContainsKey("EmailExporter_UseSSL"))
                    UseSSL = (bool)(localSettings.Values["EmailExporter_UseSSL"] ?? true);
                
                // Load credentials (the password vault for secure credential storage)
                _passwordVault ??= new Windows.Security.Credentials.PasswordVault();
                // Throws when nothing is stored; the outer catch then ends loading with the server
                // settings already applied.
                var credentials = _passwordVault.FindAllByResource("EmailExporter");
                if (credentials.Any())
                {
                    var credential = credentials.First();
                    // Credentials returned by FindAllByResource come without their password, so
                    // RetrievePassword must run before Password is read.
                    credential.RetrievePassword();
                    Username = credential.UserName;
                    Password = credential.Password;
                }
            }
            catch (Exception)
            {
                // Silently fail, user will need to enter credentials again
            }
        }
    }
}
