using System.Data;
using System.Data.SqlClient;
using WhisperUI.Views;
using Xunit;

namespace WhisperUI.Tests;

/// <summary>The data tools without a model: T-SQL formatter, SQL database exporter (no SQL Server here: what runs
/// without one), email exporter against Debian's dovecot on loopback.</summary>
public class DataToolJobsTests
{
    [Fact]
    public void TSQLFormatter_FormatsTwoQueriesThenMinifiesAndSwaps()
    {
        AppGlobalSettings.AppDebuggingIdentity = "TSQLFormatter";
        IOC.Initialize();
        var vm = IOC.Container.GetInstance<TSQLFormatterPageViewModel>();

        // Two statements on separate lines. The expected output puts each clause keyword on its
        // own line, indents the second column, and separates the statements with two blank lines.
        vm.InputText = "select id, name from users where id = 1 and active = 1;\n  select count(*) from orders order by total desc";
        vm.FormatCommand.Execute(null);

        Assert.Equal("SQL formatted successfully", vm.StatusText);
        Assert.Equal(
            "SELECT id,\n    name\nFROM users\nWHERE id = 1\nAND active = 1;\n\n\nSELECT count (*)\nFROM orders\nORDER BY total DESC",
            vm.OutputText);

        // Minify keeps the input's own casing and only collapses the line break and indent into
        // one space.
        vm.IsMinify = true;
        vm.FormatCommand.Execute(null);
        Assert.Equal("select id, name from users where id = 1 and active = 1; select count(*) from orders order by total desc", vm.OutputText);

        // Swap trades input and output, so the original text with its newline is back in
        // OutputText.
        vm.SwapCommand.Execute(null);
        Assert.StartsWith("select id, name from users", vm.InputText);
        Assert.StartsWith("select id, name from users where id = 1 and active = 1;\n  select", vm.OutputText);

        vm.IsMinify = false;   // a line comment ends at its line; operators and string literals stay whole
        vm.InputText = "select a -- the note\nfrom t where x >= 1 and y = 'it''s  ok'";
        vm.FormatCommand.Execute(null);
        Assert.Equal("SELECT a -- the note\n\nFROM t\nWHERE x >= 1\nAND y = 'it''s  ok'", vm.OutputText);
        vm.IsMinify = true;
        vm.FormatCommand.Execute(null);
        // The line break after the comment is kept when minifying, since joining would pull the
        // next clause into the comment.
        Assert.Equal("select a -- the note\nfrom t where x >= 1 and y = 'it''s  ok'", vm.OutputText);
    }

    [Fact]
    public void TSQLFormatter_BlankInputGivesNothingToCopy()
    {
        AppGlobalSettings.AppDebuggingIdentity = "TSQLFormatter";
        IOC.Initialize();
        var vm = IOC.Container.GetInstance<TSQLFormatterPageViewModel>();

        vm.InputText = "  \n ";
        vm.FormatCommand.Execute(null);
        vm.CopyCommand.Execute(null);

        // Whitespace-only input gives an empty output rather than the whitespace, so copy reports
        // nothing to copy.
        Assert.Equal(string.Empty, vm.OutputText);
        Assert.Equal("Nothing to copy", vm.StatusText);
    }

