/*
 * Static state shared across the program: a result string, an IP number, an Eraser flag defaulting
 * to false, and a single UdpClient.
 */
using System.Net.Sockets;

namespace DorveTor.ViewModels
{
    public static class PublicProperty
    {
        public static string result { get; set; }
        public static string PosIpNumber;
        public static bool Eraser=false;
        public static UdpClient udpClient;

    }
}
