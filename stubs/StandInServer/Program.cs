// Stand-in server for the hosts the app talks to that cannot be had here: the cloud chatbot service, the
// chat/text/translator services, the local llama API server (NativeResource.llamaapi, started by
// XChatGPTHttpStartServerMini with "--urls"), OpenAI/Groq/Azure-style chat completions, Ollama, the
// whisper.cpp server and the Piper TTS server. No model runs: every answer is computed from the request.
// Start: dotnet run --project stubs/StandInServer -- --urls http://127.0.0.1:5199 [--ModelsFolder DIR]
//        [--OllamaModels "llama3.2:latest,qwen2.5:0.5b"]
//
// Endpoint -> app classes that call it (hosts in the app are hard-coded *.example URLs or settings):
//  POST /api/Chatbot/CompletionWithFiles  ChatbotService (AIConversationHelper callers, DocumentQnAServiceBase,
//       AIImageQnAService, AICocktailsService, AICurrencyAIService, AISQLQueryBuilderService, AISSHService,
//       AIPowerShellService, AIOCRService, AIAskTubeService, AITextTranslatorPageViewModel, and the
//       AIPDF/AIDOCX/AIXLSX/AIPPTXGeneratorService document generators)
//  GET|PUT|POST|DELETE /api/cache/{key}   bytes of generated documents (what GCPGlobalCache would read; the
//       app names no endpoint for it - this shape is the stand-in's own)
//  POST /api/chatgpt/asks                 ChatPage (Apps/ChatGPT)
//  GET  /api/Translator/GetLanguageNames  AITextTranslatorPageViewModel, AIOCRService, TesseractOCRService
//  POST /api/SystemPrompt/Chat            AIVoiceTypingPageViewModel (CorrectTextAsync)
//  GET  /api/llama/paths, POST /api/llama/ask, POST /api/llama/document (answers quote the documents), GET /api/llama/cancel,
//       GET /api/control/shutdown, SignalR hub /api/chatHub (ReceiveMessage(sid, chunk))
//                                         Llama2ChatPageViewModel, ChatPDFPageViewModel, GPTModelsPageViewModel,
//                                         XChatGPTHttpStartServerMini
//  POST /v1/chat/completions, /openai/v1/chat/completions, /chat/completions,
//       /openai/deployments/{name}/chat/completions
//                                         OpenAIGPTClient (via GroqApiClient), AzureAIGPTClient (Azure.AI.OpenAI)
//  GET /, GET /api/tags, GET /api/version, POST /api/chat   OllamaGPTProxyClient (OllamaSharp)
//  GET /api/whispercpp, POST /api/whispercpp/inference (and /inference), GET /api/chrome/ping,
//       POST /api/chrome/towav            RemoteWhisperListenClient
//  GET /api/tts/version, POST /api/tts/speak   RemotePiperSpeechService
//  POST /api/AAA/RuntimeTemplates, POST /api/AAA/Token/{service}   RuntimeService, ApiTokenSource (RuntimeConfigEndpoints.cs)
using System.Collections.Concurrent;
using System.Globalization;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.SignalR;
using StandInServer;

// The endpoints mapped here answer with text that Answer builds from the request they got. Three
// in-memory dictionaries are shared across requests. cache holds the generated documents under the
// keys the chatbot route hands out; the /api/cache routes serve and replace them, and the same
// dictionary is passed to MapPhotoOpsEndpoints. llamaSessions keeps the messages asked per id.
// running holds each SignalR stream's CancellationTokenSource by sid, so /api/llama/cancel can cut
// that stream short. ReadJsonAsync, ParseLoose and Str turn JSON, double-encoded JSON and forms
// into case-insensitive nodes and strings.
var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
builder.Services.Configure<FormOptions>(o => o.MultipartBodyLengthLimit = 1L << 30);
builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = 1L << 30);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var cfg = app.Configuration;
var cache = new ConcurrentDictionary<string, byte[]>();
var llamaSessions = new ConcurrentDictionary<string, List<string>>();
var running = new ConcurrentDictionary<string, CancellationTokenSource>();
var json = new JsonSerializerOptions { PropertyNamingPolicy = null };
var started = DateTime.UtcNow;

