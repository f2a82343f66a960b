/*
 * Turns text into speech files by feeding a long-running external text-to-speech process.
 * SpeekAsync puts text on speakQueue, and a background task started by SetupSpeechTaskServer
 * dequeues it and writes it as one JSON line to the process's standard input. A file watcher
 * reports every new .wav in a per-run temp folder onto resultQueue, which SpeekAsync polls for a
 * path to return. CreateNewSession must run first to start the task, and Dispose cancels it.
 */
using dalnefen.Toolkit14;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text.Json;
using Newtonsoft.Json;

namespace Apps.ChatGPT.Services;

public class LocalPiperSpeechService : ISpeechClient
{
    private Task piperTask;
    private CancellationTokenSource? PiperCancelToken;
    private readonly ICustomEvent customEvent;
    private readonly ConcurrentQueue<string> speakQueue = new ConcurrentQueue<string>();
    private readonly ConcurrentQueue<string> resultQueue = new ConcurrentQueue<string>();
    
    
    public LocalPiperSpeechService(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;
    }
 
    public string SessionID { get; set; }

    private void SetupSpeechTaskServer()
    {
        // Cancelling the previous token first ends any earlier loop and stops its Exited handler
        // from restarting it, so only the newest server is driven.
        PiperCancelToken?.Cancel();
        PiperCancelToken = new CancellationTokenSource();
        var token = PiperCancelToken.Token;
        piperTask = Task.Run(async () =>
        {
            // A fresh GUID-named folder per run keeps the output of separate runs apart, and the
            // watcher only sees .wav files created in this folder.
            var tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(tempFolder);
            Console.WriteLine("Temporary folder created at: " + tempFolder);
            using FileSystemWatcher watcher = new FileSystemWatcher();
            watcher.Path = tempFolder;
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
            watcher.Filter = "*.wav";
            watcher.Created += OnCreated;
            watcher.EnableRaisingEvents = true;
            var myProcess = new Process();
            myProcess.StartInfo.FileName =  WhisperUI.NativeResource.piperPathExe;
            myProcess.StartInfo.Arguments = "--model ./en_GB-alan-medium.onnx --json-input --output_dir \"" +tempFolder +"\" --debug";
            myProcess.StartInfo.RedirectStandardInput = true;
            myProcess.StartInfo.CreateNoWindow = true;
            myProcess.StartInfo.WorkingDirectory = WhisperUI.NativeResource.piperPathExeDir;
            myProcess.EnableRaisingEvents = true;
            myProcess.Start();
            // If the process exits while this run's token is still live, a whole new server is set
            // up, with a new folder, process and token.
            myProcess.Exited += (sender, args) =>
            {
                // re-setup process after exit
                if (!token.IsCancellationRequested)
                    SetupSpeechTaskServer();
            };
            using var writer = myProcess.StandardInput;
            using (var customOp = new SafeDisposableAction(()=>{myProcess.Kill();})) 
            {
                if (writer.BaseStream.CanWrite)
                {
                    // Polls every 100 ms and sends at most one queued text per pass.
                    while (!myProcess.HasExited && !token.IsCancellationRequested)
                    {
                        await Task.Delay(100);
                        
                        if (speakQueue.TryDequeue(out var s))
                        {
                            // Replacements run in order, so "25°C, 40%" becomes "25degrees
                            // Celsius, 40percentage"; no space is inserted around the replaced
                            // words.
                            string text = s.Replace("*",string.Empty)
                                .Replace("°C", "degrees Celsius")
                                .Replace("%", "percentage")
                                .Replace("°F", "degrees Fahrenheit");
                            
                            var respData = new {text = text};
                            var json = JsonConvert.SerializeObject(respData);
                            
                            writer.WriteLine(json);
                        }
                    }
                }
                
            }
        }, token);
    }

    public async Task<string?> SpeekAsync(string prompt, CancellationToken cancellationToken)
    {
        using var op = customEvent.StartOp(nameof(ISpeechClient) + "_"+nameof(LocalPiperSpeechService) + "_"+nameof(SpeekAsync));
        speakQueue.Enqueue(prompt);
        // Waits up to 200 × 100 ms, about 20 seconds, and returns the first wav path found, or
        // null on timeout.
        for (int i = 0; i < 200; i++)
        {
            await Task.Delay(100);
            if(resultQueue.TryDequeue(out var s)) 
                return s;
        }
        return null;
    }
    
    private void OnCreated(object sender, FileSystemEventArgs e)
    {
        // Runs on the watcher's thread; the concurrent queue is what lets SpeekAsync dequeue these
        // paths from another thread.
        resultQueue.Enqueue(e.FullPath);
    }
    public void Dispose()
    {
        PiperCancelToken?.Cancel();
    }

    public async Task<bool> CreateNewSession(string sessionId)
    {
        SetupSpeechTaskServer();
        this.SessionID = sessionId;
        return true;
    }
}
