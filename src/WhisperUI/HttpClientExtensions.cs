/*
 * Streams an HTTP response body into a file, reporting progress as a fraction of Content-Length
 * when the server sends one.
 */
namespace WhisperUI;

public static class HttpClientExtensions
{
    public static async Task DownloadFileAsync(this HttpClient client, string requestUri, string destinationPath, IProgress<float> progress = null, CancellationToken cancellationToken = default)
    {
        // ResponseHeadersRead completes once the headers arrive, so the body is read as a stream
        // rather than buffered in memory first.
        using var response = await client.GetAsync(requestUri, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
        response.EnsureSuccessStatusCode();

        var totalBytes = response.Content.Headers.ContentLength;

        // The file is created only after the status check passes, and FileMode.Create overwrites
        // any existing file at that path.
        using var fileStream = new FileStream(destinationPath, FileMode.Create, FileAccess.Write, FileShare.None);
        using var downloadStream = await response.Content.ReadAsStreamAsync();

        // With no usable length a fraction cannot be computed, so the body is copied in one call
        // and progress is never reported.
        if (totalBytes == null || totalBytes == 0)
        {
            await downloadStream.CopyToAsync(fileStream);
            return;
        }

        var buffer = new byte[8192];
        long totalBytesRead = 0;
        int bytesRead;

        while ((bytesRead = await downloadStream.ReadAsync(buffer, 0, buffer.Length, cancellationToken)) > 0)
        {
            await fileStream.WriteAsync(buffer, 0, bytesRead, cancellationToken);
            totalBytesRead += bytesRead;

            // For example, 16384 of 65536 bytes reports 0.25, and the final chunk reports 1.
            progress?.Report((float)totalBytesRead / totalBytes.Value);

            cancellationToken.ThrowIfCancellationRequested();
        }
    }
}