app.MapHub<ChatHub>("/api/chatHub");

// ---- cloud chatbot service (multipart, bearer token) -> {"message": ...}
app.MapPost("/api/Chatbot/CompletionWithFiles", async (HttpRequest req) =>
{
    if (!ApiTokens.IsIssued(req))
        return Results.Json(new { message = "", error = "missing bearer token" }, statusCode: 401);
    if (!req.HasFormContentType) return Results.Json(new { message = "", error = "multipart form expected" }, statusCode: 400);
    var form = await req.ReadFormAsync();
    string message = form["message"].ToString(), system = form["systemMessage"].ToString();
    if (MediaAnswers.FFmpegCommand(system, message) is { } ffmpegCommand) return Results.Json(new { message = ffmpegCommand });
    var files = new List<(string name, byte[] bytes, string type)>();
    foreach (var f in form.Files)
    {
        using var ms = new MemoryStream();
        await f.CopyToAsync(ms);
        files.Add((f.FileName, ms.ToArray(), f.ContentType ?? ""));
    }
    var fileList = files.Select(f => $"{f.name} ({f.bytes.Length} bytes)").ToList();

    var kind = Regex.Match(system, @"\b(pdf|docx|xlsx|pptx)_generator_", RegexOptions.IgnoreCase);
    if (kind.Success)   // the document generators: make the file, keep it in the cache, answer with its key
    {
        if (files.Count > 0 && files.All(f => f.bytes.Length == 0))   // nothing to build from: the {success:false, error} reply
            return Results.Json(new { message = JsonSerializer.Serialize(new { success = false, error = "The attached files are empty: nothing to build the document from." }, json) });
        var k = kind.Groups[1].Value.ToLowerInvariant();
        var fileName = Regex.Match(message, @"with the filename:\s*(.+)").Groups[1].Value.Trim();
        if (fileName.Length == 0) fileName = "output." + k;
        var instr = Regex.Match(message, @"Instructions:\s*\n(.*?)\n\s*\n\s*Please analyze", RegexOptions.Singleline);
        var lines = new List<string> { "Instructions: " + (instr.Success ? instr.Groups[1].Value.Trim() : Answer.Question(message)) };
        lines.Add($"Source files ({files.Count}): " + string.Join(", ", fileList));
        foreach (var f in files.Where(f => f.type.StartsWith("text/") || Regex.IsMatch(f.name, @"\.(txt|md|csv|rtf)$", RegexOptions.IgnoreCase)))
            lines.AddRange(Encoding.UTF8.GetString(f.bytes).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Take(10).Select(l => $"{f.name}: {l}"));
        var bytes = Documents.Make(k, Path.GetFileNameWithoutExtension(fileName), lines);
        var key = $"{k}_generator_{DateTime.UtcNow:yyyyMMdd}_{Answer.Hash(message + string.Join("|", fileList))[..12]}";
        cache[key] = bytes;
        return Results.Json(new { message = JsonSerializer.Serialize(new { success = true, cacheKey = key, fileName, fileSize = bytes.Length }, json) });
    }

    var history = files.Where(f => f.name == "conversation_history.txt")
        .Sum(f => Regex.Matches(Encoding.UTF8.GetString(f.bytes), @"^\[[A-Z]+\] \(", RegexOptions.Multiline).Count);
    var answer = Answer.Of(Answer.Question(message), 1 + history, fileList);
    if (form["responseFormat"] == "json_object")
        answer = JsonSerializer.Serialize(new { answer, attachments = files.Select(f => new { name = f.name, size = f.bytes.Length }) }, json);
    return Results.Json(new { message = answer });
});

