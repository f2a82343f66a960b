/*
 * Produces speech locally by starting a Piper executable as a child process for each request and
 * waiting for the WAV file it writes. SpeekAsync creates a unique temporary folder, watches it for
 * .wav changes, chooses a voice model by detected language and writes JSON input to the process.
 * It then polls for a non-empty file and moves it out before the folder is deleted.
 * CreateNewSession fills the static data used by the language detector.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Text;
using System.Collections.Concurrent;
using dalnefen.ScorpioPlayer.Core;
using System.Diagnostics;
using WhisperUI;
using dalnefen.Toolkit14;
using NTextCat = dalnefen.ScorpioPlayer.Core.NTextCat;

namespace Apps.ChatGPT.Services;

public class OneOffLocalPiperSpeechService :ISpeechClient
{
    readonly ICustomEvent customEvent;
    public OneOffLocalPiperSpeechService(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;
    }

    readonly ConcurrentQueue<string> resultQueue = new ConcurrentQueue<string>();

    public string SessionID { get; set; }

    public async Task<string> SpeekAsync(string prompt, CancellationToken cancellationToken)
    {
        using var __ = this.customEvent.StartOp(nameof(ISpeechClient) + "_" + nameof(OneOffLocalPiperSpeechService) + "_" + nameof(this.SpeekAsync));
        string? tmp = null;
        string tempFolderPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // Create a unique temporary folder
        Directory.CreateDirectory(tempFolderPath);
        Console.WriteLine("Temporary folder created at: " + tempFolderPath);
        try
        {
            using var watcher = new FileSystemWatcher();
            watcher.Path = tempFolderPath;
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
            watcher.Filter = "*.wav";
            // Only Changed events are handled, and the last reported path wins. The polling loop
            // below reads this captured variable.
            watcher.Changed += (_, b) =>
            {
                tmp = b.FullPath;
            };
            watcher.EnableRaisingEvents = true;
            // Item1 is used for language detection, and Item2 is written to the process as its
            // JSON input.
            var tt = RemotePiperSpeechService.CreateJsonPiperInputString(prompt);
            // Default model, kept when no language is detected or no matching model file is found.
            var modelName = "en_GB-alan-medium.onnx";
            var modelPath = "./" + modelName;
            var onnxDetectedLang = new AILanguageDetector().GetLanguage(tt.Item1);
            if (onnxDetectedLang.IsNotEmptyItems())
            {
                // These lines turn three-letter codes into the prefix that model file names start
                // with. For example, "spa" becomes "es" before the file pattern is built.
                if (onnxDetectedLang == "spa")
                    onnxDetectedLang = "es";
                if (onnxDetectedLang == "por")
                    onnxDetectedLang = "pt";
                if (onnxDetectedLang == "zho")
                    onnxDetectedLang = "zh";
                if (onnxDetectedLang == "chi")
                    onnxDetectedLang = "zh";
                var lmf = onnxDetectedLang.TakeStringEX(2) + "*.onnx";
                // Models are searched for in the executable's folder. The "./" relative path works
                // because the process starts with that folder as its working directory.
                var modelP = Directory.GetFiles(NativeResource.piperPathExeDir, lmf).FirstOrDefault();
                if (modelP.IsNotEmptyItems())
                {
                    modelName = new FileInfo(modelP).Name;
                    modelPath = "./" + modelName;
                }
            }
            using var myProcess = new Process();
            myProcess.StartInfo.FileName = NativeResource.piperPathExe;
            myProcess.StartInfo.ArgumentList.Add("--model");
            myProcess.StartInfo.ArgumentList.Add(modelPath);
            myProcess.StartInfo.ArgumentList.Add("--json-input");
            myProcess.StartInfo.ArgumentList.Add("--output_dir");
            myProcess.StartInfo.ArgumentList.Add(tempFolderPath);

            // Configure the process's StartInfo properties
            myProcess.StartInfo.RedirectStandardInput = true;

            myProcess.StartInfo.WorkingDirectory = NativeResource.piperPathExeDir;
            myProcess.StartInfo.StandardInputEncoding = Encoding.UTF8;
            // Start the process
            myProcess.Start();
            using var swr = myProcess.StandardInput;
            if (swr.BaseStream.CanWrite)
            {
                swr.WriteLine(tt.Item2);
            }
            // Polls every 100 ms for up to 100 rounds, about 10 s. Once the process has exited,
            // the counter jumps to 90, which leaves at most 10 more checks, about 1 s, for the
            // file to appear.
            for (int i = 0; i < 100; i++)
            {
                if (myProcess.HasExited && i < 90)
                    i = 90;
                // The length check skips a file that exists but has no bytes written yet.
                if (tmp.IsNotEmptyItems() && File.Exists(tmp) && new FileInfo(tmp).Length > 0)
                {
                    var tmp2 = SystemExtension.GetTmpFileWithExtension("wav");
                    // The file has to be moved out because the finally block deletes the folder
                    // with everything in it.
                    File.Move(tmp, tmp2, true);
                    return tmp2;
                }
                await Task.Delay(100);
            }
            // Null means no non-empty WAV file appeared within the polling window.
            return null;
        }
        finally
        {
            Directory.Delete(tempFolderPath, true);
        }
    }


    public void Dispose()
    {
       
    }

    void OnCreated(object sender, FileSystemEventArgs e)
    {
        resultQueue.Enqueue(e.FullPath);
    }

    /// <summary>
    /// The detector data goes into static fields, so it applies to every instance.
    /// </summary>
    public async Task<bool> CreateNewSession(string sessionId)
    {
        var languageFiles = SettingsUIHelper.GetLanguageDetecterFiles();
        NTextCat.LanguageDetecter.base64iso6392tcsv = languageFiles.base64iso6392tcsv;
        NTextCat.LanguageDetecter.base64ofcore14profilexml = languageFiles.base64ofcore14profilexml;
        SessionID = sessionId;
        return true;
    }
}
