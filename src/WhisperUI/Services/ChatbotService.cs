using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using dalnefen.Toolkit14;

namespace WhisperUI.Services;

/// <summary>
/// Chatbot service implementation that calls the remote AI service
/// Supports file attachments (images and documents) via multipart form data
/// </summary>
public class ChatbotService : IChatbotService, IDisposable
{
    private readonly ICustomEvent customEvent;
    private readonly HttpClient httpClient;
    /// <summary>
    /// Read on every access, so a change to ChatbotHost applies to the next request. TrimEnd('/')
    /// keeps a single slash before "api" when the host ends in one.
    /// </summary>
    private static string API_ENDPOINT => AppGlobalSettings.ChatbotHost.TrimEnd('/') + "/api/Chatbot/CompletionWithFiles";
    
    /// <summary>
    /// Initializes a new instance of the ChatbotService class
    /// </summary>
    /// <param name="customEvent">Custom event tracker for analytics</param>
    public ChatbotService(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;
        this.httpClient = new HttpClient();
        // HttpClient's default limit is 100 seconds. A completion that runs past ten minutes is
        // cancelled with a TaskCanceledException, which the catch below tracks and rethrows.
        this.httpClient.Timeout = TimeSpan.FromMinutes(10); // 10 minutes timeout
        this.httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
    }
    
    /// <summary>
    /// Gets the API token using IxreVikApiTokenService
    /// </summary>
    /// <returns>API token string</returns>
    public async Task<string> GetApiTokenAsync()
    {
        return await IxreVikApiTokenService.GetApiTokenAsync();
    }
    
    /// <summary>
    /// Sends a message to the AI service and gets a response using multipart form data
    /// Supports image and document file attachments
    /// </summary>
    /// <param name="message">The message to send</param>
    /// <param name="systemMessage">Optional system message to set AI behavior</param>
    /// <param name="attachments">Optional list of file attachments (fileName, fileBytes, contentType)</param>
    /// <param name="includeInstalledId">Whether to include installedId in the request. If false, installedId is excluded even if available</param>
    /// <param name="useInternet">Let the AI service search the web</param>
    /// <param name="requestJsonFormat">Kept for the callers: the answer is returned as the text it is; no JSON document is asked for</param>
    /// <param name="useConversationHistory">The attachments carry the conversation history that the answer must consider</param>
    /// <returns>AI response text</returns>
    public async Task<string> SendCompletionAsync(
        string message,
        string systemMessage,
        List<(string fileName, byte[] fileBytes, string contentType)>? attachments = null,
        bool includeInstalledId = true,
        bool useInternet = false,
        bool requestJsonFormat = false,
        bool useConversationHistory = false)
    {
        // The operation scope spans the whole method, so every AddUpdate below is recorded under
        // it, including the error written in the catch.
        using var _ = customEvent.StartOp($"ChatbotService_SendCompletionAsync");

        var fileAttachments = attachments;

        try
        {
            // Get API token using IxreVikApiTokenService
            var apiToken = await GetApiTokenAsync();
            
            // A missing token stops the call before any form is built. The exception still passes
            // through the catch, so it is tracked like any other failure.
            if (string.IsNullOrEmpty(apiToken))
            {
                throw new InvalidOperationException("Failed to obtain API token for chatbot service");
            }

            // Set authorization header
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiToken);

            _.AddUpdate("api_endpoint", API_ENDPOINT);
            _.AddUpdate("token_obtained", "true");
            // A null message is logged as length "0", the same as an empty one.
            _.AddUpdate("message_length", message?.Length.ToString() ?? "0");
            _.AddUpdate("system_message_length", systemMessage?.Length.ToString() ?? "0");

            // Create form data content
            using var formContent = new MultipartFormDataContent();
            
            // Every request gets a new id, so two identical calls are still distinct requests.
            formContent.Add(new StringContent(Guid.NewGuid().ToString()), "id");
            // Null text becomes an empty string, so the "message" and "systemMessage" fields are
            // always present in the form.
            formContent.Add(new StringContent(message ?? string.Empty), "message");
            formContent.Add(new StringContent(systemMessage ?? string.Empty), "systemMessage");
            // useInternet is always sent as "true" or "false". useConversationHistory is sent only
            // when it is true, and is otherwise absent.
            formContent.Add(new StringContent(useInternet ? "true" : "false"), "useInternet");
            if (useConversationHistory)
                formContent.Add(new StringContent("true"), "useConversationHistory");

            // Add installedId if available and should be included
            if (includeInstalledId)
            {
                var installedId = AppGlobalSettings.InstalledID;
                // When inclusion is requested but no InstalledID is set, the field is left out
                // rather than sent empty.
                if (!string.IsNullOrEmpty(installedId))
                {
                    formContent.Add(new StringContent(installedId), "installedId");
                    _.AddUpdate("installed_id", installedId);
                }
            }

            // Add file attachments if any
            if (fileAttachments != null && fileAttachments.Count > 0)
            {
                _.AddUpdate("attachments_count", fileAttachments.Count.ToString());
                
                // Every file becomes its own part under the same field name "attachments", with
                // fileName as the part's file name. A null or malformed contentType makes
                // MediaTypeHeaderValue throw, which ends the whole call.
                foreach (var (fileName, fileBytes, contentType) in fileAttachments)
                {
                    var fileContent = new ByteArrayContent(fileBytes);
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                    formContent.Add(fileContent, "attachments", fileName);
                    
                    // The key is built from the file name, so two attachments with the same name
                    // write the same key.
                    _.AddUpdate($"attachment_{fileName}_size", fileBytes.Length.ToString());
                }
            }

            // Make the API call
            var response = await httpClient.PostAsync(API_ENDPOINT, formContent);
            // A non-success status throws HttpRequestException here, before the body is read.
            response.EnsureSuccessStatusCode();

            var responseContent = await response.Content.ReadAsStringAsync();
            
            _.AddUpdate("response_status", response.StatusCode.ToString());

            // Parse response JSON to match expected format ( contains "message" field)
            var responseObject = JObject.Parse(responseContent);
            // A body without a "message" field yields an empty string. A body that is not a JSON
            // object makes JObject.Parse throw instead.
            var resultText = responseObject["message"]?.ToString() ?? string.Empty;
            
            _.AddUpdate("result_length", resultText.Length.ToString());
            
            return resultText;
        }
        catch (Exception ex)
        {
            // The error is recorded and tracked, then rethrown with "throw;" so callers see the
            // original exception and stack trace.
            _.AddUpdate("error", ex.Message);
            ex.TrackError();
            throw;
        }
    }
    
    /// <summary>
    /// Disposes the HttpClient used by this service
    /// </summary>
    public void Dispose()
    {
        httpClient?.Dispose();
    }
}