    [Fact]
    public void SQLDatabaseExporter_WritesRowsAsCsvAndJson()
    {
        AppGlobalSettings.AppDebuggingIdentity = "SQLDatabaseExporter";
        IOC.Initialize();
        var vm = IOC.Container.GetInstance<SQLDatabaseExporterPageViewModel>();
        var table = new DataTable();
        table.Columns.Add("Id", typeof(int));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Joined", typeof(DateTime));
        table.Rows.Add(1, "Ann; \"the first\"", new DateTime(2024, 1, 2, 3, 4, 5));
        table.Rows.Add(2, "Bob, Jr.", DBNull.Value);

        vm.ExportFormatIndex = 0;
        // Only fields holding the delimiter or a quote get quoted, with inner quotes doubled. The
        // date keeps seven fraction digits, and DBNull becomes an empty last field.
        Assert.Equal("Id,Name,Joined\n1,\"Ann; \"\"the first\"\"\",2024-01-02T03:04:05.0000000\n2,\"Bob, Jr.\",\n",
            vm.Format(table).Replace("\r\n", "\n"));
        vm.DelimiterIndex = 1;
        vm.IncludeHeaders = false;
        // With delimiter index 1, the semicolon, "Bob, Jr." no longer needs quotes, while the name
        // holding ';' still does.
        Assert.Equal("1;\"Ann; \"\"the first\"\"\";2024-01-02T03:04:05.0000000\n2;Bob, Jr.;\n",
            vm.Format(table).Replace("\r\n", "\n"));

        vm.ExportFormatIndex = 1;
        vm.PrettyPrintJSON = false;
        // JSON keeps Id as a number, writes the date without fraction digits, and turns DBNull
        // into null.
        Assert.Equal("[{\"Id\":1,\"Name\":\"Ann; \\\"the first\\\"\",\"Joined\":\"2024-01-02T03:04:05\"},{\"Id\":2,\"Name\":\"Bob, Jr.\",\"Joined\":null}]",
            vm.Format(table));
        vm.PrettyPrintJSON = true;
        Assert.Contains("\n    \"Name\": \"Bob, Jr.\",", vm.Format(table).Replace("\r\n", "\n"));
    }

    [Fact]
    public void SQLDatabaseExporter_BuildsTheConnectionStringAndRefusesAnEmptyServer()
    {
        AppGlobalSettings.AppDebuggingIdentity = "SQLDatabaseExporter";
        IOC.Initialize();
        var vm = IOC.Container.GetInstance<SQLDatabaseExporterPageViewModel>();

        vm.ServerAddress = "db.local";
        vm.ServerPort = "1533";
        vm.DatabaseName = "Sales";
        vm.AuthTypeIndex = 1;
        vm.Username = "reader";
        vm.Password = "pw;1";
        // The result is parsed back through SqlConnectionStringBuilder, so the password with ';'
        // must survive the quoting whole. The port is joined to the server with a comma.
        var built = new SqlConnectionStringBuilder(vm.BuildConnectionString());
        Assert.Equal(("db.local,1533", "Sales", false, "reader", "pw;1"),
            (built.DataSource, built.InitialCatalog, built.IntegratedSecurity, built.UserID, built.Password));

        // An empty port leaves the server name bare, and auth index 0 turns on integrated security
        // with no user.
        vm.ServerPort = "";
        vm.AuthTypeIndex = 0;
        built = new SqlConnectionStringBuilder(vm.BuildConnectionString());
        Assert.Equal(("db.local", true, ""), (built.DataSource, built.IntegratedSecurity, built.UserID));

        vm.ServerAddress = " ";
        vm.LoadTablesCommand.Execute(null);
        // A blank server is refused before any connection attempt, and IsBusy is reset. Both are
        // checked without waiting.
        Assert.Equal("Connection failed: Enter the server address in the connection settings", vm.ConnectionStatus);
        Assert.False(vm.IsBusy);
    }