// ---- cache of generated files (the app's GCPGlobalCache is missing: this is the stand-in's shape)
app.MapGet("/api/cache/{key}", (string key) => cache.TryGetValue(key, out var b) ? Results.Bytes(b, "application/octet-stream") : Results.NotFound());
app.MapMethods("/api/cache/{key}", new[] { "PUT", "POST" }, async (string key, HttpRequest req) =>
{
    using var ms = new MemoryStream();
    await req.Body.CopyToAsync(ms);
    cache[key] = ms.ToArray();
    return Results.Json(new { key, size = ms.Length });
});
app.MapDelete("/api/cache/{key}", (string key) => Results.Json(new { deleted = cache.TryRemove(key, out _) }));

// ---- chat service: body is the JSON array of MessageItem (Newtonsoft, PascalCase); reply is plain text
app.MapPost("/api/chatgpt/asks", async (HttpRequest req) =>
{
    var items = (await ReadJsonAsync(req)) as JsonArray ?? new JsonArray();
    var last = items.LastOrDefault(i => Str(i, "IsSystemMessage") != "true");
    return Results.Text(Answer.Of(Str(last, "Message"), items.Count, Array.Empty<string>()), "text/plain", Encoding.UTF8);
});

// ---- translator language names: [{code, name, nativeName, dir}] from the machine's ICU culture data
app.MapGet("/api/Translator/GetLanguageNames", () => Results.Json(CultureInfo.GetCultures(CultureTypes.NeutralCultures)
    .Where(c => c.Name.Length > 0).OrderBy(c => c.Name, StringComparer.Ordinal)
    .Select(c => new { code = c.Name, name = c.EnglishName, nativeName = c.NativeName, dir = c.TextInfo.IsRightToLeft ? "rtl" : "ltr" })));

// ---- text service: {command, model, responseType, systemPrompt} -> {"result": "<json {\"result\": ...}>"}
app.MapPost("/api/SystemPrompt/Chat", async (HttpRequest req) =>
{
    var body = await ReadJsonAsync(req);
    var command = Str(body, "command");
    var bracket = Regex.Match(command, @"\[(.*)\]", RegexOptions.Singleline);   // the text to act on
    var result = bracket.Success ? Answer.Tidy(bracket.Groups[1].Value) : Answer.Of(command, 1, Array.Empty<string>());
    var inner = Str(body, "responseType") == "json" ? JsonSerializer.Serialize(new { result }, json) : result;
    return Results.Json(new { result = inner });
});

// ---- local llama API server
app.MapGet("/api/llama/paths", () => Results.Json(new
{
    llama = Environment.ProcessPath,
    llama_gpu = Environment.ProcessPath,
    models_folder = cfg["ModelsFolder"] ?? Path.Combine(Path.GetTempPath(), "standin-models"),
}));
app.MapPost("/api/llama/ask", async (HttpRequest req, string? id, string? sid, IHubContext<ChatHub> hub) =>
{
    var body = await ReadJsonAsync(req);
    var message = Str(body, "Message");
    var history = llamaSessions.GetOrAdd(id ?? "", _ => new List<string>());
    int count;
    lock (history)
    {
        if (Str(body, "forgetHistory") == "true") history.Clear();
        history.Add(message);
        count = history.Count;
    }
    var answer = Answer.Of(message, count, LocalFiles(body?["Documents"] as JsonArray), Path.GetFileName(Str(body, "ModelPath")))
        + await QuoteAsync(message, body?["Documents"] as JsonArray);
    return Results.Json(await StreamAsync(hub, sid ?? "", answer));
});
app.MapPost("/api/llama/document", async (HttpRequest req, string? id, string? sid, IHubContext<ChatHub> hub) =>
{
    var body = await ReadJsonAsync(req);
    var answer = Answer.Of(Str(body, "Message"), 1, LocalFiles(body?["Documents"] as JsonArray), Path.GetFileName(Str(body, "ModelPath")))
        + await QuoteAsync(Str(body, "Message"), body?["Documents"] as JsonArray);
    return Results.Json(await StreamAsync(hub, sid ?? "", answer));
});
app.MapGet("/api/llama/cancel", (string? sid) =>
{
    if (sid == null || !running.TryGetValue(sid, out var cts)) return Results.Json(false);
    try { cts.Cancel(); } catch (ObjectDisposedException) { }
    return Results.Json(true);
});
app.MapGet("/api/control/shutdown", (IHostApplicationLifetime life) => { life.StopApplication(); return Results.Text("shutting down"); });

