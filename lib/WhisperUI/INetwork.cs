namespace WhisperUI;

/// <summary>Local network facts (own IP address, gateway), implemented by Network.</summary>
public interface INetwork
{
    string ByteToIP(byte[] ipa);
    string GetGateWayIP();
    string GetIPAddress();
}