    [Fact]
    public async Task EmailExporter_SearchesADateRangeAndExportsEmlTxtHtml()
    {
        using var mailbox = new DovecotMailbox();
        mailbox.Add("INBOX", new DateTime(2024, 1, 1), "Old news", "text/plain", "Too early");
        mailbox.Add("INBOX", new DateTime(2024, 1, 10), "Invoice 17", "text/plain", "Amount due: 42");
        mailbox.Add("INBOX", new DateTime(2024, 1, 20), "Party", "text/html", "<p>Come at <b>8</b></p><script>alert(1)</script>");
        mailbox.Add("Archive", new DateTime(2023, 6, 1), "Archived", "text/plain", "Kept");
        AppGlobalSettings.AppDebuggingIdentity = "EmailExporter";
        IOC.Initialize();
        var vm = IOC.Container.GetInstance<EmailExporterPageViewModel>();
        (vm.IMAPServer, vm.Port, vm.Username, vm.Password, vm.UseSSL) = ("127.0.0.1", mailbox.Port.ToString(), "alice", "secret", false);

        vm.RefreshFoldersCommand.Execute(null);
        await Until(() => vm.StatusMessage.StartsWith("Loaded"), vm);
        // Three messages are listed at first, so the Archive message is not among them.
        Assert.Equal(new[] { "Archive", "INBOX" }, vm.Folders.Select(f => f.Name).OrderBy(n => n));
        Assert.Equal(3, vm.Emails.Count);

        (vm.UseDateRange, vm.StartDate, vm.EndDate) = (true, new DateTimeOffset(2024, 1, 5, 0, 0, 0, TimeSpan.Zero), new DateTimeOffset(2024, 2, 1, 0, 0, 0, TimeSpan.Zero));
        vm.SearchEmailsCommand.Execute(null);
        await Until(() => vm.StatusMessage == "Loaded 2 emails", vm);
        // Results come newest first, and the message before the start date is left out.
        Assert.Equal(new[] { "Party", "Invoice 17" }, vm.Emails.Select(e => e.Subject));

        vm.OutputFolder = Path.Combine(mailbox.Folder, "out");
        vm.SelectedEmail = vm.Emails[1];
        vm.FormatIndex = 0;
        vm.ExportSelectedCommand.Execute(null);
        await Until(() => vm.StatusMessage == "Successfully exported 1 emails", vm);
        foreach (var format in new[] { 1, 2 })
        {
            vm.FormatIndex = format;
            vm.ExportAllCommand.Execute(null);
            await Until(() => vm.StatusMessage == "Successfully exported 2 emails", vm);
        }

        var files = Directory.GetFiles(vm.OutputFolder).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        // Names are the message time as yyyyMMdd_HHmmss plus the subject. The invoice gets .eml
        // from the selected export and .txt/.html from the two export-all runs; the party message
        // gets only the latter two.
        Assert.Equal(new[] { "20240110_000000_Invoice 17.eml", "20240110_000000_Invoice 17.txt", "20240110_000000_Invoice 17.html",
            "20240120_000000_Party.html", "20240120_000000_Party.txt" }.OrderBy(n => n), files);
        var eml = MimeKit.MimeMessage.Load(Path.Combine(vm.OutputFolder, "20240110_000000_Invoice 17.eml"));
        Assert.Equal(("Invoice 17", "Amount due: 42"), (eml.Subject, eml.TextBody.Trim()));
        Assert.Contains("Subject: Invoice 17", File.ReadAllText(Path.Combine(vm.OutputFolder, "20240110_000000_Invoice 17.txt")));
        var html = File.ReadAllText(Path.Combine(vm.OutputFolder, "20240120_000000_Party.html"));
        Assert.Contains("<b>8</b>", html);
        // The HTML export keeps the markup but drops the script.
        Assert.DoesNotContain("alert", html);

        vm.EndDate = new DateTimeOffset(2024, 1, 20, 0, 0, 0, TimeSpan.Zero);   // the end day's mail is included
        vm.SearchEmailsCommand.Execute(null);
        await Until(() => vm.StatusMessage == "Loaded 2 emails", vm);
        vm.SearchText = "Invoice";
        vm.SearchEmailsCommand.Execute(null);
        // A text search filters the loaded mail with no server round trip, so the result is
        // checked without waiting.
        Assert.Equal("Invoice 17", Assert.Single(vm.Emails).Subject);
        vm.SearchText = "Party";   // a second search looks through all the loaded mail again
        vm.SearchEmailsCommand.Execute(null);
        Assert.Equal("Party", Assert.Single(vm.Emails).Subject);
    }

    [Fact]
    public void EmailExporter_RefusesToExportWhenNothingIsSelected()
    {
        AppGlobalSettings.AppDebuggingIdentity = "EmailExporter";
        IOC.Initialize();
        var vm = IOC.Container.GetInstance<EmailExporterPageViewModel>();

        vm.ExportSelectedCommand.Execute(null);

        Assert.Equal("No emails selected for export", vm.StatusMessage);
    }