// ---- OpenAI-style chat completions (Groq layout, plain /v1, Azure deployments)
foreach (var path in new[] { "/v1/chat/completions", "/openai/v1/chat/completions", "/chat/completions", "/openai/deployments/{deployment}/chat/completions" })
    app.MapPost(path, ChatCompletionsAsync);

// No authorization header is checked here, and on the Azure route no api-version query is checked
// either; OpenAI and Azure OpenAI reject requests that lack them.
async Task<IResult> ChatCompletionsAsync(HttpContext ctx, string? deployment)
{
    if (await ReadJsonAsync(ctx.Request) is not JsonObject body || body["messages"] is not JsonArray messages)
        return Results.Json(new { error = new { message = "'messages' is required", type = "invalid_request_error" } }, statusCode: 400);
    var model = Str(body, "model") is { Length: > 0 } m ? m : deployment ?? "stand-in";
    var last = messages.LastOrDefault(x => Str(x, "role") == "user") ?? messages.LastOrDefault();
    string question; int images = 0;
    if (last?["content"] is JsonArray parts)   // [{type:text,text}, {type:image_url,...}]
    {
        question = string.Join(" ", parts.Where(p => Str(p, "type") == "text").Select(p => Str(p, "text")));
        images = parts.Count(p => Str(p, "type") is "image_url" or "image");
    }
    else question = Str(last, "content");
    var answer = Answer.Of(question, messages.Count, images > 0 ? new[] { $"{images} image(s)" } : Array.Empty<string>(), model);
    // The id is derived from a hash of the request body, so two identical requests get the same
    // id, whereas OpenAI gives every completion its own id.
    var id = "chatcmpl-" + Answer.Hash(body.ToJsonString())[..24];
    var created = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    if (body["stream"]?.GetValueKind() == JsonValueKind.True)
    {
        ctx.Response.ContentType = "text/event-stream";
        ctx.Response.Headers.CacheControl = "no-cache";
        async Task Send(object delta, string? finish)
        {
            var chunk = new { id, @object = "chat.completion.chunk", created, model, choices = new[] { new { index = 0, delta, finish_reason = finish } } };
            await ctx.Response.WriteAsync("data: " + JsonSerializer.Serialize(chunk, json) + "\n\n");
            await ctx.Response.Body.FlushAsync();
        }
        await Send(new { role = "assistant", content = "" }, null);
        foreach (var c in Answer.Chunks(answer)) await Send(new { content = c }, null);
        await Send(new { }, "stop");
        await ctx.Response.WriteAsync("data: [DONE]\n\n");
        return Results.Empty;
    }
    // Token counts here are counts of whitespace-separated words, not tokenizer tokens as in
    // OpenAI's usage block. A content that is an array of parts is counted through Str by its
    // serialized JSON.
    int promptTokens = Answer.Words(string.Join(" ", messages.Select(x => Str(x, "content")))), outTokens = Answer.Words(answer);
    return Results.Json(new
    {
        id, @object = "chat.completion", created, model,
        choices = new[] { new { index = 0, message = new { role = "assistant", content = answer }, finish_reason = "stop" } },
        usage = new { prompt_tokens = promptTokens, completion_tokens = outTokens, total_tokens = promptTokens + outTokens },
    });
}

