using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

/// <summary>
/// Picks the address and family to dial a server on, so IPv6-only networks (NAT64) work too.
/// </summary>
public static class CompatibilityIP
{
    /// <summary>
    /// An IPv6 address, a loopback address, or any address on a network with IPv4 is kept as it
    /// is. On an IPv6-only network an IPv4 address becomes the IPv6 address the network's NAT64
    /// gives it: the DNS64 prefix found on the well-known name ipv4only.arpa (RFC 7050) followed
    /// by the IPv4 address.
    /// </summary>
    public static void GetIpType(string serverIp, string serverPort, out string newServerIp, out AddressFamily ipType)
    {
        IPAddress address = IPAddress.Parse(serverIp);
        newServerIp = serverIp;
        ipType = address.AddressFamily;
        if (ipType != AddressFamily.InterNetwork || IPAddress.IsLoopback(address) || HasIPv4())
            return;
        try
        {
            foreach (IPAddress prefix in Dns.GetHostAddresses("ipv4only.arpa"))
            {
                if (prefix.AddressFamily != AddressFamily.InterNetworkV6)
                    continue;
                byte[] bytes = prefix.GetAddressBytes();
                Array.Copy(address.GetAddressBytes(), 0, bytes, 12, 4);
                newServerIp = new IPAddress(bytes).ToString();
                ipType = AddressFamily.InterNetworkV6;
                return;
            }
        }
        catch (SocketException)
        {
        }
    }

    /// <summary>
    /// Whether this host has an IPv4 address other than loopback.
    /// </summary>
    static bool HasIPv4()
    {
        foreach (NetworkInterface net in NetworkInterface.GetAllNetworkInterfaces())
        {
            foreach (UnicastIPAddressInformation info in net.GetIPProperties().UnicastAddresses)
            {
                if (info.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(info.Address))
                    return true;
            }
        }
        return false;
    }
}
