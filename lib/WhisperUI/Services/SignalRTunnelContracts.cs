namespace WhisperUI;

/// <summary>A tunnel to the maker's SignalR hub: work items come in for a user, payloads go out.</summary>
public interface ISignalRTunnel
{
    event EventHandler Received;
    Task StartAsync(string userId, string url);
    Task StopAsync();
    Task SendAsync(string payload);
}

/// <summary>A work item that the hub sends to this device through the tunnel (raised by SignalRTunnel.Received).</summary>
public class ProxyWorkItem
{
}