// ---- Ollama
string[] OllamaModels() => (cfg["OllamaModels"] ?? "llama3.2:latest").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
app.MapGet("/", () => Results.Text("Ollama is running"));
// This version string is fixed; a real Ollama server reports its own version.
app.MapGet("/api/version", () => Results.Json(new { version = "0.0.0-standin" }));
// Every listed model has size 0 and a digest that is the SHA-256 of its name, where Ollama reports
// the size and digest of the model itself.
app.MapGet("/api/tags", () => Results.Json(new
{
    models = OllamaModels().Select(n => new
    {
        name = n, model = n, modified_at = started.ToString("o"), size = 0L, digest = Answer.Hash(n),
        details = new { format = "gguf", family = n.Split(':')[0], parameter_size = "", quantization_level = "" },
    }),
}));
app.MapPost("/api/chat", async (HttpContext ctx) =>
{
    if (await ReadJsonAsync(ctx.Request) is not JsonObject body || body["messages"] is not JsonArray messages)
        return Results.Json(new { error = "messages required" }, statusCode: 400);
    var model = Str(body, "model");
    var last = messages.LastOrDefault(x => Str(x, "role") == "user") ?? messages.LastOrDefault();
    var images = messages.Sum(x => (x?["images"] as JsonArray)?.Count ?? 0);
    var answer = Answer.Of(Str(last, "content"), messages.Count, images > 0 ? new[] { $"{images} image(s)" } : Array.Empty<string>(), model);
    // The durations are fixed at 1,000,000 ns and prompt_eval_count is the number of messages,
    // unlike Ollama, which reports measured times and prompt tokens. eval_count is the answer's
    // word count.
    object Done(string content) => new
    {
        model, created_at = DateTime.UtcNow.ToString("o"), message = new { role = "assistant", content }, done = true, done_reason = "stop",
        total_duration = 1000000L, load_duration = 0L, prompt_eval_count = messages.Count, prompt_eval_duration = 0L,
        eval_count = Answer.Words(answer), eval_duration = 1000000L,
    };
    if (body["stream"]?.GetValueKind() == JsonValueKind.False) return Results.Json(Done(answer));
    ctx.Response.ContentType = "application/x-ndjson";
    foreach (var c in Answer.Chunks(answer))
    {
        var line = new { model, created_at = DateTime.UtcNow.ToString("o"), message = new { role = "assistant", content = c }, done = false };
        await ctx.Response.WriteAsync(JsonSerializer.Serialize(line, json) + "\n");
        await ctx.Response.Body.FlushAsync();
    }
    await ctx.Response.WriteAsync(JsonSerializer.Serialize(Done(""), json) + "\n");
    return Results.Empty;
});

// ---- whisper.cpp server: recognition by pocketsphinx
app.MapGet("/api/whispercpp", async (CancellationToken ct) =>
    Results.Json(new { status = "ok", engine = "pocketsphinx_continuous", model = "en-us", ffmpeg = (await Speech.RunAsync("ffmpeg", ct, "-version")).stdout.Split('\n')[0] }));
foreach (var path in new[] { "/api/whispercpp/inference", "/inference" })
    app.MapPost(path, async (HttpRequest req, CancellationToken ct) =>
    {
        if (!req.HasFormContentType) return Results.Json(new { error = "multipart form with 'file' expected" }, statusCode: 400);
        var form = await req.ReadFormAsync(ct);
        // When no part is named file, the first uploaded file is taken instead; the whisper.cpp
        // server answers with an error in that case.
        var file = form.Files.GetFile("file") ?? form.Files.FirstOrDefault();
        if (file == null) return Results.Json(new { error = "no 'file' part" }, statusCode: 400);
        using var ms = new MemoryStream();
        await file.CopyToAsync(ms, ct);
        try
        {
            var text = await Speech.RecogniseAsync(ms.ToArray(), ct);
            // Only "text" gives plain text. Every other response_format, including the srt, vtt
            // and verbose_json that whisper.cpp serves, gets the {text} JSON.
            return form["response_format"] == "text" ? Results.Text(text + "\n") : Results.Json(new { text });
        }
        catch (InvalidDataException e) { return Results.Json(new { error = e.Message }, statusCode: 400); }
    });
