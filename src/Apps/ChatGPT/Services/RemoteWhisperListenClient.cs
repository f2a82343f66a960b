/*
 * Transcribes an audio file by posting it as multipart form data to the speech host's
 * /api/whispercpp/inference endpoint and returning the text field of the JSON reply. In the iOS
 * app, if the host's ping endpoint answers, the file is first sent to /api/chrome/towav. The
 * base64 WAV that comes back is written beside the original and sent in its place. Whichever file
 * is sent is deleted when the method exits. WebClientHandler is an HttpMessageHandler that carries
 * GET, POST and PUT requests through WebClient and returns null on any exception.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using System.Net;
using System.Net.Http.Headers;
using WhisperUI;

namespace Apps.ChatGPT.Services;

public class RemoteWhisperListenClient : IListenClient, IDisposable
{
    private readonly ICustomEvent customEvent;

    public RemoteWhisperListenClient(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;
    }

    /// <summary>
    /// Base for both the session check and the inference route; read on every access.
    /// </summary>
    private string _host => AppGlobalSettings.SpeechApiHost + "/api/whispercpp";

    public async Task<bool> CreateNewSession(string sessionId)
    {
        // The session id is not used; success means the base endpoint returned non-empty text.
        var jsonText = await _host.GetUrlStringAsync();
        return jsonText.IsNotEmptyItems();
    }

    public void Dispose()
    {
    }

    public async Task<string> TranscribeAsync(string wavFile, CancellationToken cancellationToken)
    {
        if (AppGlobalSettings.IsIOSApp)
        {
            // Conversion is tried only when the ping returns text; otherwise the original file is
            // sent unchanged.
            var pingText = await (AppGlobalSettings.SpeechApiHost + "/api/chrome/ping").GetUrlStringAsync();
            if (pingText.IsNotEmptyItems())
            {
                var inputBytes = await File.ReadAllBytesAsync(wavFile);
                // Raw file bytes go as the request body; the response is read as base64 WAV data.
                var base64Text = await (AppGlobalSettings.SpeechApiHost + "/api/chrome/towav").PostUrlStringAsync(null, false, null, new ByteArrayContent(inputBytes));
                var wavBytes = base64Text.FromBase64ToBytes();
                // If the input already ends in .wav this is the same path, so the input is
                // replaced by the converted bytes, which is possible because they were read
                // beforehand.
                var convertedFile = Path.ChangeExtension(wavFile, ".wav");
                if (File.Exists(convertedFile))
                {
                    File.Delete(convertedFile);
                }
                File.WriteAllBytes(convertedFile, wavBytes);
                // From here on, reading, upload and the deletion on exit apply to the converted
                // file.
                wavFile = convertedFile;
            }
        }

        // Using declarations dispose in reverse order, so the file is deleted last, after the form
        // data is released, whether the upload succeeds or throws.
        using var deleteFile = new SafeDisposableAction(() => File.Delete(wavFile));
        using var vt = customEvent.StartOp("IListenClient_RemoteWhisperListenClient_TranscribeAsync");
        using var formData = new MultipartFormDataContent();
        var fileContent = new ByteArrayContent(File.ReadAllBytes(wavFile));
        fileContent.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-data");
        formData.Add(fileContent, "file", new FileInfo(wavFile).Name);
        // Sampling settings and the JSON response format are sent as plain form fields next to the
        // file.
        formData.Add(new StringContent("0.0"), "temperature");
        formData.Add(new StringContent("0.2"), "temperature_inc");
        formData.Add(new StringContent("json"), "response_format");
        var jsonText = await (_host + "/inference").PostUrlStringAsync(null, false, null, formData);
        if (jsonText.IsNotEmptyItems())
        {
            // Only the text property is read; a reply without it, or with empty text, yields null.
            var text = jsonText.FromJSONObject(new { text = "" }).text;
            if (text.IsNotEmptyItems())
            {
                return text;
            }
        }
        return null;
    }
}

public class WebClientHandler : HttpMessageHandler
{
    /// <summary>
    /// Status always reads OK, because WebClient throws on error statuses and that lands in the
    /// catch.
    /// </summary>
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        try
        {
            using var webClient = new WebClient();
            // Set headers
            if (request.Headers.Authorization is {} authorization)
            {
                // Of the request headers, only Authorization is copied.
                webClient.Headers.Add("Authorization", authorization.ToString());
            }
            // Content headers such as Content-Type are copied so the server sees the body type.
            if (request.Content is { Headers: { } headers })
            {
                foreach (var header in headers)
                {
                    foreach (var value in header.Value)
                    {
                        webClient.Headers.Add(header.Key, value);
                    }
                }
            }

            byte[] responseData;
            if (request.Method == HttpMethod.Get)
            {
                // WebClient calls are synchronous and the cancellation token is not used.
                responseData = webClient.DownloadData(request.RequestUri);
            }
            else if (request.Method == HttpMethod.Post || request.Method == HttpMethod.Put)
            {
                // A request without content uploads a null body; the method name is passed so PUT
                // stays PUT.
                var bytes = request.Content is not null ? await request.Content.ReadAsByteArrayAsync() : null;
                responseData = webClient.UploadData(request.RequestUri, request.Method.Method, bytes);
            }
            else
            {
                throw new NotSupportedException($"The HTTP method {request.Method} is not supported by WebClientHandler.");
            }

            var response = new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new ByteArrayContent(responseData)
            };

            // Parse response headers
            foreach (string header in webClient.ResponseHeaders)
            {
                // TryAddWithoutValidation returns false instead of throwing for names not allowed
                // on response headers, such as content headers, so those are skipped.
                response.Headers.TryAddWithoutValidation(header, webClient.ResponseHeaders[header]);
            }

            return response;
        }
        catch (Exception)
        {
            // Any failure yields null rather than a response.
            return null;
        }
    }
}
