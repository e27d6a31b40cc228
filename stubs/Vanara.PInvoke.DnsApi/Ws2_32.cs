// Stub: replaces the IN_ADDR / IN6_ADDR structures of the Vanara.PInvoke.Ws2_32 package (not served),
// only the members that EHServiceUtility (DnsUtil.RegisterService) uses. Managed only: no ws2_32.dll.
using System.Net;

namespace Vanara.PInvoke
{
    public static partial class Ws2_32
    {
        /// <summary>An IPv4 address, held as S_addr in network byte order.</summary>
        public struct IN_ADDR
        {
            public uint S_addr;

            public IN_ADDR(uint v) => S_addr = v;

            public IPAddress ToIPAddress() => new IPAddress(S_addr);
        }

        /// <summary>An IPv6 address; built from an IPv4 one it is the IPv4-mapped form (::ffff:a.b.c.d).</summary>
        public struct IN6_ADDR
        {
            public byte[] bytes;

            public IN6_ADDR(byte[] v) => bytes = v;

            public IN6_ADDR(IN_ADDR v4) => bytes = v4.ToIPAddress().MapToIPv6().GetAddressBytes();

            public IPAddress ToIPAddress() => new IPAddress(bytes ?? new byte[16]);
        }
    }
}
