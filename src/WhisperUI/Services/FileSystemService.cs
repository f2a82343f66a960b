/*
 * Resolves the folders and files the app reads and writes: a text-to-speech root under Documents
 * or a user-chosen save location, named after the running app variant, plus local-cache folders
 * for native llama files, transcripts and aria2 downloads. Most getters create a missing directory
 * on every access, so callers can use the returned path directly. Aria2cLocations also copies the
 * packaged session file and writes a rewritten aria2 config into the cache on first access.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using Microsoft.UI.Text;
using Windows.Foundation.Collections;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI;
using Windows.ApplicationModel;
using Windows.Storage;
using WinUIEx;

namespace WhisperUI;

public static class FileSystemService
{
    public static string LlamaNativeFolder
    {
        get
        {
            var t = Path.Combine(Windows.Storage.ApplicationData.Current.LocalCacheFolder.Path, @"nativellama");

            if (!Directory.Exists(t))
                Directory.CreateDirectory(t);

            return t;
        }
    }

    public static string TTSProjectsFolder
    {
        get
        {
            // Same path as TTSRootFolder, which does not create itself; this getter ensures the
            // folder exists.
            var path = TTSRootFolder;

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            return path;
        }
    }
    public static string TTSProjectsFolderVoiceClone
    {
        get
        {
            var path = TTSRootFolder;

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // Voice-clone projects live in a "VoiceCloning" subfolder, and both levels are created
            // if missing.
            path = System.IO.Path.Combine(path, "VoiceCloning");

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            return path;
        }
    }

    static string TTSBasePath
    {
        get
        {
            // The Soft Deck flag is checked first, so if both app flags are set the folder name is
            // "Soft Deck".
            if (AppGlobalSettings.IsSoftDeckApp)
                return "Soft Deck";

            if (AppGlobalSettings.IsAIVoiceCloneApp)
                return "AI Voice Clone";

            return "AI Text To Speech Studio";
        }
    }

    public static string TTSProjectsFolderModels
    {
        get
        {
            var path = TTSRootFolder;

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // Converts backslashes to forward slashes and drops any trailing slash, e.g.
            // "C:\Docs\Soft Deck\" becomes "C:/Docs/Soft Deck".
            return path.Replace("\\", "/").TrimEnd('/');
        }
    }

    public static string SoftDeckRootFolder => TTSRootFolder;

    public static string TTSRootFolder
    {
        get
        {
            var docs_path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            // The custom location is used only when enabled, non-empty and still on disk;
            // otherwise the path quietly falls back to Documents.
            if (AppGlobalSettings.UseSaveLocation && AppGlobalSettings.SaveLocationPath.IsNotEmptyItems() && System.IO.Directory.Exists(AppGlobalSettings.SaveLocationPath))
                docs_path = AppGlobalSettings.SaveLocationPath;

            var path = Path.Combine(docs_path, TTSBasePath);

            return path;
        }
    }
    public static string TranscriptCache
    {
        get
        {
            var t = Path.Combine(NativeResource.LocalCacheFolder, @"transcript_result_cache");

            if (!Directory.Exists(t))
                Directory.CreateDirectory(t);

            return t;
        }
    }

    public static (string conf, string session, string download) Aria2cLocations
    {
        get
        {
            var installed_location = NativeResource.appxFolder;
            var aria2conf = System.IO.Path.Combine(installed_location, "aria2", "conf", "aria2.conf");
            var session_source = System.IO.Path.Combine(installed_location, "aria2", "conf", "aria2.session");
            var session = System.IO.Path.Combine(NativeResource.LocalCacheFolder, "aria2.session");

            // Copied only when absent, so a session file already in the cache is kept across runs.
            if (!System.IO.File.Exists(session))
                System.IO.File.Copy(session_source, session, true);

            var download = System.IO.Path.Combine(NativeResource.LocalCacheFolder, "downloads");

            if (!System.IO.Directory.Exists(download))
                System.IO.Directory.CreateDirectory(download);

            var new_config = System.IO.Path.Combine(NativeResource.LocalCacheFolder, "aria2.conf");

            // Generated once: the placeholder download and session paths in the packaged
            // aria2.conf are replaced with the real cache paths, and later edits to the packaged
            // file are not picked up while the cached copy exists.
            if (!System.IO.File.Exists(new_config))
            {
                var session_txt = System.IO.File.ReadAllText(aria2conf);
                session_txt = session_txt.Replace("C:/aria2/conf/downloads", download);
                session_txt = session_txt.Replace("C:/aria2/conf/aria2.session", session);
                System.IO.File.WriteAllText(new_config, session_txt);
            }

            return (new_config, session, download);

        }
    }

    public static StorageFolder TorrentLocation
    {
        get
        {
            return Windows.Storage.ApplicationData.Current.LocalCacheFolder;
        }
    }

    /// <summary>
    /// Unlike the properties above, this is an assignable static field read once when the class is
    /// initialized.
    /// </summary>
    public static StorageFolder LiveTranscriptLocation = Windows.Storage.ApplicationData.Current.LocalCacheFolder;
}
