/*
 * Extension that uploads a user profile, serialized as UTF-8 JSON, to a remote message queue named
 * by the string it is called on.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Windows.System.Update;

namespace WhisperUI;

public static class HttpHelper
{
    /// <summary>
    /// Returns true once the upload completes; any exception is passed to TrackError and yields
    /// false instead of propagating.
    /// </summary>
    public static bool EnqueuePOST(this string name, UserProfileItem val)
    {
        try
        {
            var wc = new WebClient();
            wc.UploadData($"https://gcp.queue-service.example/api/AAA/SendMessageQueue?queue={name}&password=YOUR_QUEUE_PASSWORD", Encoding.UTF8.GetBytes(val.ToJSONString()));
            return true;
        }
        catch (Exception ex)
        {
            XamarinExtension.TrackError(ex);
        }
        return false;
    } 
}