    static async Task Until(Func<bool> done, EmailExporterPageViewModel vm)
    {
        // 300 tries of 100 ms, about 30 seconds. A failure reports both status messages.
        for (var i = 0; i < 300 && !done(); i++) await Task.Delay(100);
        Assert.True(done(), vm.StatusMessage + " / " + vm.ConnectionStatus);
    }

    /// <summary>Debian's dovecot (dovecot-imapd) serving a maildir on a free 127.0.0.1 port, plain login alice/secret.</summary>
    sealed class DovecotMailbox : IDisposable
    {
        readonly System.Diagnostics.Process _process;
        public string Folder { get; } = Directory.CreateTempSubdirectory("dovecot-").FullName;
        public int Port { get; }
        static readonly bool IsRoot = Environment.UserName == "root";
        int _count;

        public DovecotMailbox()
        {
            // 0b111_101_101 is rwxr-xr-x, so the accounts dovecot runs under can enter the folder
            // when the test runs as root.
            File.SetUnixFileMode(Folder, (UnixFileMode)0b111_101_101);
            // Port 0 lets the OS pick a free port. The listener is stopped at once so dovecot can
            // bind that port.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            Port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            File.WriteAllText(Path.Combine(Folder, "users"), "alice:{PLAIN}secret\n");
            // As root, dovecot runs its services under its own system accounts. Otherwise
            // everything runs as the current user.
            var user = IsRoot ? "dovecot" : Environment.UserName;
            File.WriteAllText(Path.Combine(Folder, "dovecot.conf"), $$"""
                base_dir = {{Folder}}/run
                state_dir = {{Folder}}/run
                log_path = {{Folder}}/dovecot.log
                protocols = imap
                listen = 127.0.0.1
                ssl = no
                disable_plaintext_auth = no
                auth_mechanisms = plain login
                first_valid_uid = 1
                default_internal_user = {{(IsRoot ? "dovecot" : user)}}
                default_internal_group = {{(IsRoot ? "dovecot" : user)}}
                default_login_user = {{(IsRoot ? "dovenull" : user)}}
                mail_location = maildir:{{Folder}}/mail
                passdb {
                  driver = passwd-file
                  args = scheme=PLAIN {{Folder}}/users
                }
                userdb {
                  driver = static
                  args = uid={{user}} gid={{user}} home={{Folder}}/mail
                }
                service imap-login {
                  chroot =
                  inet_listener imap {
                    address = 127.0.0.1
                    port = {{Port}}
                  }
                  inet_listener imaps {
                    port = 0
                  }
                }
                service anvil {
                  chroot =
                }
                """);
            // -F keeps dovecot in the foreground, so this Process handle is the server itself and
            // Dispose can kill it.
            _process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("/usr/sbin/dovecot", $"-F -c {Folder}/dovecot.conf") { UseShellExecute = false });
            // Waits up to 100 tries of 100 ms for the port to accept a connection. On timeout, the
            // dovecot log goes into the exception.
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    using var client = new System.Net.Sockets.TcpClient("127.0.0.1", Port);
                    return;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("dovecot did not start: " + File.ReadAllText(Path.Combine(Folder, "dovecot.log")));
        }

        public void Add(string folder, DateTime date, string subject, string contentType, string body)
        {
            // In maildir layout, INBOX is the mail root and other folders are dot-prefixed
            // subfolders, each needing cur, new and tmp.
            var dir = Path.Combine(Folder, "mail", folder == "INBOX" ? "" : "." + folder);
            foreach (var sub in new[] { "cur", "new", "tmp" }) Directory.CreateDirectory(Path.Combine(dir, sub));
            // Files go straight into cur with the ":2,S" info suffix, which marks them seen. The
            // counter keeps the names unique.
            var file = Path.Combine(dir, "cur", $"{++_count}.test:2,S");
            File.WriteAllText(file, $"From: Bob <bob@example.org>\r\nTo: alice@example.org\r\nSubject: {subject}\r\n" +
                $"Date: {date.ToString("ddd, d MMM yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)} +0000\r\n" +
                $"MIME-Version: 1.0\r\nContent-Type: {contentType}; charset=utf-8\r\n\r\n{body}\r\n");
            // Dovecot takes a maildir message's received date from the file's modification time,
            // so it is set to match the Date header.
            File.SetLastWriteTimeUtc(file, date);
            // As root, the files the test writes belong to root, so the mail tree is handed to the
            // dovecot account that reads it.
            if (IsRoot) System.Diagnostics.Process.Start("chown", $"-R dovecot:dovecot {Folder}/mail").WaitForExit();
        }

        public void Dispose()
        {
            // Kill(true) also stops dovecot's child processes before its folder is deleted.
            _process.Kill(true);
            _process.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }
}

