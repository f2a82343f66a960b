/*
 * Discovers Google Cast receivers, keeps one SharpCast Player per receiver name, and sends media
 * to the selected receiver. Discovery results are cached in Items until Clear is called. The
 * client dictionary and playback fields are static, so all instances share them. SelectItem has to
 * run before PlayItem: PlayItem acts only when the selected name is already a key in the
 * dictionary. It then replaces that entry with a newly connected player, launches the receiver
 * app, and loads the URL with a serialized session payload as the subtitle. Both methods run on
 * the thread pool and only print their failures to the console.
 */
using dalnefen.Toolkit14;
using GoogleCast;
using Microsoft.UI.Dispatching;
using Newtonsoft.Json;

using SharpCast;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

using dalnefen.ScorpioPlayer.Core.NewPlayback;

namespace WhisperUI;


public class SharpCastGoogleTV : IGoogleTV
{

    /// <summary>
    /// Players are keyed by receiver friendly name, the same string used in Items and in the menu.
    /// </summary>
    static Dictionary<string, SharpCast.Player> _client = new();
    public event EventHandler ConnectionChanged;
    private static System.Threading.AutoResetEvent locker = new System.Threading.AutoResetEvent(true);

    const string AppId = "YOUR_CAST_APP_ID";


    static long MediaSessionId = 0;
    static long CurrentTime = 0;
    static bool Playing = false;
    static long StartSec = 0;
    static string? SessionKey = null;

    private static System.Threading.Timer? _googleTimer;




    /// <summary>
    /// Session details sent to the receiver. ToString turns them into JSON and then Base64, and
    /// PlayItem places that text in the media metadata subtitle.
    /// </summary>
    private class GoogleURLPayload : IPlaybackSessionStore
    {
        public string UID { get; set; } = AppGlobalSettings.UserID;
        public int PID { get; set; } = AppGlobalSettings.ProfileID;
        public long BT { get; set; }
        public string PlaybackSessionKey { get; set; }
        public byte[] PlaybackSession { get; set; }
        public long DT { get; set; }
        public long TG { get; set; }
        public string Key { get; set; }
        public string? IMDbId { get; set; }

        public int Episode { get; set; }
        public int Season { get; set; }



        public override string ToString()
        {
           
            return this.ToJSONString().ToBase64();


        }

    }
    public async Task<GoogleTVItem[]> GetItemsAsync()
    {
        try
        {
            // The cached receivers are returned; discovery runs only while the cache is empty.
            if (Items is not null && Items.Length > 0)
                return Items;

            Items = (await new DeviceLocator().FindReceiversAsync()).Select(c => new GoogleTVItem
            {
                Host = c.IPEndPoint.Address.ToString(),
                Port = c.IPEndPoint.Port,
                Name = c.FriendlyName,
                Receiver = c,
            }).ToArray();


            return Items;
        }
        catch (Exception ex)
        {

        }
        // Returns null when discovery throws, so callers must handle null as well as an empty
        // array.
        return null;
    }
    public bool IsCasting
    {
        get
        {
            // True only when a discovered receiver is marked selected.
            if (Items.IsNotEmptyItems())
                return Items.Any(c => c.IsSelected);
            return false;
        }
    }

    public void SelectItem(string name)
    {
        _ = Task.Run(() =>
            {
                try
                {
                    // A known name gets a status request and the selection flags are switched,
                    // with no event. A new name gets a Player built from host and port, and
                    // ConnectionChanged is raised with that player as the sender.
                    if (_client.ContainsKey(name))
                    {
                        _client[name].GetStatus();
                        foreach (var other in Items)
                            other.IsSelected = other.Name == name;

                    }
                    else
                    {
                        // A name missing from Items leaves item null; the exception that follows
                        // is caught below and only printed.
                        var item = Items.FirstOrDefault(c => c.Name == name);

                        var d = new Player(item.Host, item.Port);

                        foreach (var other in Items)
                            other.IsSelected = other == item;

                        _client.Add(name, d);
                        ConnectionChanged?.Invoke(d, EventArgs.Empty);

                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

            });


    }

    public void Clear()
    {
        // Close failures are ignored so that every client is still dropped from the dictionary.
        foreach (KeyValuePair<string, SharpCast.Player> client in _client)
        {
            try
            {
                client.Value.Close();
            }
            catch (Exception ex)
            {
            }
        }
        _client.Clear();
        // Resetting Items makes the next GetItemsAsync call run discovery again.
        Items = null;
        ConnectionChanged?.Invoke(_client, EventArgs.Empty);

    }

    public GoogleTVItem[] Items { get; private set; }
    public void PlayItem(string url, string title, string? contentType = null, IIMDbProgress? progress = null, long duration = 0L, long startSec = 0, HLSParameter parameter = null)
    {
        _ = Task.Run(() =>
        {
            try
            {
                StartSec = startSec;
                var name = Items?.FirstOrDefault(c => c.IsSelected)?.Name;
                // With no receiver selected, name is null and ContainsKey throws
                // ArgumentNullException, which is caught and printed below.
                if (_client.ContainsKey(name))
                {
                    var item = Items.FirstOrDefault(c => c.Name == name);
                    // A fresh player replaces the one stored by SelectItem and is connected before
                    // the app is launched.
                    var client = new Player(item.Host, item.Port);
                    client.Connect();
                    _client[name] = client;

                    _client[name].LaunchApp(AppId);


                    var _parameter = new GoogleURLPayload
                    {
                        BT = StartSec,
                        DT = duration,
                        IMDbId = progress?.IMDbId,
                        Episode = progress?.Episode ?? 0,
                        Season = progress?.Season ?? 0
                    };
                    PlaybackSessionHelper.InitSessionArray(TimeSpan.FromSeconds(duration), progress, _parameter);
                    // InitSessionArray fills the session fields, and the byte array is then
                    // cleared so it is not carried in the serialized payload.
                    _parameter.PlaybackSession = null;



                    SessionKey = _parameter.PlaybackSessionKey;

                    // The target offset is set only when no content type is given: progress
                    // percent × duration / 100, e.g. 40 and 3000 give 1200.
                    if (contentType is null)
                    {
                        if (progress?.Value is { } ssv)
                        {
                            if (duration > 0)
                                _parameter.TG = (long)((ssv / 100) * duration);
                        }
                    }
                    // Content type defaults to video/mp4 and the stream is sent as buffered.
                    _client[name].Load(new Uri(url), contentType ?? "video/mp4",
                        new MovieMediaMetadata
                        {
                            Title = title,
                            SubTitle = _parameter.ToString()
                        }
                        , true, StreamType.Buffered);



                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        });
    }
}
