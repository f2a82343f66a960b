/*
 * Runs a Kestrel web app that serves each folder of a name-to-path map under "/{name}" and logs
 * every request line to the message hub. Start returns before the server is listening, and the
 * result arrives later through the IsRunnning callback. StopAsync stops and disposes the app, then
 * clears it, so a second call does nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;

namespace WhisperUI;

/// <summary>
/// The HTTP mode of the media server: Kestrel serves each shared folder (the page's folder and the paths added
/// in its Paths dialog) under /{name}/, with directory listings and byte ranges for players; CORS when asked.
/// </summary>
public class HTTP
{
    private readonly ConcurrentBag<FileMonitor> fileMonitors = [];
    private WebApplication app;

    public async Task StopAsync()
    {
        if (app != null)
        {
            await app.StopAsync();
            await app.DisposeAsync();
            app = null;
        }
    }

    public void Start(bool UseCors, IMessageHub _messageHub, ISMSAppSettings appSettings, Dictionary<string, string> Folders, ICustomEvent CustomEvent, Action<bool> IsRunnning, string ListenIP, string Port)
    {
        // The caller's map is copied so it is never changed. TryAdd keeps the caller's entry when
        // settings repeat a key: if both give "music", the path passed in Folders wins.
        var folders = new Dictionary<string, string>(Folders);
        foreach (var path in appSettings.HTTPPaths)
        {
            folders.TryAdd(path.Key, path.Value);
        }

        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls($"http://{ListenIP}:{Port}");
        builder.Logging.ClearProviders();
        if (UseCors)
        {
            builder.Services.AddCors();
        }
        app = builder.Build();
        if (UseCors)
        {
            app.UseCors(c => c.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod());
        }
        // Logging middleware is registered before the file servers so it sees every request,
        // including ones no folder answers.
        app.Use(async (context, next) =>
        {
            _messageHub.WriteLine(nameof(HTTP), $"{context.Request.Method} {context.Request.Path}");
            await next();
        });
        // A folder whose path does not exist is skipped without a message, so its "/{name}" route
        // simply returns nothing.
        foreach (var folder in folders.Where(c => Directory.Exists(c.Value)))
        {
            app.UseFileServer(new FileServerOptions { FileProvider = new PhysicalFileProvider(folder.Value), RequestPath = "/" + folder.Key, EnableDirectoryBrowsing = true });
        }

        // Startup is not awaited, so Start never throws for a failed bind. The failure is reported
        // through the hub, TrackError and IsRunnning(false).
        _ = StartAsync();
        async Task StartAsync()
        {
            try
            {
                await app.StartAsync();
                _messageHub.WriteLine(nameof(HTTP), $"listening on http://{ListenIP}:{Port}/");
                IsRunnning(true);
            }
            catch (Exception ex)
            {
                _messageHub.WriteLine(nameof(HTTP), ex.Message);
                CustomEvent.TrackError(ex);
                IsRunnning(false);
            }
        }
    }
}