/// <summary>The PDF converter: its tools from the shipped spdfsettings.json, run by the stand-in Stirling-PDF server.</summary>
[Collection(StandInServerCollection.Name)]
public class PdfConverterJobsTests(StandInServerFixture fixture)
{
    // A one-page PDF showing the text
    static string Pdf(string folder, string name, string text)
    {
        // Objects are numbered from 1 in array order. The stream's /Length is the text length plus
        // the 30 fixed characters around it, so the text must not contain parentheses or
        // backslashes.
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {text.Length + 30} >>\nstream\nBT /F1 18 Tf 20 40 Td ({text}) Tj ET\nendstream", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
        };
        var pdf = new System.Text.StringBuilder("%PDF-1.4\n");
        // Each object's offset is taken before it is appended. These character offsets equal byte
        // offsets only because the content is ASCII.
        var offsets = objects.Select((o, i) => { var at = pdf.Length; pdf.Append($"{i + 1} 0 obj\n{o}\nendobj\n"); return at; }).ToList();
        var xref = pdf.Length;
        // Entry 0 is the free-list head. Every entry is exactly 20 bytes, including the trailing
        // space and newline.
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n").Append(string.Concat(offsets.Select(o => $"{o:D10} 00000 n \n")));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        var path = Path.Combine(folder, name);
        File.WriteAllText(path, pdf.ToString());
        return path;
    }

    [Fact]
    public async Task PDFConverter_MergesTwoPdfsThenExtractsTheirText()
    {
        AppGlobalSettings.AppDebuggingIdentity = "PDFConverter";
        IOC.Initialize();
        UtilityJobsTests.LoadRuntimeConfigs();
        AppGlobalSettings.PDFConverterHost = fixture.BaseUrl;
        var vm = IOC.Container.GetInstance<PDFHomePageViewModel>();
        var folder = Directory.CreateTempSubdirectory("pdfconverter_").FullName;
        var first = Pdf(folder, "first.pdf", "Alpha page");
        var second = Pdf(folder, "second.pdf", "Beta page");

        await vm.LoadAsync("Organize");
        Assert.Equal(["general/merge-pdfs", "general/rotate-pdf"], vm.Tools.Select(t => t.Key));
        Assert.False(await vm.ConvertAsync(vm.Tools[0], null)); // nothing picked: nothing is sent
        Assert.Empty(vm.Outputs);
        Assert.True(await vm.ConvertAsync(vm.Tools[0], [first, second]));
        var merged = Assert.Single(vm.Outputs);
        // The merged file is named after the first input with "_merged" and saved beside it.
        Assert.Equal(Path.Combine(folder, "first_merged.pdf"), merged);

        await vm.LoadAsync("Converters");
        Assert.True(await vm.ConvertAsync(vm.Tools.Single(t => t.Key == "convert/pdf/text"), [merged, second]));
        Assert.Equal(2, vm.Outputs.Length);
        var text = File.ReadAllText(vm.Outputs[0]);
        // The first PDF's text comes before the second's, so the merge follows the order the files
        // were given.
        Assert.True(text.IndexOf("Alpha page") < text.IndexOf("Beta page"), text);
        Assert.Equal("Beta page", File.ReadAllText(vm.Outputs[1]).Trim());
    }
}
