// Stub: replaces the Vanara.PInvoke.DnsApi package (not served; dnsapi.dll exists only on Windows).
// It holds only the DNS-SD members that EHServiceUtility (CYLAREX.EDIUS.Hub.DnsUtil) calls, with the same
// names. Browse, resolve and register are done over multicast DNS by Makaretu.Dns.Multicast. Results
// reach the callbacks as the same structures, written to unmanaged memory that is freed when the
// callback returns, so the caller's Marshal.PtrToStructure reads work unchanged.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Makaretu.Dns;

namespace Vanara.PInvoke
{
    public static partial class DnsApi
    {
        public enum DNS_TYPE : ushort
        {
            DNS_TYPE_A = 1,
            DNS_TYPE_PTR = 12,
            DNS_TYPE_TEXT = 16,
            DNS_TYPE_AAAA = 28,
            DNS_TYPE_SRV = 33,
        }

        public delegate void DNS_SERVICE_BROWSE_CALLBACK(Win32Error Status, IntPtr pQueryContext, IntPtr pDnsRecord);

        public delegate void DNS_SERVICE_RESOLVE_COMPLETE(Win32Error Status, IntPtr pQueryContext, IntPtr pInstance);

        public delegate void DNS_SERVICE_REGISTER_COMPLETE(Win32Error Status, IntPtr pQueryContext, IntPtr pInstance);

        /// <summary>Handle of a pending request; reserved keys the request in this stub.</summary>
        public struct DNS_SERVICE_CANCEL
        {
            public IntPtr reserved;
        }

        public struct DNS_SERVICE_BROWSE_REQUEST
        {
            public uint Version;
            public uint InterfaceIndex;
            /// <summary>Service type to browse, e.g. "_ehub_server._tcp.local".</summary>
            public string QueryName;
            public DNS_SERVICE_BROWSE_REQUEST_CALLBACK Callback;
            public IntPtr pQueryContext;

            public struct DNS_SERVICE_BROWSE_REQUEST_CALLBACK
            {
                public DNS_SERVICE_BROWSE_CALLBACK pBrowseCallback;
            }
        }

        public struct DNS_SERVICE_RESOLVE_REQUEST
        {
            public uint Version;
            public uint InterfaceIndex;
            /// <summary>Instance to resolve, e.g. "HOST._ehub_server._tcp.local".</summary>
            public string QueryName;
            public DNS_SERVICE_RESOLVE_COMPLETE pResolveCompletionCallback;
            public IntPtr pQueryContext;
        }

        public struct DNS_SERVICE_REGISTER_REQUEST
        {
            public uint Version;
            public uint InterfaceIndex;
            public SafePDNS_SERVICE_INSTANCE pServiceInstance;
            public DNS_SERVICE_REGISTER_COMPLETE pRegisterCompletionCallback;
            public IntPtr pQueryContext;
            public IntPtr hCredentials;
            public bool unicastEnabled;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DNS_RECORD
        {
            public IntPtr pNext;
            public string pName;
            public DNS_TYPE wType;
            public ushort wDataLength;
            public uint Flags;
            public uint dwTtl;
            public uint dwReserved;
            public DNS_RECORD_DATA Data;
        }