app.MapGet("/api/chrome/ping", () => Results.Text("pong"));
app.MapPost("/api/chrome/towav", async (HttpRequest req, CancellationToken ct) =>
{
    using var ms = new MemoryStream();
    await req.Body.CopyToAsync(ms, ct);
    return Results.Text(Convert.ToBase64String(await Speech.ToWav16kAsync(ms.ToArray(), ct, pad: false)));
});

// ---- Piper TTS server: espeak-ng; {"path": base64(gzip(wav))}
app.MapGet("/api/tts/version", async (CancellationToken ct) => Results.Json(new { version = await Speech.EspeakVersionAsync(ct), engine = "espeak-ng" }));
app.MapPost("/api/tts/speak", async (HttpRequest req, CancellationToken ct) =>
{
    var body = await ReadJsonAsync(req);
    var text = Str(body, "text");
    if (ParseLoose(text) is JsonObject inner) text = Str(inner, "text");   // Piper input: {"text": ..., "speaker_id": ...}
    if (string.IsNullOrWhiteSpace(text)) return Results.Json(new { error = "no text" }, statusCode: 400);
    var wav = await Speech.SpeakAsync(text, Str(body, "lang"), double.TryParse(Str(body, "speed"), NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 1, ct);
    using var gz = new MemoryStream();
    using (var z = new GZipStream(gz, CompressionLevel.Optimal, true)) z.Write(wav);
    return Results.Json(new { path = Convert.ToBase64String(gz.ToArray()) });
});

app.MapRuntimeConfigEndpoints();
app.MapChatbotJobsEndpoints();
app.MapDownloadsEndpoints();
app.MapSubtitlesEndpoints();
app.MapMediaEndpoints();
app.MapSdApiEndpoints();
app.MapWhisperEndpoints();
app.MapPdfEndpoints();
app.MapPhotoOpsEndpoints(cache);
app.Run();

// ---- helpers
async Task<string> StreamAsync(IHubContext<ChatHub> hub, string sid, string answer)
{
    using var cts = new CancellationTokenSource();
    running[sid] = cts;
    var sent = new StringBuilder();
    try
    {
        foreach (var chunk in Answer.Chunks(answer))
        {
            if (cts.IsCancellationRequested) break;
            await hub.Clients.All.SendAsync("ReceiveMessage", sid, chunk);
            sent.Append(chunk);
            try { await Task.Delay(15, cts.Token); } catch (OperationCanceledException) { break; }
        }
    }
    finally { running.TryRemove(sid, out _); }
    return sent.ToString();
}

static IEnumerable<string> LocalFiles(JsonArray? paths) => (paths ?? new JsonArray()).Select(p => p?.ToString() ?? "")
    .Select(p => File.Exists(p) ? $"{Path.GetFileName(p)} ({new FileInfo(p).Length} bytes)" : $"{Path.GetFileName(p)} (missing)");

// The documents' sentence sharing the most words with the question (PDF text by poppler's pdftotext): " From a.pdf: ...".
static async Task<string> QuoteAsync(string question, JsonArray? paths)
{
    static IEnumerable<string> Words(string s) => Regex.Matches(s.ToLowerInvariant(), @"\w{3,}").Select(m => m.Value);
    var asked = Words(question).ToHashSet();
    var sentences = new List<(string file, string text)>();
    foreach (var p in (paths ?? new JsonArray()).Select(p => p?.ToString() ?? "").Where(File.Exists))
    {
        var text = Path.GetExtension(p).ToLowerInvariant() switch
        {
            ".pdf" => (await Speech.RunAsync("pdftotext", default, "-q", p, "-")).stdout,
            ".txt" or ".md" => await File.ReadAllTextAsync(p),
            _ => "",
        };
        sentences.AddRange(Regex.Split(Regex.Replace(text, @"\s+", " "), @"(?<=[.!?])\s").Where(t => t.Trim().Length > 0).Select(t => (Path.GetFileName(p), t.Trim())));
    }
    var best = sentences.OrderByDescending(x => Words(x.text).Count(asked.Contains)).FirstOrDefault();
    return best.text == null ? "" : $" From {best.file}: {best.text}";
}

static async Task<JsonNode?> ReadJsonAsync(HttpRequest req)
{
    var o = new JsonObject(new JsonNodeOptions { PropertyNameCaseInsensitive = true });
    if (req.ContentType?.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) == true)
    {
        foreach (var kv in await req.ReadFormAsync()) o[kv.Key] = kv.Value.ToString();
        return o;
    }
    using var reader = new StreamReader(req.Body, Encoding.UTF8);
    var text = await reader.ReadToEndAsync();
    var node = ParseLoose(text);
    if (node != null || !req.HasFormContentType) return node;
    foreach (var kv in Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(text)) o[kv.Key] = kv.Value.ToString();   // url-encoded form
    return o;
}

