/*
 * Keeps a SignalR hub connection for sending messages between devices, next to a mock sign-in that
 * fetches a user id over HTTP. StartAsync builds the connection once: with useNewImpl, which
 * starts as true, it first negotiates a hub URL and access token over HTTP using the device code;
 * otherwise it connects to a fixed hub URL and starts a six-second KeepAlive timer. SendAsync
 * either posts a JSON notify request over HTTP or calls the hub, and rebuilds the connection once
 * if a hub send fails. StopAsync clears both the connection and the timer, so a later StartAsync
 * builds them again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Microsoft.AspNetCore.SignalR.Client;
using MoviesFinder;

namespace WhisperUI
{
    public class MockUserManagement : IUserManagement
    {
        public List<ProfileItem> UserProfiles { get; set; }

        /// <summary>
        /// Builds an account with a fixed user id and logs its name, email and id. It then queries
        /// the remote service for a user id by provider id, adding the email when it is not empty,
        /// and returns the response body. An exception is logged with its stack trace and the
        /// method returns null.
        /// </summary>
        public async Task<string> SignInAsync()
        {
            try
            {

                var aa = new AppleAccount();
                aa.UserId = "APPLE_USER_ID";

                if (aa?.UserId != null)
                {
                    XamarinExtension.WriteMessage($"Signed in!\n" +
                        $"  Name: {aa.Name}\n" +
                        $"  Email: {aa.Email}\n" +
                        $"  UserId: {aa.UserId}");


                    // The provider id and the email are URL-escaped, so characters such as '&' or
                    // '=' cannot split the query string.
                    var user_id = "https://gcp.videohub.example/api/AAA/GetUserId?provider=Apple&providerId=" + System.Uri.EscapeDataString(aa.UserId);
                    if (aa.Email.IsNotEmptyItems())
                        user_id += "&email=" + Uri.EscapeDataString(aa.Email);
                    return await user_id.GetUrlStringAsync();
                }
            }
            catch(Exception ex)
            {
                XamarinExtension.WriteMessage(ex.Message, MessageTarget.Console | MessageTarget.File);
                XamarinExtension.WriteMessage(ex.StackTrace, MessageTarget.Console | MessageTarget.File);
            }


            return null;
        }

        public async Task<bool> SignOutAsync()
        {
            return false;
        }

    }

    public class DeviceCodeTunnel : IDeviceTunnel
    {

        private Microsoft.AspNetCore.SignalR.Client.HubConnection connection;


        /// <summary>
        /// Appended to every negotiate URL and every notify URL.
        /// </summary>
        public static string Connection = "&connection=2";


        public class MockTrailerPlaybackHint
        {
            public MovieDetail MovieDetail { get; set; }

            public string Url { get; set; }

            public long Size { get; set; }
        }
        public class MockPlaybackHintTracks
        {
            public AccessEntry Entry { get; set; }
            public TheFile TheFile { get; set; }
            public IMDbProgress Progress { get; set; }

            public List<dalnefen.ScorpioPlayer.Core.NewPlayback.TheTrack> Tracks { get; set; }
        }
        private readonly AppSettings _appSettings;

        private System.Threading.Timer timer;

        /// <summary>
        /// The settings are cast with 'as', so an IAppSettings that is not an AppSettings leaves
        /// _appSettings null.
        /// </summary>
        public DeviceCodeTunnel(IAppSettings appSettings)
        {
            _appSettings = appSettings as AppSettings;
        }
        public event EventHandler<dalnefen.ScorpioPlayer.Core.NewPlayback.TypedEventArgs<IMovieBasic>> ItemUpdated;
       

        public async Task StartAsync()
        {
            try
            {
                // Does nothing while a connection exists, so repeated calls reuse it until
                // StopAsync or a failed start clears the field.
                if (connection == null)
                {
                    if (useNewImpl)
                    {
                        // The negotiate response is JSON holding url and accessToken, read into an
                        // anonymous shape. The token is then supplied to the connection through
                        // AccessTokenProvider.
                        var str = await ("https://signalr.videohub.example/api/negotiate?user=" + _appSettings.DeviceCode + "&hub=sprc" + Connection).GetUrlStringAsync();
                        var obj = str.FromJSONObject(new { url = "", accessToken = "" });   

                        connection = new Microsoft.AspNetCore.SignalR.Client.HubConnectionBuilder()
                        .WithUrl(obj.url, option => option.AccessTokenProvider = async () => obj.accessToken)
                        .Build();
                    }
                    else
                    {
                        // Fires first after six seconds and then every six seconds. Errors from
                        // the send are caught so the timer keeps running.
                        timer = new System.Threading.Timer(async c =>
                        {
                            try
                            {
                                await SendAsync("KeepAlive", _appSettings.DeviceCode + "," + AppGlobalSettings.CurrentDevice);
                            }
                            catch (Exception ex)
                            {

                            }
                        }, null, TimeSpan.FromSeconds(6), TimeSpan.FromSeconds(6));

                        connection = new Microsoft.AspNetCore.SignalR.Client.HubConnectionBuilder()
                    .WithUrl("https://videohub.example/devicehub")
                    .Build();
                    }
                    // The first argument names the addressee, and messages addressed to
                    // "KeepAlive" are dropped. Only a case-insensitive match against this device's
                    // code leads to the payload being parsed as a DeviceCommand.
                    connection.On<string, object>("ReceiveObject", async (a, b) =>
                     {
                         try
                         {
                             if (a != "KeepAlive")
                             {

                                 var iid = _appSettings.DeviceCode;
                                 if (iid != null && iid.IsNotEmptyItems())
                                 {
                                     if (a?.ToString()?.ToUpper() == iid?.ToUpper())
                                     {
                                         var cm = b?.ToString().FromJSONObject<DeviceCommand>();

                                     }
                                 }
                             }
                         }
                         catch (Exception ex)
                         {

                         }

                     });
                    // With the new implementation the hub method name is the current device name;
                    // otherwise this is a second "ReceiveObject" handler. The addressee is
                    // compared case-insensitively with the current device rather than with the
                    // device code, a null payload is skipped, and the parsed command is checked
                    // for the name "SPRC".
                    connection.On<string, object>(useNewImpl ? AppGlobalSettings.CurrentDevice : "ReceiveObject", async (a, b) =>
                    {

                        try
                        {

                            if (a != "KeepAlive")
                            {

                                var iid = AppGlobalSettings.CurrentDevice;
                                if (iid != null && iid.IsNotEmptyItems())
                                {
                                    if (a?.ToString()?.ToUpper() == iid?.ToUpper() && b != null)
                                    {
                                        var cm = b?.ToString().FromJSONObject<DeviceCommand>();

                                        if (cm.Command == "SPRC")
                                        {

                                         
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    });
                    // Handlers are attached before the connection starts, so messages that arrive
                    // right after connecting reach them.
                    await connection.StartAsync();

                    // Once connected, and only if a user id is set, the device code is put in a
                    // shared cache for three days under a key built from the user id and the
                    // profile id.
                    if (_appSettings.UserID.IsNotEmptyItems())
                        await new GCPGlobalCache().SetStringAsync($"InAppNotification_{_appSettings.UserID}_{_appSettings.ProfileID}", _appSettings.DeviceCode, TimeSpan.FromDays(3));
                }
            }
            catch (Exception ex)
            {
                XamarinExtension.WriteMessage(ex.Message, MessageTarget.Console | MessageTarget.File);
                // On failure, a connection left Disconnected is dropped together with its timer,
                // so the next StartAsync rebuilds it. A connection in any other state is kept.
                if (connection != null && connection.State == HubConnectionState.Disconnected)
                {
                    connection = null;
                    timer?.Dispose();
                    timer = null;
                }
            }
        }
          /// <summary>
          /// Selects the HTTP-negotiated path; nothing in this class changes it.
          /// </summary>
          private bool useNewImpl = true;

        /// <summary>
        /// Only when a connection exists and the new implementation is active, posts a notify
        /// request for the target device. The body names ReceiveObject as the method, with the
        /// target code and the payload as its arguments. The post is started without being awaited,
        /// so the returned task can complete before the request does.
        /// </summary>
        public async Task SendHttpAsync(string targetDeviceCode, string obj)
        {
            if (connection != null  && useNewImpl)
            {
                var url = "https://signalr.videohub.example/api/notify?user=" + targetDeviceCode + "&hub=sprc" + Connection;

                var content = new { target = "ReceiveObject", arguments = new string[] { targetDeviceCode, obj } };

                var str = content.ToJSONString();
                var client = new HttpClient();

                var c = new StringContent(str, Encoding.UTF8, "application/json");
                client.PostAsync(url, c);

            }
        }

        /// <summary>
        /// Does nothing when there is no connection. The new path sends the same HTTP notify
        /// request as SendHttpAsync; the old path invokes SendOthersObject on the hub.
        /// </summary>
        public async Task SendAsync(string targetDeviceCode, string obj)
        {
            if (connection != null)
            {
                if (useNewImpl)
                {
                    var url = "https://signalr.videohub.example/api/notify?user=" + targetDeviceCode + "&hub=sprc" + Connection;

                    var content = new { target = "ReceiveObject", arguments = new string[] { targetDeviceCode, obj } };

                    var str = content.ToJSONString();
                    var client = new HttpClient();

                    var c = new StringContent(str, Encoding.UTF8, "application/json");
                    client.PostAsync(url, c);

                }
                else
                {
                    try
                    {
                        await connection.SendAsync("SendOthersObject", targetDeviceCode, obj);

                    }
                    catch (Exception ex)
                    {
                        // After a failed hub send, the connection is stopped and rebuilt and the
                        // send is tried once more. An error from that second try reaches the
                        // caller.
                        await StopAsync();
                        await StartAsync();
                        await connection.SendAsync("SendOthersObject", targetDeviceCode, obj);
                    }

                }

            }
        }

        public void ReportScrollerPosition(double position)
        {

        }

        public async Task StopAsync()
        {
            if (connection != null)
            {
                // Waits for the hub to stop before the reference and the keep-alive timer are
                // released.
                await connection.StopAsync();
                connection = null; //之前永远不会设置成空 导致再次调用StartAssync的时候没有重新初始化
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }
    }
}
