/*
 * Talks to a remote terminal API over HTTP instead of launching a local process. StartServerAsync
 * must run first: it creates a remote instance and stores its id, and both IsReady and AskAsync
 * depend on that id. AskAsync starts a background loop that polls the instance's message list
 * every 500 ms, then posts the user's message. Messages from the polls and from the post's direct
 * reply go through the same steps. Each id is recorded in _polledHashes so a message is handled
 * once, HTML text goes to the static HtmlChanged event, and other text goes to the caller's
 * callback with its isThinking flag.
 */
namespace WhisperUI.HttpStartServers;

using System.Threading.Tasks;
using System;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Net.Http;
using System.Text;
using dalnefen.Toolkit14;

public class AgenticTerminalHttpStartServer : IHttpStartServer
{
    /// <summary>
    /// This one client serves instance creation, the /ask post and every poll, so the 30-minute
    /// timeout applies to all of them.
    /// </summary>
    private readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(30) };
    private readonly string _apiBaseUrl = "https://terminal-api.example";
    /// <summary>
    /// Holds the ids of messages already handled. Both the polling task and AskAsync's own thread
    /// add to it, so it has to be concurrent. Only the keys matter, and the set is never cleared,
    /// so an id handled in one ask is skipped in every later ask on this object.
    /// </summary>
    private readonly ConcurrentDictionary<string, bool> _polledHashes = new ConcurrentDictionary<string, bool>();
    /// <summary>
    /// Stays null until StartServerAsync reads an instanceId from a successful response.
    /// </summary>
    private string? _instanceId = null;
    /// <summary>
    /// Static, so subscribers get HTML from every instance of this class; the sender argument tells
    /// them which one.
    /// </summary>
    public static event EventHandler<string> HtmlChanged;
    
    /// <summary>
    /// The base URL of the Agentic Terminal API server
    /// </summary>
    public string Host => _apiBaseUrl;
    
    /// <summary>
    /// Gets whether the HTTP server is ready (instance created)
    /// </summary>
    public bool IsReady => !string.IsNullOrEmpty(_instanceId);
    
    public void Dispose()
    {
        
    }

    /// <summary>
    /// This server has no local service wrapper, so there is no Inssm to return.
    /// </summary>
    public Inssm GetCreateNssm()
    {
        return null;
    }

    public async Task CancelAsync()
    {

    }

    public async Task TryStartAsync(Action<SystemProcessRunner.ProcessRunnerResult> callback)
    {
         
    }

    public async Task StartServerAsync()
    {
        // A failed request, an unreadable body or a missing instanceId is only logged, and
        // _instanceId keeps its previous value. A non-success status changes nothing and logs
        // nothing.
        try
        {
            // Create a new instance
            var response = await _httpClient.PostAsync($"{_apiBaseUrl}/api/terminal/instances", null);
            if (response.IsSuccessStatusCode)
            {
                var jsonResponse = await response.Content.ReadAsStringAsync();
                using var document = JsonDocument.Parse(jsonResponse);
                // GetProperty throws when the key is absent; the catch below handles that.
                _instanceId = document.RootElement.GetProperty("instanceId").GetString();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Failed to create instance: {ex.Message}");
        }
    }
    
    public async Task<bool> AskAsync(string message, Action<bool, string> callback)
    {
        // Without an instance nothing is sent and no polling starts.
        if (string.IsNullOrEmpty(_instanceId))
        {
            return false;
        }
        
        try
        {
            // send message
            var jsonContent = JsonSerializer.Serialize(new { 
                message = message
            });
            
            var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            
            // pooling mechanism
            using var pollingCts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(30));
            // The poll loop starts before the message is posted, so replies that appear while /ask
            // is still in flight are picked up. The task is not awaited.
            _ = Task.Run(async () =>
            {
                while (!pollingCts.Token.IsCancellationRequested)
                {
                    try
                    {
                        var pollResponse = await _httpClient.GetAsync($"{_apiBaseUrl}/api/terminal/instances/{_instanceId}/messages", pollingCts.Token);
                        if (pollResponse.IsSuccessStatusCode)
                        {
                            var pollResult = await pollResponse.Content.ReadAsStringAsync();
                            using var pollDocument = JsonDocument.Parse(pollResult);
                            // The poll body must be a JSON array; anything else throws, and the
                            // empty catch skips that round.
                            foreach (var msg in pollDocument.RootElement.EnumerateArray())
                            {
                                // A message missing any of id, isThinking or message is skipped
                                // without recording its id, so it can be handled on a later poll
                                // once complete.
                                if (msg.TryGetProperty("id", out var id) &&
                                    msg.TryGetProperty("isThinking", out var id2) &&
                                    msg.TryGetProperty("message", out var id3))
                                {
                                    string targetHash = id.GetString(); // 預期的 hash 值
                                    // TryAdd returns true only the first time an id is seen. A
                                    // message that appears in both a poll and the direct reply is
                                    // therefore delivered once, by whichever path reaches it
                                    // first.
                                    bool isAdded = _polledHashes.TryAdd(targetHash, true); // 這代表之前不存在 (TryAdd == true)
                                    if (isAdded)
                                    {
                                        string value = id3.GetString();
                                        
                                        // An empty message is still recorded as seen, so it is
                                        // never delivered.
                                        if(!string.IsNullOrEmpty(value))
                                        {
                                            // A non-null result from the detector sends the
                                            // message to HtmlChanged instead of the callback.
                                            string htmlFile = await StringLanguageDetector.IsHtmlString(value);
                                            if(htmlFile != null)
                                            {
                                                HtmlChanged?.Invoke(this, htmlFile);
                                            }
                                            else
                                            {
                                                callback?.Invoke(id2.GetBoolean(), value);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        
                    }
                    // This delay is outside the try, so once the token is cancelled it throws and
                    // ends the loop.
                    await Task.Delay(500, pollingCts.Token); // 每500ms輪詢一次
                }
            }, pollingCts.Token);

            // The loop started above keeps running while this post is awaited.
            var sendResponse = await _httpClient.PostAsync($"{_apiBaseUrl}/api/terminal/instances/{_instanceId}/ask", content);
            
            if (sendResponse.IsSuccessStatusCode)
            {
                var responseContent = await sendResponse.Content.ReadAsStringAsync();
                using var sendDocument = JsonDocument.Parse(responseContent);
                
                // direct response
                if (sendDocument.RootElement.TryGetProperty("messages", out var messagesElement))
                {
                    foreach (var msg in messagesElement.EnumerateArray())
                    {
                        if (msg.TryGetProperty("id", out var id) &&
                            msg.TryGetProperty("isThinking", out var id2) &&
                            msg.TryGetProperty("message", out var id3))
                        {
                            string targetHash = id.GetString(); // 預期的 hash 值
                            bool isAdded = _polledHashes.TryAdd(targetHash, true); // 這代表之前不存在 (TryAdd == true)
                            if (isAdded)
                            {
                                string value = id3.GetString();
                                
                                if(!string.IsNullOrEmpty(value))
                                {
                                    string htmlFile = await StringLanguageDetector.IsHtmlString(value);
                                    if (htmlFile != null)
                                    {
                                        HtmlChanged?.Invoke(this, htmlFile);
                                    }
                                    else
                                    {
                                        callback?.Invoke(id2.GetBoolean(), value);
                                    }
                                }
                            }
                        }
                    }
                }
                
                // Returns true as soon as the send succeeds, whether or not any message was
                // delivered; polling may still be running.
                return true;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Ask failed: {ex.Message}");
        }
        
        // Reached on a non-success status or any exception.
        return false;
    }

}
