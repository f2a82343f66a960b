using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using WhisperUI.Services;
using WhisperUI.Services.DatabaseProviders;
using Xunit;
using static WhisperUI.Tests.ChatbotJobsTests;

namespace WhisperUI.Tests;

/// <summary>AI SQL query builder: SQL generated from a described question against the real schema of Debian's
/// PostgreSQL and MariaDB, run, and its rows read back.</summary>
[Collection(StandInServerCollection.Name)]
public class ChatbotJobsSqlTests
{
    readonly StandInServerFixture fixture;

    public ChatbotJobsSqlTests(StandInServerFixture fixture) => this.fixture = fixture;

    /// <summary>
    /// The schema key differs by server: PostgreSQL's carries the public schema, MariaDB's is the
    /// bare table name.
    /// </summary>
    [Theory]
    [InlineData(DatabaseType.PostgreSQL, "TABLE:public.items")]
    [InlineData(DatabaseType.MySQL, "TABLE:items")]
    public async Task SQLQueryBuilder_GeneratesSqlFromTheSchemaAndRunsIt(DatabaseType type, string table)
    {
        using var host = new DatabaseHost(type);
        Start("AISQLQueryBuilder", fixture.BaseUrl);
        var builder = IOC.Container.GetInstance<IAISQLQueryBuilderService>();
        var db = DatabaseProviderFactory.GetProvider(type);
        // No password: the PostgreSQL cluster trusts every login, and MariaDB runs without grant
        // tables.
        var cs = db.BuildConnectionString("127.0.0.1", host.Port.ToString(), host.Database, false, "tester", "");
        // Three rows in insertion order: pen, ink, nib.
        await db.ExecuteNonQueryAsync(cs, "CREATE TABLE items (id int PRIMARY KEY, name text NOT NULL); INSERT INTO items VALUES (1, 'pen'), (2, 'ink'), (3, 'nib')");
        var schema = await db.GetDatabaseSchemaAsync(cs);

        var countSql = await builder.GenerateSQLAsync("how many items are there?", "SELECT", schema, type);
        var count = await db.ExecuteQueryAsync(cs, countSql);
        var listSql = await builder.GenerateSQLAsync("show the items", "SELECT", schema, type);
        var list = await db.ExecuteQueryAsync(cs, listSql);

        Assert.Contains(table, schema.Keys);
        // Rows are read by column name, so the generated count query must give a column called
        // count.
        Assert.Equal(3L, Convert.ToInt64(count.Rows.Single()["count"]));
        Assert.Equal(new[] { "pen", "ink", "nib" }, list.Rows.Select(r => r["name"].ToString()));
        // An empty question is refused with ArgumentException before any SQL is made.
        await Assert.ThrowsAsync<ArgumentException>(() => builder.GenerateSQLAsync("", "SELECT", schema, type));

        var pair = await db.ExecuteQueryAsync(cs, "SELECT 1 AS id, 2 AS id");   // a repeated column name keeps both values
        // The repeated name gets the suffix _1.
        Assert.Equal(new[] { "id", "id_1" }, pair.Columns);
        Assert.Equal((1L, 2L), (Convert.ToInt64(pair.Rows.Single()["id"]), Convert.ToInt64(pair.Rows.Single()["id_1"])));

        await db.ExecuteNonQueryAsync(cs, "CREATE TABLE pairs (x int, y int, PRIMARY KEY (x, y)); CREATE TABLE links (p int, q int, FOREIGN KEY (p, q) REFERENCES pairs (x, y))");
        var links = (await db.GetDatabaseSchemaAsync(cs))[table.Replace("items", "links")];   // a two-column key pairs its columns in order
        Assert.Equal(2, links.Count);
        // Each entry starts with the local column and ends with the referenced table.column, maybe
        // followed by "]": p pairs with x, and q with y.
        Assert.Matches(@"^p .*pairs\.x\]?$", links[0]);
        Assert.Matches(@"^q .*pairs\.y\]?$", links[1]);

        var page = IOC.Container.GetInstance<AISQLQueryBuilderPageViewModel>();   // the page runs SQL on the connection of its settings
        await page.OnNavigatedTo(null);
        (page.DatabaseType, page.ServerAddress, page.ServerPort, page.DatabaseName, page.AuthTypeIndex, page.Username, page.Password) =
            (type, "127.0.0.1", host.Port.ToString(), host.Database, 1, "tester", "");
        page.GeneratedSQL = "-- the items\nSELECT name FROM items";   // a comment line before the query: its rows are shown
        // The cast lets the test await the run. ICommand.Execute returns before the rows are in.
        await ((Data.DatabaseExporter.AsyncCommand)page.ExecuteSQLCommand).ExecuteAsync();
        Assert.Equal(3, page.QueryResults.Count);
        page.GeneratedSQL = "DELETE FROM items";   // a plan only: nothing is deleted
        await ((Data.DatabaseExporter.AsyncCommand)page.ExplainSQLCommand).ExecuteAsync();
        // The count is still 3, so the DELETE was only explained, not run.
        Assert.Equal(3L, Convert.ToInt64((await db.ExecuteQueryAsync(cs, "SELECT count(*) AS n FROM items")).Rows.Single()["n"]));
    }

