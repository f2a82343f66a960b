/*
 * Supplies local network addresses as dotted-decimal strings; both lookups swallow every exception
 * and return an empty string when nothing suitable is found.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Windows.Networking;
using Windows.Networking.Connectivity;
using dalnefen.ScorpioPlayer.Core;
using Debugger = System.Diagnostics.Debugger;
using NetworkInterface = System.Net.NetworkInformation.NetworkInterface;

namespace WhisperUI;

public class Network : INetwork
{
    public string ByteToIP(byte[] ipa)
    {
        String ip = "";
        for (int i = 0; i < ipa.GetLength(0); i++)
        {
            if (ip.Length > 0)
                ip += ".";
            ip += System.Convert.ToInt16(ipa[i]).ToString();
        }
        return ip;
    }

    public string GetGateWayIP()
    {
        try
        {
            // Considers only the interface named "en0" while it is Up, and takes the first gateway
            // it reports.
            var ni = NetworkInterface.GetAllNetworkInterfaces()?.Where(ni => ni != null && ni.Name == "en0").Where(e => e?.OperationalStatus == OperationalStatus.Up).SelectMany(e => e?.GetIPProperties()?.GatewayAddresses).FirstOrDefault()?.Address?.GetAddressBytes();
            if (ni != null)
            {
                return ByteToIP(ni);
            }
        }
        catch { }

        return "";
    }

    /// <summary>
    /// Makes two passes over the local host's addresses: the first returns a 192.168.x.x IPv4
    /// address if one exists, and the second falls back to any IPv4 address that is neither
    /// loopback nor link-local (169.254.x.x).
    /// </summary>
    public string GetIPAddress()
    {
        try
        {
            var host = Dns.GetHostAddresses("");
            foreach (var ip in host)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    if (!IPAddress.IsLoopback(ip) && !ip.ToString().StartsWith("169.254."))
                    {
                        if (ip.ToString().StartsWith("192.168."))
                            return ip.ToString();
                    }
                }
            }

            foreach (var ip in host)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    if (!IPAddress.IsLoopback(ip) && !ip.ToString().StartsWith("169.254."))
                    {
                        return ip.ToString();
                    }
                }
            }
        }
        catch { }

        return "";
    }
}
