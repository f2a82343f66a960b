/*
 * Resolves the file-system locations of the tools, models, native libraries and assets that ship
 * with the app. It chooses between the Windows install layout, a macOS bundle layout under
 * Assets/models, and, on macOS with a debugger attached, a fixed resources.shared checkout. Almost
 * every path is built on appxFolder, which uses the package install location and falls back to the
 * executable's base directory when the app runs unpackaged. Most members only compose paths. A few
 * probe the disk and return the first existing candidate or null, and some read file contents or
 * create cache folders each time they are accessed. ReplaceNativeLibrary rewrites a settings tree
 * from the llama native libraries that LlamaCppNativeDlls finds, naming each one through rek.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Newtonsoft.Json;
using Windows.ApplicationModel;
using Windows.Storage;
using WinRT;

namespace WhisperUI;

public static class NativeResource
{
    /// <summary>
    /// Rebuilds the choices of the "NativeLibrary" setting from the llama native libraries found on
    /// disk, with one value per library variant, and picks a default.
    /// </summary>
    public static void ReplaceNativeLibrary(SetttingsGroup settingsGroup)
    {
        try
        {
            var nativeDlls = LlamaCppNativeDlls;
            // Searches two levels deep: each item of each top-level setting may carry a nested
            // Group whose settings' items are flattened, and items without a nested group
            // contribute nothing. Only the first item whose Key is "NativeLibrary" is changed.
            var setting = settingsGroup.Settings
                .SelectMany(c => c.Items.SelectMany(d => d.Group?.Settings?.SelectMany(e => e.Items) ?? Array.Empty<SetttingsGroup.Item>()))
                .FirstOrDefault(c => c.Key == "NativeLibrary");
            if (setting is not null)
            {
                // With no libraries or just one there is nothing to choose, so the setting's UWP
                // extension is marked disabled; its Enabled flag is a string and is set to
                // "False".
                if (nativeDlls.IsEmptyItems() || nativeDlls.Length == 1)
                {
                    if (setting?.Extension?.UWP is not null)
                        setting.Extension.UWP.Enabled = "False";
                }
                if (nativeDlls.IsNotEmptyItems())
                {
                    // The stored user choice wins; when it is empty, the default becomes the first
                    // variant name containing "avx2". Example: folders ending "-win-avx2-x64" and
                    // "-win-cpu-x64" give the names "avx2-x64" and "cpu-x64", so "avx2-x64"
                    // becomes the default.
                    setting.DefaultValue = AppGlobalSettings.NativeLibrary.IfEmptyUse(nativeDlls.Select(c => rek(c)).FirstOrDefault(c => c.Contains("avx2")));
                    // The first existing value is kept as a template before the list is cleared,
                    // so each new entry copies its other properties. Each library gets its own
                    // clone so that no two entries share one object.
                    var noCue = setting.Values.FirstOrDefault().Clone();
                    setting.Values.Clear();
                    foreach (string item in nativeDlls)
                    {
                        var noCueClone = noCue.Clone();
                        var nn = NativeResource.rek(item);
                        // Key and DisplayName both hold the variant name that rek derives from the
                        // library's folder.
                        noCueClone.Key = nn;
                        noCueClone.DisplayName = nn;
                        setting.Values.Add(noCueClone);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // A failure leaves the setting in whatever state it had reached. With a debugger
            // attached, execution pauses here; otherwise the exception is dropped.
            if (Debugger.IsAttached)
                Debugger.Break();
        }
    }

    /// <summary>
    /// Returns the full path of the foreground icon for the current platform layout, or null when
    /// that file is absent.
    /// </summary>
    public static string GetIPAIconPath()
    {
        // Packaged Windows uses this location, Uno 5 apps keep the icon under Assets/Icons, and
        // Mac Catalyst bundles add the Contents/Resources prefix.
        string str = $"package/icon_foreground.png";
        if (AppGlobalSettings.IsUno5App)
        {
            str = $"Assets/Icons/icon_foreground.png";
            if (AppGlobalSettings.IsMACCATALYSTApp)
            {
                str = $"Contents/Resources/Assets/Icons/icon_foreground.png";
            }
        }
        var r = Path.Combine(NativeResource.appxFolder, str);
        if (File.Exists(r))
            return r;
        return null;
    }

    /// <summary>
    /// Opens the local cache folder and the install folder, but only when a debugger is attached;
    /// otherwise the task completes without doing anything.
    /// </summary>
    public static async Task DisplayLocalCacheFolder()
    {
        if(Debugger.IsAttached)
        {
            await GlobalApp.OpenFileAsync(Windows.Storage.ApplicationData.Current.LocalCacheFolder.Path);
            await GlobalApp.OpenFileAsync(NativeResource.appxFolder);
        }
    }
    public static string whispercppFolder
    {
        get
        {
            // On a Skia macOS app this returns the path of the "main" binary itself, trying the
            // bundled copy first and then the resources.shared checkout. It falls back to the
            // whispercpp folder only when neither file exists.
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                var modelname = "main";
                var newModelPath = Path.Combine(NativeResource.appxFolder, "Assets", "models",modelname);
                {
                    if (File.Exists(newModelPath))
                        return newModelPath;
                    else
                    {
                        var newModelPath2 = $"/Users/rentara/Documents/GitHub/WhisperUI/resources.shared/whispercppmacos/"+modelname;
                        if (File.Exists(newModelPath2))
                            return newModelPath2;
                    }
                }
            }
            return Path.Combine(NativeResource.appxFolder, "whispercpp");
        }
    }

    /// <summary>
    /// Lists the llama native library files to choose between. Uno 5 apps get a single
    /// libllama.dylib, trying the bundled copy before the resources.shared checkout. If neither
    /// exists, or for other apps, every llama.dll under the llamacpp folder is returned, and null
    /// is returned when that folder is missing.
    /// </summary>
    public static string[] LlamaCppNativeDlls
    {
        get
        {
            if (AppGlobalSettings.IsUno5App)
            {
                var modelname = "osx-arm64/native/libllama.dylib";
                var newModelPath = Path.Combine(NativeResource.appxFolder, "Assets", "models", modelname);
                {
                    if (File.Exists(newModelPath))
                        return newModelPath.AsArrayEX();
                    else
                    {
                        var newModelPath2 = $"/Users/rentara/Documents/GitHub/WhisperUI/resources.shared/llamacppmacos/" + modelname;
                        if (File.Exists(newModelPath2))
                            return newModelPath2.AsArrayEX();
                    }
                }
            }
            if (Directory.Exists(NativeResource.llamacpplib))
            {
                // Each variant sits in its own subfolder, which is why the search is recursive and
                // why rek reads the folder name.
                return Directory.GetFiles(NativeResource.llamacpplib, "llama.dll", SearchOption.AllDirectories);
            }
            return null;
        }
    }
    public static string OllamaTmpFolder
    {
        get
        {
            // Each read makes sure the folder exists, so callers can write into it directly.
            var folder = Path.Combine(LocalCacheFolder, "ollamatmp");
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            return folder;
        }
    }

    public static string WebVirtualHostFolder
    {
        get
        {
            // Created on demand in the same way as the ollama temp folder, so the returned folder
            // always exists.
            var folder = Path.Combine(LocalCacheFolder, "wwwroot");
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            return folder;
        }
    }

    public static int rag_embedding_directml_maxlength
    {
        get
        {
            return 512;
        }
    }
    public static string rag_embedding_directml
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "all-MiniLM-L6-v2"); ;
        }
    }
    public static string PDFConverterPagesFolder
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "pages");
        }
    }
    /// <summary>
    /// Reads the whole voices.json on every access rather than caching it; File.ReadAllText throws
    /// if the file is missing.
    /// </summary>
    public static string ttsspeakersjson
    {
        get
        {
            return File.ReadAllText(Path.Combine(NativeResource.appxFolder, "speakers", "voices.json"));
        }
    }
    public static string[] ttsspeakerswavs
    {
        get
        {
            // Only .wav files placed directly in the speakers folder are returned; subfolders are
            // not searched.
            return Directory.GetFiles(Path.Combine(NativeResource.appxFolder, "speakers"),"*.wav");
        }
    }
    public static string[] ttsspeakersavatars
    {
        get
        {
            // FasterSpeechStudio apps get an empty array, so no avatar images are offered there.
            if (AppGlobalSettings.IsFasterSpeechStudioApp)
            {
                return [];
            }
            else
            {
                return Directory.GetFiles(Path.Combine(NativeResource.appxFolder, "speakers"), "*.png");
            }

        }
    }
    public static string serviceworker
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "tools", "serviceworker.exe");
        }
    }
    public static string loradir
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "lora");
        }
    }
    public static string nssmPath
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "tools", "nssm.exe");
        }
    }
    public static string SqlPackageExe
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "sqlpackage", "sqlpackage.exe");
        }
    }

    /// <summary>
    /// Every other install-relative path in this class is built on this value.
    /// </summary>
    public static string appxFolder
    {
        get
        {
            try
            {
                string installedLocation = Package.Current.InstalledLocation.Path;
                return installedLocation;
            }
            catch (Exception)
            {
                return AppContext.BaseDirectory; // unpackaged (WindowsPackageType None): the install folder is the app's own
            }
        }
    }
    public static string LocalCacheFolder
    {
        get
        {
            // The fallback folder is created when needed and its full path is returned, so the
            // result exists whether or not the app is packaged.
            try
            {
                return ApplicationData.Current.LocalCacheFolder.Path;
            }
            catch (Exception)
            {
                // unpackaged (WindowsPackageType None): a per-user folder under LocalApplicationData
                return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WhisperUI", "LocalCache")).FullName;
            }
        }
    }
    public static string llamacpplib
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "llamacpp");
        }
    }
    public static string FaceFusion_demo_mp4
    {
        get
        {
            // The demo target depends on the app: a face image for the face changer, a
            // black-and-white photo for the colorizer, and a short video for every other app.
            if(AppGlobalSettings.IsBatchPhotoFaceChangerApp)
                return Path.Combine(NativeResource.appxFolder, "Assets", "targetface.png");
            if(AppGlobalSettings.IsPhotoVideoColorizerApp)
                return Path.Combine(NativeResource.appxFolder, "Assets", "blackwhite.jpg");
            return Path.Combine(NativeResource.appxFolder, "Assets", "target-240p.mp4");
        }
    }

    public static string FaceFusion_demo_jpg
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "Assets", "source.jpg");
        }
    }
    public static string PodcastDlExe
    {
        get
        {
            // Returns the first podcast-dl*.exe in the podcast folder, or null when nothing
            // matches, after pausing an attached debugger. Directory.GetFiles throws if the
            // podcast folder itself is missing.
            var tt = Directory.GetFiles(Path.Combine(NativeResource.appxFolder, "podcast"), "podcast-dl*.exe").FirstOrDefault()!;
            if (tt is null)
                if (Debugger.IsAttached)
                    Debugger.Break();
            return tt;
        }
    }

    public static string embedding_gguf
    {
        get
        {
            // Finds the bundled embedding model by its *embed*.gguf name in the install models
            // folder, but returns the path of the file with that same name inside
            // LlamaModelsFolder.
            var gguffile = Directory.GetFiles(Path.Combine(appxFolder, "models"), "*embed*.gguf").FirstOrDefault()!;
            if(gguffile is null)
                if (Debugger.IsAttached)
                    Debugger.Break();
            var tt = gguffile is null ? null : Path.Combine(AppGlobalSettings.LlamaModelsFolder, new FileInfo(gguffile).Name);
            // This existence check only pauses an attached debugger. The path is returned whether
            // or not the file is there, and null is returned when no bundled model was found.
            if(!File.Exists(tt))
                if (Debugger.IsAttached)
                    Debugger.Break();
            return tt;
        }
    }
    public static string supervisorconfig
    {
        get
        {
            // Reads the supervisor config text from the frp folder on every access.
            return File.ReadAllText(Path.Combine(NativeResource.frpfolder, "supervisorconfig"));
        }
    }
    public static string frpcexe
    {
        get
        {
            return Path.Combine(NativeResource.frpfolder, "frp_0.56.0_windows_amd64", "frpc.exe");
        }
    }
    public static string frpslinux
    {
        get
        {
            return Path.Combine(NativeResource.frpfolder, "frp_0.56.0_linux_amd64.tar.gz");
        }
    }
    public static string frpstoml
    {
        get
        {
            return Path.Combine(NativeResource.frpfolder, "frps.toml");
        }
    }
    public static string frpctoml
    {
        get
        {
            return Path.Combine(NativeResource.frpfolder, "frpc.toml");
        }
    }
    public static string frpsconf
    {
        get
        {
            return Path.Combine(NativeResource.frpfolder, "frps.conf");
        }
    }
    /// <summary>
    /// Root folder for all the frp paths above; the client executable and the Linux archive are
    /// addressed by their versioned folder and archive names.
    /// </summary>
    public static string frpfolder
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "frp");
        }
    }
    public static string yarpapiexe
    {
        get
        {
            return Path.Combine(appxFolder, "yarpapi", "win-x64", "yarpapi.exe");
        }
    }
    public static string fasterwhisperexe
    {
        get
        {
            return Path.Combine(appxFolder, "fasterwhisper", "faster-whisper-xxl.exe");
        }
    }
    public static string fileserver
    {
        get
        {
            return Path.Combine(appxFolder, "fileserver", "fileserver.exe");
        }
    }
    public static string acme_exe
    {
        get
        {
            return Path.Combine(appxFolder, "acme", "win-acme.v2.2.8.1635.x64.trimmed", "wacs.exe");
        }
    }
    public static string ttsapiexe
    {
        get
        {
            // The TTS paths resolve through pythonappfolder, so on Skia macOS they follow its
            // parlertts_mixed location.
            return Path.Combine(NativeResource.pythonappfolder, "ttsapi.exe");
        }
    }
    public static string agentic_terminal_exe
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "agentic", "agentic_terminal.exe");
        }
    }
    public static string ttspythonmodelsjson
    {
        get
        {
            return Path.Combine(NativeResource.pythonappfolder, "models.json");
        }
    }
    public static string ttssamplebella
    {
        get
        {
            return Path.Combine(NativeResource.pythonappfolder, "bella.wav");
        }
    }
    public static string llamaapi
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "llama", "llama.exe");
        }
    }
    public static string ollamaapi
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "llama", "ollama.exe");
        }
    }

    public static string ollama_runners
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "llama", "ollama_runners");
        }
    }
    public static string hotkeyapi
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "hotkey", "hotkey.exe");
        }
    }
    public static string ragapi
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "rag", "rag.exe");
        }
    }
    public static string base64iso6392tcsv
    {
        get
        {
            // Both language-identification resources are read as text on each access. In a macOS
            // release build the ntextcat folder is dropped and the files are looked up directly in
            // Assets/models.
            return File.ReadAllText(getBasePathUno5ForFile("ntextcat", "base64iso6392tcsv.txt"));
        }
    }
    public static string base64ofcore14profilexml
    {
        get
        {
            return File.ReadAllText(getBasePathUno5ForFile("ntextcat", "base64ofcore14profilexml.txt"));
        }
    }
    public static string pythonappfolder
    {
        get
        {
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                return getBasePathUno5ForFolder("parlertts_mixed");
            }
            return Path.Combine(NativeResource.appxFolder, "pythonapp");
        }
    }
    public static string Photomaker_scarlett_png
    {
        get
        {
            // The macOS override applies only with a debugger attached; otherwise the image
            // bundled in Assets is used on every platform.
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                if (Debugger.IsAttached)
                {
                    return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "Images", "PixelPioneer", "Assets", "input2.jpg");
                }
            }
            return Path.Combine(appxFolder, "Assets", "input2.jpg");
        }
    }
    public static string facefusionfolder
    {
        get
        {
            return Path.Combine(NativeResource.appxFolder, "facefusion");
        }
    }
    public static string RealESRGANMainExe
    {
        get
        {
            // Both the folder and the file name switch on macOS: the realesrganmacos folder and a
            // binary without an extension, instead of the Windows .exe.
            return getBasePathUno5ForFile(AppGlobalSettings.IsSkiaMacOSApp ? "realesrganmacos" : "realesrgan", AppGlobalSettings.IsSkiaMacOSApp ? "realesrgan" : "realesrgan-ncnn-vulkan.exe");
        }
    }
    public static string piperPathExeDir
    {
        get
        {
            // FileInfo only parses the path, so the piper executable does not have to exist for
            // its directory to be returned.
            var dd = new FileInfo(piperPathExe);
            return dd.Directory.FullName;
        }
    }
    public static string piperPathExe
    {
        get
        {
            return getBasePathUno5ForFile(AppGlobalSettings.IsSkiaMacOSApp ? "pipermacos" : "piper", AppGlobalSettings.IsSkiaMacOSApp ? "piper" : "piper.exe");
        }
    }
    public static string libvlc_dylib
    {
        get
        {
            // Chosen by process architecture rather than by app flag: an x64 process gets the
            // vlcwindows folder, and any other process gets the folder that holds libvlc.dylib.
            if (RuntimeInformation.ProcessArchitecture == Architecture.X64)
                return getBasePathUno5ForFolder("vlcwindows");
            else
            {
                var dds = new FileInfo(getBasePathUno5ForFile("vlcmacos", "libvlc.dylib"));
                return dds.Directory.FullName;
            }
        }
    }
    public static string rag_embedding_gguf
    {
        get
        {
            // Looks for the first nomic*.gguf in three places, in order: the user's
            // LlamaModelsFolder, then the models folder, then embed_models, and returns null if
            // none holds one. Folders that don't exist are skipped, so GetFiles is never called on
            // a missing folder.
            var modelFolder = AppGlobalSettings.LlamaModelsFolder;
            if (Directory.Exists(modelFolder))
            {
                var aa = Directory.GetFiles(modelFolder, "nomic*.gguf").FirstOrDefault()!;
                if (aa.IsNotEmptyItems() && File.Exists(aa))
                    return aa;
            }
            
            var gguf2Folder = getBasePathUno5ForFolder("models");
            if (Directory.Exists(gguf2Folder))
            {
                var aa2 = Directory.GetFiles(gguf2Folder, "nomic*.gguf").FirstOrDefault()!;
                if (aa2.IsNotEmptyItems() && File.Exists(aa2))
                    return aa2;
            }

            var gguf3Folder = getBasePathUno5ForFolder("embed_models");
            if (Directory.Exists(gguf3Folder))
            {
                var aa3 = Directory.GetFiles(gguf3Folder, "nomic*.gguf").FirstOrDefault()!;
                if (aa3.IsNotEmptyItems() && File.Exists(aa3))
                    return aa3;
            }


            return null;
        }
    }
    public static string Photomaker_onepiece_mp4
    {
        get
        {
            // The demo video is stored with the realesrgan resources; in a macOS release build it
            // is looked up in Assets/models.
            return getBasePathUno5ForFile("realesrgan", "onepiece_demo.mp4");
        }
    }
    /// <summary>
    /// Shared layout rule for file paths. On Windows the path is installFolder/folderName/fileName,
    /// and on macOS with a debugger it is the resources.shared checkout/folderName/fileName. A
    /// macOS release build uses installFolder/Assets/models/fileName and drops folderName, so
    /// bundled file names must differ. Example: ("pipermacos", "piper") gives Assets/models/piper
    /// there.
    /// </summary>
    private static string getBasePathUno5ForFile(string folderName, string fileName)
    {
        if (AppGlobalSettings.IsSkiaMacOSApp)
        {
            if (Debugger.IsAttached)
            {
                return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", folderName, fileName);
            }
            else
            {
                return Path.Combine(appxFolder, "Assets", "models", fileName);
            }
        }
        return Path.Combine(appxFolder, folderName, fileName);
    }


    /// <summary>
    /// Same rule for folders. In a macOS release build every folderName maps to the single
    /// Assets/models folder.
    /// </summary>
    private static string getBasePathUno5ForFolder(string folderName)
    {
        if (AppGlobalSettings.IsSkiaMacOSApp)
        {
            if (Debugger.IsAttached)
            {
                return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", folderName);
            }
            else
            {
                return Path.Combine(appxFolder, "Assets", "models");
            }
        }
        return Path.Combine(appxFolder, folderName);
    }


    /// <summary>
    /// Flag images come from the "48" subfolder on macOS and from the flags folder on Windows.
    /// </summary>
    public static string getFlagFolder()
    {
        if (AppGlobalSettings.IsSkiaMacOSApp)
        {
            if (Debugger.IsAttached)
            {
                return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "flags", "48");
            }
            else
            {
                return Path.Combine(appxFolder, "Assets", "models", "48");
            }
        }
        return Path.Combine(appxFolder, "flags");
    }


    public static string WhisperModelsFolder
    {
        get
        {
            // Follows the same three-way layout as getBasePathUno5ForFolder, with whisper_models
            // as the folder name.
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                if (Debugger.IsAttached)
                {
                    return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "whisper_models");
                }
                else
                {
                    return Path.Combine(appxFolder, "Assets", "models");
                }
            }
            return Path.Combine(appxFolder, "whisper_models");
        }
    }
    public static string FFmpegExecutable
    {
        get
        {
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                if (Debugger.IsAttached)
                {
                    return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "ffmpegmacos", "ffmpeg");
                }
                else
                {
                    return Path.Combine(appxFolder, "Assets", "models", "ffmpeg");
                }
            }
            return Path.Combine(appxFolder, "ffmpeg", "ffmpeg.exe");
        }
    }
    public static string FfprobeExecutable
    {
        get
        {
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                if (Debugger.IsAttached)
                {
                    return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "ffmpegmacos", "ffprobe");
                }
                else
                {
                    return Path.Combine(appxFolder, "Assets", "models","ffprobe");
                }
            }
            // On Windows two locations are tried: a dedicated ffprobe folder, then the ffmpeg
            // folder. If neither holds the file, an attached debugger is paused and null is
            // returned.
            var winff = Path.Combine(appxFolder, "ffprobe", "ffprobe.exe");
            if(File.Exists(winff))
                return winff;
            var winexeFromffmpegfolder = Path.Combine(appxFolder, "ffmpeg", "ffprobe.exe");
            if (File.Exists(winexeFromffmpegfolder))
                return winexeFromffmpegfolder;
            if (Debugger.IsAttached)
                Debugger.Break();
            return null;
        }
    }

    public static string WhisperCppStreamExe
    {
        get
        {
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                if (Debugger.IsAttached)
                {
                    return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "whispercppmacos", "stream");
                }
                else
                {
                    return Path.Combine(appxFolder, "Assets", "models", "stream");
                }
            }
            // The build subfolder comes from AppGlobalSettings.WhisperCppMainFolder, so one
            // property serves whichever whisper.cpp variant the settings select; WhisperCppMainExe
            // below uses the same subfolder.
            return Path.Combine(appxFolder, "whispercpp",AppGlobalSettings.WhisperCppMainFolder, "stream.exe");
        }
    }

    public static string WhisperCppMainExe
    {
        get
        {
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                if (Debugger.IsAttached)
                {
                    return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "whispercppmacos", "main");
                }
                else
                {
                    return Path.Combine(appxFolder, "Assets", "models","main");
                }
            }
            return Path.Combine(appxFolder, "whispercpp", AppGlobalSettings.WhisperCppMainFolder, "main.exe");
        }
    }

    public static string yt_dlp
    {
        get
        {
            // On Skia macOS the resources.shared copy is returned whether or not a debugger is
            // attached; other apps use the ytdlp folder.
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "ytdlpmacos", "yt-dlp_macos");
            }
            else if(!AppGlobalSettings.IsSkiaMacOSApp)
            {
                return Path.Combine(appxFolder, "ytdlp", "yt-dlp.exe");
            }
            return Path.Combine(appxFolder, "Assets", "models", "yt-dlp_macos");

        }
    }
    public static string modelsPath
    {
        get
        {
            // On Skia macOS with a debugger attached, the app flags are checked in order and the
            // first match picks a resources.shared folder. Apps that match none of them, and all
            // release builds, use the bundled layout below.
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                if (Debugger.IsAttached)
                {
                    if (AppGlobalSettings.IsTranslatorGPTApp || AppGlobalSettings.IsLLAMA3App || AppGlobalSettings.IsIntelliAIChatApp)
                        return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "llama3_models");
                }
                if (Debugger.IsAttached && AppGlobalSettings.IsSRTGenApp)
                    return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "whisper_models");
                if (Debugger.IsAttached)
                    if (AppGlobalSettings.IsPixelPioneerApp || AppGlobalSettings.IsAIVideoUpscalerApp)
                        return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "realesrgan_models_macos");
                if (Debugger.IsAttached && AppGlobalSettings.IsStableDiffusionApp)
                    return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "stablediffusion_models");
                if (Debugger.IsAttached)
                    if (AppGlobalSettings.IsFasterTTSApp || AppGlobalSettings.IsFasterSpeechStudioApp)
                        return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "piper_models","piper_models");
            }
            // Example: a FasterTTS release build on macOS gets Assets/models/piper_models, while
            // on Windows every app gets installFolder/models.
            var macModelsPath = Path.Combine(appxFolder, "Assets", "models");
            if (AppGlobalSettings.IsFasterTTSApp || AppGlobalSettings.IsFasterSpeechStudioApp)
                macModelsPath= Path.Combine(appxFolder, "Assets", "models","piper_models");
            return AppGlobalSettings.IsSkiaMacOSApp ? macModelsPath : Path.Combine(appxFolder, "models");
        }
    }

    public static string StableDiffusionCppMainExe
    {
        get
        {
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                if (Debugger.IsAttached)
                {
                    return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "sdcppmacos", "sd");
                }
                return Path.Combine(appxFolder, "Assets", "models","sd");
            }
            // The Windows build subfolder comes from StableDiffusionCppMainFolder; macOS uses an
            // sd binary without an extension.
            return Path.Combine(appxFolder, "stablediffusioncpp", AppGlobalSettings.StableDiffusionCppMainFolder, "sd.exe");
        }
    }
    public static string sdapi
    {
        get
        {
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                if (Debugger.IsAttached)
                {
                    return Path.Combine("/Users/rentara/Documents/GitHub/WhisperUI/resources.shared", "sdapi", "sdapi");
                }
                return Path.Combine(appxFolder, "Assets", "models", "sdapi");
            }
            return Path.Combine(appxFolder, "sdapi", "sdapi.exe");
        }
    }

    /// <summary>
    /// Copies the bundled tts_models folder into a "tts" folder under the TTS projects models
    /// folder; no archive is unpacked here. FasterSpeechStudio apps skip the copy.
    /// </summary>
    public static async Task Extract7zipFilesAsync()
    {
        if (AppGlobalSettings.IsFasterSpeechStudioApp)
            return;
        var folder = Path.Combine(NativeResource.appxFolder, "tts_models");
        var target = Path.Combine(FileSystemService.TTSProjectsFolderModels, "tts");
        if (!Directory.Exists(target))
            Directory.CreateDirectory(target);
        // The copy runs on a thread-pool thread, so the awaiting caller is not blocked during a
        // large copy; the CheckSize flag is passed to DirectoryCopier in the overwrite
        // configuration.
        await Task.Run(() =>
        {
            DirectoryCopier.CopyDirectory(folder, target, true, new DirectoryCopier.DirectoryCopierConfig() { OverwriteConfig = new DirectoryCopier.DirectoryCopierOverwriteConfig() { CheckSize = true } });
        });
    }
    /// <summary>
    /// Derives a variant name from the library's parent folder, taking the text after the last
    /// "-win-". Example: ".../llama-b100-bin-win-avx2-x64/llama.dll" yields "avx2-x64", and a
    /// folder name without "-win-" is returned whole.
    /// </summary>
    internal static string rek(string theFile)
    {
        return new FileInfo(theFile).Directory.Name.Split("-win-", StringSplitOptions.None).LastOrDefault();
    }

}
