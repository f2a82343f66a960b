/*
 * UDP remote control on port 3320. Instance methods serialize SPRC payloads to JSON and send them
 * to a target IP given per call or in the constructor. The static listener decompresses and parses
 * each incoming datagram. It sends Discover packets to one callback and all others to another, and
 * also runs an internal callback that can turn on casting to the sender. Listener state and
 * callbacks are static, so the whole process shares one listener.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using WhisperUI;
using Newtonsoft.Json;
using Debugger = System.Diagnostics.Debugger;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.ScorpioPlayer.Core.SPRC;

namespace WhisperUI;

public class SPRCSocketRemoteService : IRemoteService
{
    /// <summary>
    /// Default target for sends; stays null with the parameterless constructor, and then sends
    /// without an explicit ip do nothing.
    /// </summary>
    private string _serverIP;
    private static UdpClient _remoteControlListener;
    /// <summary>
    /// Checked only between receives, so setting it stops the loop after the next datagram arrives.
    /// </summary>
    public static bool done;
    static Action<string> _receivedCallback;
    static Action<string, string> _commandReceivedCallback;

    public SPRCSocketRemoteService(string ip)
    {
        _serverIP = ip;
    }

    public SPRCSocketRemoteService()
    {

    }

    public void SendTogglePlayPause()
    {
        Execute(JsonConvert.SerializeObject(new SPRCPayload() { Command = SPRCCommand.SendTogglePlayPause }), _serverIP);
    }
    public void SendGetPlayList()
    {
        Execute(JsonConvert.SerializeObject(new SPRCPayload() { Command = SPRCCommand.SendGetPlayList }), _serverIP);
    }
    /// <summary>
    /// Names that don't parse as SPRCCommand are dropped silently; parsed ones go to the default
    /// target.
    /// </summary>
    public void SendCmd(string cmd)
    {
        if (Enum.TryParse<SPRCCommand>(cmd, out var c))
        {
            var d = new SPRCPayload() { Command = c };
            SendCmd(d);
        }
    }
    public void SendCmd(SPRCPayload payload, string ip = null)
    {
        Execute(JsonConvert.SerializeObject(payload), ip ?? _serverIP);
    }
    /// <summary>
    /// A one-argument call with a string resolves to SendCmd(string cmd) above, because C# prefers
    /// the candidate with no omitted optional parameters; pass ip to reach this overload.
    /// </summary>
    public void SendCmd(string json, string ip = null)
    {
        Execute(json, ip ?? _serverIP);
    }

    /// <summary>
    /// Opens a new UDP socket per send; ip must be a literal address, so a hostname or an "ip:port"
    /// string throws, the exception is swallowed and nothing is sent.
    /// </summary>
    static void ExecuteCommand(string ip, string json)
    {
        try
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            var broadcast = IPAddress.Parse(ip);
            var sendBuffer = System.Text.Encoding.UTF8.GetBytes(json);
            var ipEndPoint = new IPEndPoint(broadcast, 3320);
            socket.SendTo(sendBuffer, ipEndPoint);
        }
        catch (Exception) { }
    }

    static void Execute(string json, string ip = null)
    {
        if (ip != null)
        {
            ExecuteCommand(ip, json);
        }
    }

    static Action<string, SPRCPayload> _commandReceivedCallbackSPRC;
    /// <summary>
    /// Callbacks are replaced on every call, but only the first call creates the listener and loop;
    /// later calls just swap the callbacks the running loop uses.
    /// </summary>
    public static async void StartListener(Action<string> receivedCallback, Action<string, string> commandReceivedCallback)
    {
        _receivedCallback = receivedCallback;
        _commandReceivedCallback = commandReceivedCallback;
        if (_remoteControlListener != null)
            return;

        _remoteControlListener = new UdpClient(3320);
        try
        {
            while (!done)
            {
                // Errors in a single datagram, whether receive, decompress or parse, are swallowed
                // so the loop keeps listening.
                try
                {
                    UdpReceiveResult receivedResult = await _remoteControlListener.ReceiveAsync();
                    var endPoint = receivedResult.RemoteEndPoint;

                    String returnData = Zip.Uncompress(receivedResult.Buffer);
                    var payload = JsonConvert.DeserializeObject<SPRCPayload>(returnData);
                    if (payload.Command == SPRCCommand.Discover)
                    {
                        _receivedCallback?.Invoke(endPoint.ToString());
                    }
                    else
                    {
                        _commandReceivedCallback?.Invoke(endPoint.ToString(), returnData);
                    }
                    // Set up once, on the first datagram; the Sender lambda captures that
                    // iteration's endPoint, so replies always go to the address of the first
                    // packet received.
                    if (_commandReceivedCallbackSPRC == null)
                    {
                        _commandReceivedCallbackSPRC = (a, payload) =>
                        {
                            // Every command except playlist requests and start-play turns on
                            // casting to the sending endpoint and triggers a remote check on the
                            // main page.
                            if (payload.Command != SPRCCommand.SendGetPlayList && payload.Command != SPRCCommand.SendStartPlayFile)
                            {
                                AppGlobalSettings.CastToDevice = true;
                                AppGlobalSettings.CurrentDevice = a;
                                MockMainPage.Instance.DoCheckRemote();
                            }
                        };
                        SocketRemoteService.Sender = (ip, json) =>
                        {
                            string currentIpAddress = endPoint.Address.ToString();
                            var socket = new SPRCSocketRemoteService();
                            socket.SendCmd(json, currentIpAddress);
                        };
                    }
                    // Runs for every datagram, Discover included, after the two public callbacks.
                    _commandReceivedCallbackSPRC?.Invoke(endPoint.ToString(), payload);
                }
                catch (Exception)
                {
                }
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            _remoteControlListener.Dispose();
        }
    }
}