    /// <summary>A PostgreSQL cluster (run as the postgres account: initdb refuses root) or a MariaDB server (any user
    /// without password, database "shop") made now in a temporary folder.</summary>
    sealed class DatabaseHost : IDisposable
    {
        readonly Process server;
        public int Port { get; }
        public string Database { get; }

        public DatabaseHost(DatabaseType type)
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "chatbotjobs-db-" + Guid.NewGuid().ToString("N")[..8])).FullName;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // PostgreSQL uses the postgres database that initdb makes. MariaDB's shop is created
            // once the server answers.
            var mariadb = type == DatabaseType.MySQL;
            Database = mariadb ? "shop" : "postgres";
            // chown comes first because initdb and mariadb-install-db run as postgres or mysql and
            // write into this folder. "-A trust -U tester" makes tester the superuser with no
            // password.
            Run("/bin/sh", "-c", mariadb
                ? $"chown mysql {dir} && mariadb-install-db --no-defaults --datadir={dir}/data --user=mysql --skip-test-db"
                : $"chown postgres {dir} && runuser -u postgres -- /usr/lib/postgresql/15/bin/initdb -D {dir}/data -A trust -U tester --no-sync");
            var start = mariadb
                ? new ProcessStartInfo("mariadbd", $"--no-defaults --datadir={dir}/data --user=mysql --port={Port} --bind-address=127.0.0.1 --socket={dir}/sock --skip-grant-tables --skip-log-bin")
                : new ProcessStartInfo("runuser", $"-u postgres -- /usr/lib/postgresql/15/bin/postgres -D {dir}/data -p {Port} -k {dir} -c listen_addresses=127.0.0.1 -c fsync=off");
            start.RedirectStandardError = true;
            server = Process.Start(start);
            // Stderr is read and dropped so a full pipe can't block the server.
            server.ErrorDataReceived += (_, _) => { };
            server.BeginErrorReadLine();
            for (var i = 0; i < 100; i++, Thread.Sleep(100))
            {
                try
                {
                    using var probe = new TcpClient("127.0.0.1", Port);
                    // A short pause after the port opens, before the first login.
                    Thread.Sleep(300);
                    // Only SocketException is caught, so a failing CREATE DATABASE throws out of
                    // the constructor instead of being retried.
                    if (mariadb) Run("mariadb", "--no-defaults", "-h", "127.0.0.1", "-P", Port.ToString(), "-u", "tester", "-e", "CREATE DATABASE shop");
                    return;
                }
                catch (SocketException)
                {
                }
            }
            throw new TimeoutException(type + " did not start");
        }

        static void Run(string file, params string[] args)
        {
            using var p = Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true });
            p.WaitForExit();
            if (p.ExitCode != 0) throw new InvalidOperationException($"{file} failed: {p.StandardError.ReadToEnd()}");
        }

        public void Dispose()
        {
            server.Kill(true);
            server.Dispose();
        }
    }
}