// JSON with case-insensitive names; a JSON string that holds JSON (double-serialized body) is unwrapped.
static JsonNode? ParseLoose(string s)
{
    try
    {
        var n = JsonNode.Parse(s, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
        return n is JsonValue v && v.TryGetValue<string>(out var inner) && ParseLoose(inner) is { } unwrapped ? unwrapped : n;
    }
    catch (JsonException) { return null; }
}

static string Str(JsonNode? n, string name) => n is JsonObject o && o.TryGetPropertyValue(name, out var v) && v != null
    ? (v is JsonValue jv && jv.TryGetValue<string>(out var s) ? s : v.ToJsonString().Trim('"')) : "";

public class ChatHub : Hub
{
    public Task SendMessage(string user, string message) => Clients.All.SendAsync("ReceiveMessage", user, message);
}

static class Answer
{
    /// <summary>The user's own words: drops what AIConversationHelper.BuildUserMessageWithInstruction appends.</summary>
    public static string Question(string message)
    {
        var cut = message.IndexOf("\n\nIMPORTANT: user won't see anything", StringComparison.Ordinal);
        if (cut >= 0)
        {
            message = message[..cut];
            var para = message.LastIndexOf("\n\n", StringComparison.Ordinal);
            if (para > 0) message = message[..para];
        }
        return message.Trim();
    }

    public static string Of(string question, int messages, IEnumerable<string> files, string? model = null)
    {
        var list = files.ToList();
        return $"Answer to: {question} ({messages} message{(messages == 1 ? "" : "s")}{(string.IsNullOrEmpty(model) ? "" : ", model: " + model)}"
            + $"{(list.Count > 0 ? ", files: " + string.Join(", ", list) : "")})";
    }

    public static IEnumerable<string> Chunks(string s) => Regex.Split(s, @"(?<=\s)").Where(c => c.Length > 0);

    public static int Words(string s) => s.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries).Length;

    public static string Hash(string s) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(s)));

    /// <summary>Whitespace collapsed, first letter upper-case, sentence ends with punctuation.</summary>
    public static string Tidy(string s)
    {
        s = Regex.Replace(s, @"\s+", " ").Trim();
        s = Regex.Replace(s, @"\s+([,.!?;:])", "$1");
        s = Regex.Replace(s, @"([,;:])(?=[^\s\d])", "$1 ");
        if (s.Length == 0) return s;
        s = char.ToUpperInvariant(s[0]) + s[1..];
        return ".!?".Contains(s[^1]) ? s : s + ".";
    }
}