        /// <summary>Points at the record's data; cast it to the structure that wType names.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DNS_RECORD_DATA
        {
            /// <summary>
            /// Windows keeps a record's data inline in DNS_RECORD as a union. Here pData points to
            /// a separate block, so the data can only be read through these casts.
            /// </summary>
            public IntPtr pData;

            public static explicit operator DNS_PTR_DATA(DNS_RECORD_DATA d) => Marshal.PtrToStructure<DNS_PTR_DATA>(d.pData);

            public static explicit operator DNS_SRV_DATA(DNS_RECORD_DATA d) => Marshal.PtrToStructure<DNS_SRV_DATA>(d.pData);

            public static explicit operator DNS_TXT_DATA(DNS_RECORD_DATA d) => Marshal.PtrToStructure<DNS_TXT_DATA>(d.pData);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DNS_PTR_DATA
        {
            public string pNameHost;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DNS_SRV_DATA
        {
            public string pNameTarget;
            public ushort wPriority;
            public ushort wWeight;
            public ushort wPort;
            public ushort Pad;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DNS_TXT_DATA
        {
            public uint dwStringCount;
            /// <summary>
            /// Windows places the string pointers inline after dwStringCount. Here pStrings points
            /// to a separate array of pointers.
            /// </summary>
            public IntPtr pStrings;

            public string[] pStringArray => ReadStrings(pStrings, dwStringCount);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DNS_SERVICE_INSTANCE
        {
            public string pszInstanceName;
            public string pszHostName;
            public IntPtr ip4Address;
            public IntPtr ip6Address;
            public ushort wPort;
            public ushort wPriority;
            public ushort wWeight;
            public uint dwPropertyCount;
            public IntPtr keys;
            public IntPtr values;
            public uint dwInterfaceIndex;

            public IEnumerable<KeyValuePair<string, string>> Properties
            {
                get
                {
                    var k = ReadStrings(keys, dwPropertyCount);
                    var v = ReadStrings(values, dwPropertyCount);
                    return k.Select((key, i) => new KeyValuePair<string, string>(key, v[i])).ToArray();
                }
            }
        }

        /// <summary>A service instance made by DnsServiceConstructInstance, for DnsServiceRegister.</summary>
        public class SafePDNS_SERVICE_INSTANCE : IDisposable
        {
            public string InstanceName { get; internal set; }
            public string HostName { get; internal set; }
            public IPAddress Ip4Address { get; internal set; }
            public IPAddress Ip6Address { get; internal set; }
            public ushort Port { get; internal set; }
            public ushort Priority { get; internal set; }
            public ushort Weight { get; internal set; }
            public IList<KeyValuePair<string, string>> Properties { get; internal set; } = new List<KeyValuePair<string, string>>();

            /// <summary>
            /// Frees nothing, unlike Vanara's handle, which releases native instance memory.
            /// </summary>
            public void Dispose()
            {
            }
        }

        public static SafePDNS_SERVICE_INSTANCE DnsServiceConstructInstance(string pServiceName, string pHostName,
            ref Ws2_32.IN_ADDR pIp4, ref Ws2_32.IN6_ADDR pIp6, ushort wPort, ushort wPriority, ushort wWeight,
            uint dwPropertiesCount, string[] keys, string[] values)
        {
            return new SafePDNS_SERVICE_INSTANCE
            {
                InstanceName = pServiceName,
                HostName = pHostName,
                Ip4Address = pIp4.ToIPAddress(),
                Ip6Address = pIp6.ToIPAddress(),
                Port = wPort,
                Priority = wPriority,
                Weight = wWeight,
                Properties = Enumerable.Range(0, (int)dwPropertiesCount).Select(i => new KeyValuePair<string, string>(keys[i], values[i])).ToList(),
            };
        }

        /// <summary>
        /// Version and InterfaceIndex are ignored. Each mDNS reply about an instance of the type
        /// calls back once, with at most one PTR, SRV and TXT record. The list is freed when the
        /// callback returns, whereas Windows leaves it to the caller to free with
        /// DnsRecordListFree.
        /// </summary>
        public static Win32Error DnsServiceBrowse(ref DNS_SERVICE_BROWSE_REQUEST pRequest, ref DNS_SERVICE_CANCEL pCancel)
        {
            var callback = pRequest.Callback.pBrowseCallback;
            var context = pRequest.pQueryContext;
            if (callback == null || string.IsNullOrEmpty(pRequest.QueryName))
            {
                return Win32Error.ERROR_INVALID_PARAMETER;
            }
            var serviceType = new DomainName(pRequest.QueryName.TrimEnd('.'));
            // The query names the type in "local"; Makaretu adds the domain itself.
            var labels = serviceType.Labels.ToList();
            if (labels.Count > 1 && string.Equals(labels[labels.Count - 1], "local", StringComparison.OrdinalIgnoreCase))
            {
                labels.RemoveAt(labels.Count - 1);
            }
            if (!TryGetDiscovery(out var sd, out var error))
            {
                return error;
            }

            EventHandler<ServiceInstanceDiscoveryEventArgs> handler = (s, e) =>
            {
                if (!e.ServiceInstanceName.IsSubdomainOf(serviceType))
                {
                    return;
                }
                var all = e.Message.Answers.Concat(e.Message.AdditionalRecords).ToList();
                // One reply as a record list: the PTR that names the instance, then its SRV and TXT.
                var records = all.OfType<PTRRecord>().Where(r => r.DomainName == e.ServiceInstanceName).Take(1).Cast<ResourceRecord>()
                    .Concat(all.OfType<SRVRecord>().Where(r => r.Name == e.ServiceInstanceName).Take(1))
                    .Concat(all.OfType<TXTRecord>().Where(r => r.Name == e.ServiceInstanceName).Take(1))
                    .ToList();
                using var block = new NativeBlock();
                var head = IntPtr.Zero;
                foreach (var record in Enumerable.Reverse(records))
                {
                    head = block.AddRecord(record, head);
                }
                callback(Win32Error.ERROR_SUCCESS, context, head);
            };
            sd.ServiceInstanceDiscovered += handler;
            pCancel.reserved = AddRequest(() => sd.ServiceInstanceDiscovered -= handler);
            sd.QueryServiceInstances(new DomainName(labels.ToArray()));
            return Win32Error.DNS_REQUEST_PENDING;
        }

        public static Win32Error DnsServiceBrowseCancel(ref DNS_SERVICE_CANCEL pCancelHandle) => CancelRequest(pCancelHandle.reserved);

        /// <summary>
        /// Version and InterfaceIndex are ignored. The instance and all it points to are freed when
        /// the callback returns, whereas Windows leaves it to the caller to free with
        /// DnsServiceFreeInstance, so the callback must copy what it keeps.
        /// </summary>
        public static Win32Error DnsServiceResolve(ref DNS_SERVICE_RESOLVE_REQUEST pRequest, ref DNS_SERVICE_CANCEL pCancel)
        {
            var callback = pRequest.pResolveCompletionCallback;
            var context = pRequest.pQueryContext;
            if (callback == null || string.IsNullOrEmpty(pRequest.QueryName))
            {
                return Win32Error.ERROR_INVALID_PARAMETER;
            }
            var name = new DomainName(pRequest.QueryName.TrimEnd('.'));
            if (!TryGetDiscovery(out var sd, out var error))
            {
                return error;
            }

            // AddRequest never returns zero, so an answer that arrives before the key is set fails
            // CancelRequest and is skipped.
            var key = IntPtr.Zero;
            EventHandler<MessageEventArgs> handler = (s, e) =>
            {
                var all = e.Message.Answers.Concat(e.Message.AdditionalRecords).ToList();
                var srv = all.OfType<SRVRecord>().FirstOrDefault(r => r.Name == name);
                // A resolve completes once: the first answer that holds the instance's SRV ends it.
                if (srv == null || CancelRequest(key) != Win32Error.ERROR_SUCCESS)
                {
                    return;
                }
                var txt = all.OfType<TXTRecord>().FirstOrDefault(r => r.Name == name);
                // Addresses come only from records in the same reply as the SRV. When none match,
                // ip4Address and ip6Address stay zero.
                var addresses = all.OfType<AddressRecord>().Where(r => r.Name == srv.Target).Select(r => r.Address).ToList();
                // Each TXT string is split at its first '='. So "a=b=c" gives key "a" and value
                // "b=c", and a string without '=' gets an empty value.
                var props = (txt?.Strings ?? new List<string>()).Select(p => p.Split(new[] { '=' }, 2)).ToList();
                using var block = new NativeBlock();
                var instance = new DNS_SERVICE_INSTANCE
                {
                    pszInstanceName = name.ToString(),
                    pszHostName = srv.Target.ToString(),
                    ip4Address = block.AddBytes(addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.GetAddressBytes()),
                    ip6Address = block.AddBytes(addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetworkV6)?.GetAddressBytes()),
                    wPort = srv.Port,
                    wPriority = srv.Priority,
                    wWeight = srv.Weight,
                    dwPropertyCount = (uint)props.Count,
                    keys = block.AddStrings(props.Select(p => p[0]).ToArray()),
                    values = block.AddStrings(props.Select(p => p.Length > 1 ? p[1] : string.Empty).ToArray()),
                };
                callback(Win32Error.ERROR_SUCCESS, context, block.AddStruct(instance));
            };
            sd.Mdns.AnswerReceived += handler;
            key = AddRequest(() => sd.Mdns.AnswerReceived -= handler);
            pCancel.reserved = key;
            sd.Mdns.SendQuery(name, DnsClass.IN, DnsType.SRV);
            return Win32Error.DNS_REQUEST_PENDING;
        }

        public static Win32Error DnsServiceResolveCancel(ref DNS_SERVICE_CANCEL pCancelHandle) => CancelRequest(pCancelHandle.reserved);

        /// <summary>
        /// Version, InterfaceIndex, hCredentials and unicastEnabled are ignored, and a given
        /// Ip6Address is not advertised. The completion gets a zero pInstance, whereas Windows
        /// passes the registered instance.
        /// </summary>
        public static Win32Error DnsServiceRegister(ref DNS_SERVICE_REGISTER_REQUEST pRequest, ref DNS_SERVICE_CANCEL pCancel)
        {
            var instance = pRequest.pServiceInstance;
            var callback = pRequest.pRegisterCompletionCallback;
            var context = pRequest.pQueryContext;
            if (instance == null || string.IsNullOrEmpty(instance.InstanceName))
            {
                return Win32Error.ERROR_INVALID_PARAMETER;
            }
            if (!TryGetDiscovery(out var sd, out var error))
            {
                return error;
            }

            // "HOST._ehub_server._tcp.local" is instance "HOST" of service "_ehub_server._tcp" in "local".
            var labels = new DomainName(instance.InstanceName.TrimEnd('.')).Labels.ToList();
            if (labels.Count > 1 && string.Equals(labels[labels.Count - 1], "local", StringComparison.OrdinalIgnoreCase))
            {
                labels.RemoveAt(labels.Count - 1);
            }
            var hostName = string.IsNullOrEmpty(instance.HostName) ? Environment.MachineName : instance.HostName;
            if (!hostName.Contains('.'))
            {
                hostName += ".local";
            }
            // The any address advertises every address of this machine.
            var addresses = instance.Ip4Address == null || instance.Ip4Address.Equals(IPAddress.Any)
                ? MulticastService.GetIPAddresses()
                : new[] { instance.Ip4Address };
            var profile = new ServiceProfile(new DomainName(labels[0]), new DomainName(string.Join(".", labels.Skip(1))), instance.Port, addresses)
            {
                HostName = new DomainName(hostName),
            };
            foreach (var r in profile.Resources)
            {
                if (r is SRVRecord srv)
                {
                    srv.Target = profile.HostName;
                    srv.Priority = instance.Priority;
                    srv.Weight = instance.Weight;
                }
                else if (r is AddressRecord)
                {
                    r.Name = profile.HostName;
                }
                else if (r is TXTRecord txt)
                {
                    // The profile's own TXT strings are dropped, so only the instance's properties
                    // are advertised.
                    txt.Strings.Clear();
                }
            }
            foreach (var p in instance.Properties)
            {
                profile.AddProperty(p.Key, p.Value);
            }

            sd.Advertise(profile);
            sd.Announce(profile);
            pCancel.reserved = AddRequest(() => sd.Unadvertise(profile));
            // The completion comes later, as from the native API, so the caller has its cancel handle first.
            Task.Run(() => callback?.Invoke(Win32Error.ERROR_SUCCESS, context, IntPtr.Zero));
            return Win32Error.DNS_REQUEST_PENDING;
        }

        /// <summary>
        /// Unlike Windows, no completion callback follows. The pending result only means
        /// Unadvertise ran, and a handle that is unknown or already used gives
        /// ERROR_INVALID_PARAMETER.
        /// </summary>
        public static Win32Error DnsServiceDeRegister(ref DNS_SERVICE_REGISTER_REQUEST pRequest, ref DNS_SERVICE_CANCEL pCancel)
        {
            return CancelRequest(pCancel.reserved) == Win32Error.ERROR_SUCCESS ? Win32Error.DNS_REQUEST_PENDING : Win32Error.ERROR_INVALID_PARAMETER;
        }

        #region mDNS engine

        private static readonly object sdLock = new object();
        private static ServiceDiscovery serviceDiscovery;
        private static long requestCounter;
        private static readonly ConcurrentDictionary<IntPtr, Action> requests = new ConcurrentDictionary<IntPtr, Action>();

        /// <summary>One multicast DNS service for the process, started on first use.</summary>
        private static bool TryGetDiscovery(out ServiceDiscovery sd, out Win32Error error)
        {
            // If starting the multicast service throws, the field stays null and
            // ERROR_NETWORK_UNREACHABLE is returned, so the next call tries again.
            error = Win32Error.ERROR_SUCCESS;
            lock (sdLock)
            {
                try
                {
                    if (serviceDiscovery == null)
                    {
                        var mdns = new MulticastService();
                        var created = new ServiceDiscovery(mdns);
                        mdns.Start();
                        serviceDiscovery = created;
                    }
                }
                catch (Exception)
                {
                    error = Win32Error.ERROR_NETWORK_UNREACHABLE;
                }
                sd = serviceDiscovery;
                return sd != null;
            }
        }

        private static IntPtr AddRequest(Action cancel)
        {
            // Keys start at 1 and only grow, which keeps IntPtr.Zero free to mean "no request
            // yet".
            var key = (IntPtr)Interlocked.Increment(ref requestCounter);
            requests[key] = cancel;
            return key;
        }

        /// <summary>
        /// Removing the entry before running its action means each request ends at most once. An
        /// unknown key gives ERROR_CANCELLED.
        /// </summary>
        private static Win32Error CancelRequest(IntPtr key)
        {
            if (!requests.TryRemove(key, out var cancel))
            {
                return Win32Error.ERROR_CANCELLED;
            }
            cancel();
            return Win32Error.ERROR_SUCCESS;
        }

        private static string[] ReadStrings(IntPtr array, uint count)
        {
            if (array == IntPtr.Zero)
            {
                return Array.Empty<string>();
            }
            return Enumerable.Range(0, (int)count).Select(i => Marshal.PtrToStringUni(Marshal.ReadIntPtr(array, i * IntPtr.Size))).ToArray();
        }

        /// <summary>Unmanaged memory handed to one callback; freed on Dispose.</summary>
        private sealed class NativeBlock : IDisposable
        {
            private readonly List<(IntPtr ptr, Type type)> items = new List<(IntPtr, Type)>();

            public IntPtr AddStruct<T>(T value) where T : struct
            {
                var ptr = Marshal.AllocHGlobal(Marshal.SizeOf<T>());
                Marshal.StructureToPtr(value, ptr, false);
                items.Add((ptr, typeof(T)));
                return ptr;
            }

            public IntPtr AddBytes(byte[] bytes)
            {
                if (bytes == null)
                {
                    return IntPtr.Zero;
                }
                var ptr = Marshal.AllocHGlobal(bytes.Length);
                Marshal.Copy(bytes, 0, ptr, bytes.Length);
                items.Add((ptr, null));
                return ptr;
            }

            public IntPtr AddStrings(string[] strings)
            {
                // At least one slot is allocated, so an empty list still gets a pointer that is
                // not zero.
                var ptr = Marshal.AllocHGlobal(Math.Max(1, strings.Length) * IntPtr.Size);
                items.Add((ptr, null));
                for (var i = 0; i < strings.Length; i++)
                {
                    var s = Marshal.StringToHGlobalUni(strings[i]);
                    items.Add((s, null));
                    Marshal.WriteIntPtr(ptr, i * IntPtr.Size, s);
                }
                return ptr;
            }

            public IntPtr AddRecord(ResourceRecord record, IntPtr next)
            {
                var dns = new DNS_RECORD { pNext = next, pName = record.Name.ToString(), dwTtl = (uint)record.TTL.TotalSeconds };
                switch (record)
                {
                    case PTRRecord ptr:
                        dns.wType = DNS_TYPE.DNS_TYPE_PTR;
                        dns.Data.pData = AddStruct(new DNS_PTR_DATA { pNameHost = ptr.DomainName.ToString() });
                        break;
                    case SRVRecord srv:
                        dns.wType = DNS_TYPE.DNS_TYPE_SRV;
                        dns.Data.pData = AddStruct(new DNS_SRV_DATA { pNameTarget = srv.Target.ToString(), wPriority = srv.Priority, wWeight = srv.Weight, wPort = srv.Port });
                        break;
                    case TXTRecord txt:
                        dns.wType = DNS_TYPE.DNS_TYPE_TEXT;
                        dns.Data.pData = AddStruct(new DNS_TXT_DATA { dwStringCount = (uint)txt.Strings.Count, pStrings = AddStrings(txt.Strings.ToArray()) });
                        break;
                }
                return AddStruct(dns);
            }

            public void Dispose()
            {
                foreach (var (ptr, type) in items)
                {
                    if (type != null)
                    {
                        // Frees the strings that StructureToPtr marshalled for this block before
                        // the block itself is freed.
                        Marshal.DestroyStructure(ptr, type);
                    }
                    Marshal.FreeHGlobal(ptr);
                }
                items.Clear();
            }
        }

        #endregion
    }
}
