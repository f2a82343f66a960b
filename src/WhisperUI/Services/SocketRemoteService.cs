/*
 * Sends media remote-control commands as JSON SPRCPayload objects. Every send goes through Execute
 * to ExecuteCommand, which wraps the JSON in an "SPRC" DeviceCommand for the current device over
 * the device tunnel and then passes the raw JSON and target ip to the static Sender. When a local
 * Controller is set, SendCmd also applies play/pause, seeks, 10-second rewind and 30-second
 * fast-forward to it before sending. Exceptions thrown while sending are swallowed.
 */
using dalnefen.Toolkit14;

using Newtonsoft.Json;

using dalnefen.ScorpioPlayer.Core.SPRC;

namespace WhisperUI;
public class SocketRemoteService
{
    public static IMediaController Controller;
    public static Action<string, string> Sender;
    public void SendTogglePlayPause()
    {
        Execute(Newtonsoft.Json.JsonConvert.SerializeObject(new SPRCPayload()
        {
            Command = SPRCCommand.TogglePlayPause
        }));
    }
    public void SendGetPlayList()
    {
        Execute(Newtonsoft.Json.JsonConvert.SerializeObject(new SPRCPayload()
        {
            Command = SPRCCommand.GetPlayList
        }));
    }



    public void SendCmd(string cmd)
    {
        // Command names that do not parse to SPRCCommand are dropped without sending; parsed ones
        // go out with no ip.
        if(Enum.TryParse<SPRCCommand>(cmd, out var res))
        {
            SPRCPayload payload = new SPRCPayload()
            {
                Command = res
            };
            SendCmd(payload);
        }
    }
    public void SendCmd(SPRCPayload payload, string ip = null)
    {
        if(Controller != null)
        {
            if (payload.Command == SPRCCommand.TogglePlayPause)
            {
                Controller.TogglePlayPause();
            }

            if (payload.Command == SPRCCommand.UserSeek)
            {
                Controller.Seek(TimeSpan.FromSeconds(payload.Position));
            }
            if (payload.Command == SPRCCommand.Rewind)
            {
                // Seeks relative to the controller's current position, e.g. 75 s becomes 65 s here
                // and 105 s for FastForward.
                Controller.Seek(TimeSpan.FromSeconds(Controller.Position.TotalSeconds - 10));
            }
            if (payload.Command == SPRCCommand.FastForward)
            {
                Controller.Seek(TimeSpan.FromSeconds(Controller.Position.TotalSeconds + 30));
            }
        }
        // The payload is sent whether or not a local Controller handled it.
        Execute(Newtonsoft.Json.JsonConvert.SerializeObject(payload),ip);
    }


    private static void ExecuteCommand(string ip, string json)
    {
        try
        {
            // The SendAsync task is not awaited, so Sender is called without waiting for the
            // tunnel send to finish.
            IoCContainer.Instancce.GetInstance<IDeviceTunnel>().SendAsync(AppGlobalSettings.CurrentDevice, new DeviceCommand()
            {
                Command = "SPRC",
                Payload = json,
            }.ToJSONString());
            Sender?.Invoke(ip, json);    
        }
        catch (Exception ex)
        {
        }
        return;

    }
    private static void Execute(string json, string ip = null)
    {
        ExecuteCommand(ip, json);
    }
}
