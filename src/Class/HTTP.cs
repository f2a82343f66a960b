using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using dalnefen.Toolkit14;

namespace WhisperUI;

public class HTTP
{
    private readonly ConcurrentBag<FileMonitor> fileMonitors = [];

    public async Task StopAsync()
    {
    }

    public void Start(bool UseCors, IMessageHub _messageHub, ISMSAppSettings appSettings, Dictionary<string, string> Folders, ICustomEvent CustomEvent, Action<bool> IsRunnning, string ListenIP, string Port)
    {
    }
}
