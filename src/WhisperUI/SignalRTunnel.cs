/*
 * Connects to a SignalR hub, raises Received for work items addressed to a user, and sends
 * payloads compressed. SendAsync picks a mode by flags: with OneoffData, the default, the whole
 * payload goes in one "AddPayloadFull" call as base64; otherwise, with SplitData, chunks go
 * through "AddPayloadPartial" under a shared nonce; otherwise the compressed payload is put in
 * Cache under a nonce and only the nonce, plus any host override, is sent. StartAsync must
 * complete first, since it creates the connection SendAsync uses.
 */
using System.Diagnostics;

using dalnefen.Toolkit14;

using Microsoft.AspNetCore.SignalR.Client;

using dalnefen.ScorpioPlayer.Core;

namespace WhisperUI;
public class SignalRTunnel : ISignalRTunnel
{
    HubConnection connection;

    public GCPGlobalCache Cache = new GCPGlobalCache();
    public int SplitTimes = 10;
    public bool OneoffData = true;
    public event EventHandler Received;

    public async Task StartAsync(string userId, string url)
    {

        connection = new HubConnectionBuilder()
            .WithUrl(url)
            .Build();

        // The hub method name is the userId itself, so only messages sent under that name are
        // parsed as ProxyWorkItem.
        connection.On<string>(userId, (message) =>
        {
            System.Console.WriteLine(message ?? "");
            // The parsed work item is passed as the event sender, not as the event args.
            Received?.Invoke(message.FromJSONObject<ProxyWorkItem>(), EventArgs.Empty);

        });

        connection.On<string>("Send", (message) =>
        {
            System.Console.WriteLine(message ?? "");
        });
        connection.On<string, string>("ReceiveMessage", (user, message) =>
        {
            System.Console.WriteLine(user + ": " + message);
        });

        // Start the connection
        await connection.StartAsync();
    }

    public async Task StopAsync()
    {
        if (connection != null)
        {
            await connection.DisposeAsync();
        }
    }
    public bool SplitData;
    public async Task SendAsync(string payload)
    {
        if (OneoffData)
        {
            string base64 = payload.Compress().ToBase64();
            var stopwatch = Stopwatch.StartNew();
            await connection.InvokeAsync("AddPayloadFull", base64);

            return;
        }

        if (SplitData)
        {
            var nounce = $"{Guid.NewGuid()}";
            var sgip = payload.Compress();
            // Aims at about five chunks with a 10240-byte floor: 100,000 compressed bytes give
            // 20,000-byte chunks (five calls), while 30,000 bytes give 10240, 10240 and 9520.
            var spliSize = Math.Max(sgip.Length / 5, 10240);
            var index = 0;
            Stopwatch stopwatch = Stopwatch.StartNew();
            while(index < sgip.Length)
            {
                var base64 =sgip.Skip(index).Take(spliSize).ToArray();
                if (base64.IsNotEmptyItems())
                {
                    index += base64.Length;
                    // Each call carries the same nonce and the total compressed length, with only
                    // its own chunk base64-encoded.
                    await connection.InvokeAsync("AddPayloadPartial", nounce, sgip.Length, base64.ToBase64());
                }
            }

            return;
        }
        {
            var nounce = $"Nounce_{Guid.NewGuid()}";
            var stopwatch = Stopwatch.StartNew();
            
            // The compressed payload is cached with a one-minute TimeSpan under the nonce, and the
            // hub is only told the key.
            await Cache.SetValueAsync(nounce, payload.Compress(), TimeSpan.FromMinutes(1));
            // When Cache.HostOverride is set, the host is sent with the nonce through
            // "AddPayloadFrom"; otherwise "AddPayload" gets the nonce alone.
            if (Cache.HostOverride.IsNotEmptyItems())
            {
                await connection.InvokeAsync("AddPayloadFrom", nounce, Cache.HostOverride);
            }
            else { 
                await connection.InvokeAsync("AddPayload", nounce);
            }
        }

    }
}
