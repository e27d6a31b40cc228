/*
 * Wraps the Windows DNS service discovery API so that services can be browsed, resolved and
 * registered asynchronously, and wraps WMI queries against the NLB provider namespace. Each DNS
 * call builds a context object that registers itself in a static map under a numeric key. That key
 * is passed to native code as the query context, and the static callbacks use it to find the
 * context and call the caller's option delegates. Disposing a context cancels or deregisters its
 * native operation and then removes the key. The NLB half builds WQL queries, copies values into
 * small wrapper types (some of which keep the live WMI object for later method calls), and two
 * bridge classes expose the static methods through interfaces.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Duende.IdentityModel.Client;

using Vanara.PInvoke;

namespace CYLAREX.EDIUS.Hub
{
    public static class DnsUtil
    {
        /// <summary>
        /// Formats the error through its string form and strips any trailing carriage returns and
        /// line feeds so the message stays on one line.
        /// </summary>
        public static string Trim(this Win32Error error)
        {
            return $"{error}".TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Starts an asynchronous browse and returns its context; results arrive later through
        /// BrowseCallback, and the caller must keep the context and dispose it to stop browsing.
        /// </summary>
        public static BrowseContext BrowseService(string queryName, BrowseOptions opts)
        {
            // The context constructor has already assigned Key and registered the context in the
            // static map, so Key is valid as pQueryContext below.
            var context = new BrowseContext { opts = opts };
            // The request, including the callback delegate, is stored on the context; the context
            // stays reachable from the static map, so the delegate cannot be collected while
            // native code may still call it.
            context.request = new DnsApi.DNS_SERVICE_BROWSE_REQUEST
            {
                Version = 1,
                InterfaceIndex = 0,
                QueryName = queryName,
                Callback =
                new DnsApi.DNS_SERVICE_BROWSE_REQUEST.DNS_SERVICE_BROWSE_REQUEST_CALLBACK
                {
                    pBrowseCallback = new DnsApi.DNS_SERVICE_BROWSE_CALLBACK(BrowseCallback)
                },
                pQueryContext = context.Key,
            };

            // Filled in by DnsServiceBrowse with the handle needed later to cancel this browse.
            var cancel = default(DnsApi.DNS_SERVICE_CANCEL);
            Win32Error result = DnsApi.DnsServiceBrowse(ref context.request, ref cancel);
            // For these asynchronous calls DNS_REQUEST_PENDING means the request started; any
            // other result means no callback will come, so the context is unregistered before
            // throwing, and with Cancel still null Dispose only removes the key.
            if (result != Win32Error.DNS_REQUEST_PENDING)
            {
                context.Dispose();
                throw new Exception($"DnsServiceBrowse failed: {result}");
            }

            // Cancel is set only after a successful start, so Dispose never tries to cancel an
            // operation that never began.
            context.Cancel = cancel;
            return context;
        }

        /// <summary>
        /// Walks the linked list of records in one answer: PTR supplies the instance name and TTL,
        /// SRV the target host and port, and TXT the property strings; when a type repeats, the
        /// later record overwrites the earlier one.
        /// </summary>
        private static void BrowseCallback(Win32Error Status, IntPtr pQueryContext, IntPtr pDnsRecord)
        {
            try
            {
                // Returns null once the context has been disposed or the key is unknown, so a
                // callback arriving after Dispose is dropped here.
                var context = DnsApiContext.GetContext<BrowseContext>(pQueryContext);
                if (context == null)
                {
                    return;
                }

                // On a failure status the records are not read; only OnError sees the status.
                if (Status != Win32Error.ERROR_SUCCESS)
                {
                    context.opts?.OnError?.Invoke(Status);
                    return;
                }

                // prop starts empty so an answer without a TXT record still yields a non-null
                // list.
                ServiceInfo info = new ServiceInfo { prop = Array.Empty<string>() };
                while (pDnsRecord != IntPtr.Zero)
                {
                    // Each record is copied into a managed struct, and pNext moves to the next
                    // one; the loop ends at a null pointer.
                    var record = (DnsApi.DNS_RECORD)Marshal.PtrToStructure(pDnsRecord, typeof(DnsApi.DNS_RECORD));
                    if (record.wType == DnsApi.DNS_TYPE.DNS_TYPE_PTR)
                    {
                        var data = (DnsApi.DNS_PTR_DATA)record.Data;
                        info.instanceName = data.pNameHost;
                        info.ttl = record.dwTtl;
                    }
                    else if (record.wType == DnsApi.DNS_TYPE.DNS_TYPE_SRV)
                    {
                        var data = (DnsApi.DNS_SRV_DATA)record.Data;
                        info.hostName = data.pNameTarget;
                        info.port = data.wPort;
                    }
                    else if (record.wType == DnsApi.DNS_TYPE.DNS_TYPE_TEXT)
                    {
                        var data = (DnsApi.DNS_TXT_DATA)record.Data;
                        // Copies dwStringCount strings from the TXT record as they are, without
                        // splitting them into keys and values.
                        info.prop = Enumerable.Range(0, (int)data.dwStringCount).Select(i => data.pStringArray[i]).ToArray();
                    }
                    pDnsRecord = record.pNext;
                }

                // Reports only when both PTR and SRV data were seen; for example, an answer
                // holding just a PTR record leaves hostName null and produces no OnBrowse call.
                if (!string.IsNullOrEmpty(info.instanceName) && !string.IsNullOrEmpty(info.hostName))
                {
                    info.time = DateTime.Now;
                    context.opts?.OnBrowse?.Invoke(info);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// One discovered or resolved service instance as handed to OnBrowse or OnResolve.
        /// </summary>
        public class ServiceInfo
        {
            public DateTime time;
            public string instanceName;
            public string hostName;
            public uint port;
            /// <summary>
            /// From a browse, the raw TXT strings; from a resolve, one "key=value" string per
            /// property.
            /// </summary>
            public IList<string> prop;
            /// <summary>
            /// Set only from a PTR record during a browse; resolved instances leave it null.
            /// </summary>
            public uint? ttl;
        }

        /// <summary>
        /// Either delegate may be null; both are called from the DNS callback, not on the thread
        /// that started the browse.
        /// </summary>
        public class BrowseOptions
        {
            public Action<Win32Error> OnError { get; set; }
            public Action<ServiceInfo> OnBrowse { get; set; }
        }

        public class BrowseContext : DnsApiContext
        {
            public BrowseOptions opts;
            public DnsApi.DNS_SERVICE_BROWSE_REQUEST request;

            /// <summary>
            /// Cancels the native browse first and removes the key last, so the context can still
            /// be found until cancellation has been requested.
            /// </summary>
            public override void Dispose()
            {
                if (Cancel != null)
                {
                    var cancel = Cancel.Value;
                    // The cancel result is ignored, and clearing Cancel means a second Dispose
                    // does not cancel again.
                    var result = DnsApi.DnsServiceBrowseCancel(ref cancel);
                    Cancel = null;
                }
                base.Dispose(); // should be called last in Dispose()
            }
        }

        /// <summary>
        /// Starts an asynchronous resolve of one instance name, following the same context and key
        /// pattern as BrowseService; the outcome arrives through ResolveCallback.
        /// </summary>
        public static ResolveContext ResolveService(string queryName, ResolveOptions opts)
        {
            var context = new ResolveContext { opts = opts };
            // Kept on the context for the same reason as in BrowseService: the delegate must
            // outlive the native request.
            context.request = new DnsApi.DNS_SERVICE_RESOLVE_REQUEST
            {
                Version = 1,
                InterfaceIndex = 0,
                QueryName = queryName,
                pResolveCompletionCallback = new DnsApi.DNS_SERVICE_RESOLVE_COMPLETE(ResolveCallback),
                pQueryContext = context.Key,
            };

            var cancel = default(DnsApi.DNS_SERVICE_CANCEL);
            Win32Error result = DnsApi.DnsServiceResolve(ref context.request, ref cancel);
            // Anything other than DNS_REQUEST_PENDING means the resolve never started, so the
            // context is unregistered and the error is thrown.
            if (result != Win32Error.DNS_REQUEST_PENDING)
            {
                context.Dispose();
                throw new Exception($"DnsServiceResolve failed: {result}");
            }

            context.Cancel = cancel;
            return context;
        }

        /// <summary>
        /// Runs on a native thread. The catch-all keeps a throwing OnResolve handler or a
        /// marshalling failure from unwinding into native code.
        /// </summary>
        private static void ResolveCallback(Win32Error Status, IntPtr pQueryContext, IntPtr pInstance)
        {
            try
            {
                // Null when the context was disposed before the answer arrived, in which case
                // nothing is reported.
                var context = DnsApiContext.GetContext<ResolveContext>(pQueryContext);
                if (context == null)
                {
                    return;
                }

                if (Status != Win32Error.ERROR_SUCCESS)
                {
                    context.opts?.OnError?.Invoke(Status);
                    return;
                }

                // A success status with a null instance pointer produces no OnResolve call.
                if (pInstance != IntPtr.Zero)
                {
                    // Properties are flattened to "key=value" strings; for example, key "txtvers"
                    // with value "1" becomes "txtvers=1".
                    var instance = (DnsApi.DNS_SERVICE_INSTANCE)Marshal.PtrToStructure(pInstance, typeof(DnsApi.DNS_SERVICE_INSTANCE));
                    ServiceInfo info = new ServiceInfo
                    {
                        time = DateTime.Now,
                        instanceName = instance.pszInstanceName,
                        hostName = instance.pszHostName,
                        port = instance.wPort,
                        prop = instance.Properties.Select(kv => kv.Key + "=" + kv.Value).ToArray(),
                    };
                    // A successful answer is treated as the end of the query: clearing Cancel
                    // means a later Dispose only removes the key and does not call
                    // DnsServiceResolveCancel.
                    context.Cancel = null;
                    context.opts?.OnResolve?.Invoke(info);
                }
            }
            catch
            {
            }
        }

        public class ResolveOptions
        {
            public Action<Win32Error> OnError { get; set; }
            public Action<ServiceInfo> OnResolve { get; set; }
        }

        public class ResolveContext : DnsApiContext
        {
            public ResolveOptions opts;
            public DnsApi.DNS_SERVICE_RESOLVE_REQUEST request;

            /// <summary>
            /// Cancels a still-pending resolve, then unregisters the key.
            /// </summary>
            public override void Dispose()
            {
                if (Cancel != null)
                {
                    var cancel = Cancel.Value;
                    DnsApi.DnsServiceResolveCancel(ref cancel);
                    Cancel = null;
                }
                base.Dispose(); // should be called last in Dispose()
            }
        }

        /// <summary>
        /// Maps "*" to the IPv4 any address and "localhost" to loopback before parsing; other text
        /// goes to IPAddress.Parse, which throws FormatException on bad input, and Address throws
        /// for IPv6 addresses.
        /// </summary>
        public static RegisterContext RegisterService(string serviceName, string hostName, string ip, ushort port, RegisterOptions opts)
        {
            if (ip == "*") ip = "0.0.0.0";
            if (ip == "localhost") ip = "127.0.0.1";
            var addr = (uint)IPAddress.Parse(ip).Address;

            return RegisterService(serviceName, hostName, addr, port, opts);
        }

        /// <summary>
        /// Registers one service instance whose IPv4 address is addr and whose IPv6 address is
        /// built from that same IPv4 value.
        /// </summary>
        public static RegisterContext RegisterService(string serviceName, string hostName, uint addr, ushort port, RegisterOptions opts)
        {
            var ip4addr = new Ws2_32.IN_ADDR(addr);
            var ip6addr = new Ws2_32.IN6_ADDR(ip4addr);

            // A single fixed "version" TXT property is advertised with every registration made
            // through this method.
            var propKeys = new string[] { "version" };
            var propValues = new string[] { "11.5.1.22591" };

            var context = new RegisterContext { opts = opts };

            // Allocates the native service instance; the handle is held on the context so that
            // Dispose frees it. A null hostName falls back to the machine name, and priority and
            // weight are both 0.
            context.serviceInstance = DnsApi.DnsServiceConstructInstance(serviceName,
                hostName ?? Environment.MachineName,
                ref ip4addr, ref ip6addr, port,
                0, 0,
                (uint)propKeys.Length, propKeys, propValues);

            // The request points at the native instance, so that instance must stay allocated
            // until the service is deregistered.
            context.request = new DnsApi.DNS_SERVICE_REGISTER_REQUEST
            {
                Version = 1,
                InterfaceIndex = 0,
                pServiceInstance = context.serviceInstance,
                pRegisterCompletionCallback = new DnsApi.DNS_SERVICE_REGISTER_COMPLETE(RegisterCallback),
                unicastEnabled = false,
                pQueryContext = context.Key,
            };

            var cancel = default(DnsApi.DNS_SERVICE_CANCEL);
            // Only DNS_REQUEST_PENDING means the registration started; otherwise the native
            // instance and the key are released through Dispose before throwing.
            Win32Error result = DnsApi.DnsServiceRegister(ref context.request, ref cancel);
            if (result != Win32Error.DNS_REQUEST_PENDING)
            {
                context.Dispose();
                throw new Exception($"DnsServiceRegister failed: {result}");
            }

            // The stored cancel handle is what lets Dispose deregister the service.
            context.Cancel = cancel;
            return context;
        }

        /// <summary>
        /// Records the status on the context and then calls OnError or OnRegister.
        /// </summary>
        private static void RegisterCallback(Win32Error Status, IntPtr pQueryContext, IntPtr pInstance)
        {
            var context = DnsApiContext.GetContext<RegisterContext>(pQueryContext);
            if (context == null)
            {
                return;
            }

            // status stays null until the first callback and is stored before any delegate runs,
            // so it is set even when no handlers are given.
            context.status = Status;
            if (Status != Win32Error.ERROR_SUCCESS)
            {
                context.opts?.OnError?.Invoke(Status);
                return;
            }

            context.opts?.OnRegister?.Invoke();
        }

        public class RegisterOptions
        {
            public Action<Win32Error> OnError { get; set; }
            public Action OnRegister { get; set; }
        }

        public class RegisterContext : DnsApiContext
        {
            internal RegisterOptions opts;
            internal DnsApi.SafePDNS_SERVICE_INSTANCE serviceInstance;
            internal DnsApi.DNS_SERVICE_REGISTER_REQUEST request;
            internal Win32Error? status;

            /// <summary>
            /// Deregisters with the same request first, frees the native instance next because the
            /// request refers to it, and removes the key last.
            /// </summary>
            public override void Dispose()
            {
                if (Cancel != null)
                {
                    var cancel = Cancel.Value;
                    // The deregister result is discarded; clearing Cancel stops a repeated Dispose
                    // from deregistering twice.
                    var _ = DnsApi.DnsServiceDeRegister(ref request, ref cancel) != Win32Error.DNS_REQUEST_PENDING;
                    Cancel = null;
                }

                // Setting the field to null after disposing the handle keeps a second Dispose from
                // touching it again.
                if (serviceInstance != null)
                {
                    serviceInstance.Dispose();
                    serviceInstance = null;
                }

                base.Dispose(); // should be called last in Dispose()
            }
        }

        /// <summary>
        /// Lets native callbacks find managed state from a plain number instead of a pointer to a
        /// managed object; the static map also keeps each context alive until it is disposed.
        /// </summary>
        public class DnsApiContext : IDisposable
        {
            /// <summary>
            /// Increments only, so keys are never reused within the process, and key 0 is never
            /// issued.
            /// </summary>
            private static long DnsApiContextCounter;

            /// <summary>
            /// Concurrent, because callbacks look contexts up on other threads while contexts are
            /// being created and disposed.
            /// </summary>
            private static ConcurrentDictionary<IntPtr, DnsApiContext> DnsApiContexts = new ConcurrentDictionary<IntPtr, DnsApiContext>();

            private bool _disposed;

            /// <summary>
            /// Returns null when the key is missing or when the registered context is not of type
            /// T.
            /// </summary>
            public static T GetContext<T>(IntPtr key) where T : DnsApiContext
            {
                return DnsApiContexts.TryGetValue(key, out var context) ? context as T : null;
            }

            public IntPtr Key { get; }

            /// <summary>
            /// Null means there is no native operation to cancel or deregister.
            /// </summary>
            public DnsApi.DNS_SERVICE_CANCEL? Cancel { get; set; }

            public DnsApiContext()
            {
                // Interlocked gives concurrent constructors distinct keys; the first context
                // created gets key 1, the next key 2.
                Key = (IntPtr)Interlocked.Increment(ref DnsApiContextCounter);
                DnsApiContexts[Key] = this;
            }

            public virtual void Dispose()
            {
                // The flag makes repeated Dispose calls remove the key only once.
                if (!_disposed)
                {
                    DnsApiContexts.Remove(Key, out var context);
                    _disposed = true;
                }
            }
        }
    }

    /// <summary>
    /// Instance wrapper that implements IDnsUtil by forwarding each call unchanged to the static
    /// DnsUtil methods.
    /// </summary>
    public class DnsUtilBridge : IDnsUtil
    {
        public DnsUtil.BrowseContext BrowseService(string queryName, DnsUtil.BrowseOptions opts)
        {
            return DnsUtil.BrowseService(queryName, opts);
        }

        public DnsUtil.ResolveContext ResolveService(string queryName, DnsUtil.ResolveOptions opts)
        {
            return DnsUtil.ResolveService(queryName, opts);
        }

        public DnsUtil.RegisterContext RegisterService(string serviceName, string hostName, string ip, ushort port, DnsUtil.RegisterOptions opts)
        {
            return DnsUtil.RegisterService(serviceName, hostName, ip, port, opts);
        }

        public DnsUtil.RegisterContext RegisterService(string serviceName, string hostName, uint addr, ushort port, DnsUtil.RegisterOptions opts)
        {
            return DnsUtil.RegisterService(serviceName,  hostName, addr, port, opts);
        }
    }

    /**
     * This is a C# utility class for interacting with Windows NLB service.
     *
     * References:
     *  https://learn.microsoft.com/en-us/windows/win32/ants/nlbwmi-provider
     */
    public static class NlbUtil
    {
        /// <summary>
        /// Dump the properties and methods on the object.
        /// </summary>
        public static void Dump(string scope, string queryString)
        {
            // Runs the query against the given WMI scope and prints each result, disposing each
            // object after it is printed.
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher(scope, queryString)) {
                using (ManagementObjectCollection moc = mos.Get()) {
                    foreach (ManagementObject mo in moc) {
                        using (mo) {
                            Dump(mo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dump the properties and methods on the object.
        /// </summary>
        public static void Dump(ManagementObject obj)
        {
            // Writes the class path, then the properties, the system properties and the
            // qualifiers, one name and value per line, to the console.
            Console.WriteLine($"ClassPath: {obj.ClassPath}");
            Console.WriteLine(" Properties:");
            foreach (PropertyData prop in obj.Properties) {
                Console.WriteLine($"  {prop.Name}: {prop.Value}");
            }
            Console.WriteLine(" SystemProperties:");
            foreach (PropertyData prop in obj.SystemProperties) {
                Console.WriteLine($"  {prop.Name}: {prop.Value}");
            }
            Console.WriteLine(" Qualifiers:");
            foreach (QualifierData qual in obj.Qualifiers) {
                Console.WriteLine($"  {qual.Name}: {qual.Value}");
            }
        }

        /// <summary>
        /// Convert a UInt32 to NLB.Code.
        /// </summary>
        public static Code ToNLBCode(this uint num)
        {
            try {
                // Enum.ToObject does not check for defined members, so an unlisted number such as
                // 1010 comes back as (Code)1010 rather than Invalid; for a uint argument the catch
                // is not reached.
                return (Code)Enum.ToObject(typeof(Code), num);
            } catch {
                return Code.Invalid;
            }
        }

        /// <summary>
        /// Convert an object to NLB.Code.
        /// </summary>
        public static Code ToNLBCode(this object obj)
        {
            try {
                // A null or non-integral value makes Enum.ToObject throw, which is turned into
                // Invalid; this is how a missing WMI StatusCode or method result is mapped.
                return (Code)Enum.ToObject(typeof(Code), obj);
            } catch {
                return Code.Invalid;
            }
        }

        /// <summary>
        /// Numeric status and return codes read from NLB WMI properties and method results; Invalid
        /// (0) is the fallback used by ToNLBCode.
        /// </summary>
        public enum Code
        {
            Invalid = 0,
            WLBS_OK = 1000,
            WLBS_ALREADY = 1001,
            WLBS_DRAIN_STOP = 1002,
            WLBS_BAD_PARAMS = 1003,
            WLBS_NOT_FOUND = 1004,
            WLBS_STOPPED = 1005,
            WLBS_CONVERGING = 1006,
            WLBS_CONVERGED = 1007,
            WLBS_DEFAULT = 1008,
            WLBS_DRAINING = 1009,
            WLBS_SUSPENDED = 1013,
            WLBS_MEDIA_DISCONNECTED = 1014,
            WLBS_REBOOT = 1050,
            WLBS_INIT_ERROR = 1100,
            WLBS_BAD_PASSW = 1101,
            WLBS_IO_ERROR = 1102,
            WLBS_TIMEOUT = 1103,
            WLBS_PORT_OVERLAP = 1150,
            WLBS_BAD_PORT_PARAMS = 1151,
            WLBS_MAX_PORT_RULES = 1152,
            WLBS_TRUNCATED = 1153,
            WLBS_REG_ERROR = 1154,
        }

        /// <summary>
        /// An utility class to query ClusterSetting WMI class.
        /// </summary>
        public class Cluster
        {
            /// <summary>
            /// Plain values copied from a ClusterSetting object; no WMI object is kept, so this
            /// type does not need disposing.
            /// </summary>
            public string ClusterIPAddress               { get; set; }
            public string ClusterNetworkMask             { get; set; }
            public string ClusterMACAddress              { get; set; }
            public string ClusterName                    { get; set; }
            public string Name                           { get; set; }
        }

        /// <summary>
        /// An utility class to query Node WMI class.
        /// </summary>
        public class Node : IDisposable
        {
            /// <summary>
            /// The live WMI object that InvokeMethod and Control call through; nodes built by
            /// WatchNode leave it null.
            /// </summary>
            public ManagementObject WmiObj      { get; set; }
            public string Name                  { get; set; }
            public string ComputerName          { get; set; }
            public Code StatusCode              { get; set; }
            public uint HostPriority            { get; set; }

            public void Dispose()
            {
                this.WmiObj?.Dispose();
            }
        }

        /// <summary>
        /// An utility class to query PortRuleEx WMI class.
        /// </summary>
        public class PortRule : IDisposable
        {
            public ManagementObject WmiObj      { get; set; }
            public string Name                  { get; set; }
            /// <summary>
            /// These defaults apply only to rules built in code; GetPortRules overwrites every one
            /// of them from WMI.
            /// </summary>
            public string VirtualIpAddress      { get; set; } = "255.255.255.255";
            public uint StartPort               { get; set; }
            public uint EndPort                 { get; set; } = 65535;
            /// <summary>TCP=1, UDP=2, Both=3</summary>
            public uint Protocol                { get; set; } = 3;
            /// <summary>Multiple=0, Disable=1, Single=2</summary>
            public uint FilteringMode           { get; set; } = 2;
            public bool EqualLoad               { get; set; } = true;
            public uint Priority                { get; set; } = 1;

            public void Dispose()
            {
                this.WmiObj?.Dispose();
            }
        }

        /// <summary>
        /// An utility class to query NodeSetting WMI class.
        /// </summary>
        public class NodeSetting : IDisposable
        {
            public ManagementObject WmiObj      { get; set; }

            public void Dispose()
            {
                this.WmiObj?.Dispose();
            }
        }

        /// <summary>
        /// NodeList extends List&lt;Node&gt; and dispose all nodes when being disposed.
        /// </summary>
        public class NodeList : List<Node>, IDisposable
        {
            public NodeList() { }

            public NodeList(IEnumerable<Node> collection) : base(collection) { }

            /// <summary>
            /// Disposes each node's WMI object but leaves the nodes in the list.
            /// </summary>
            public void Dispose()
            {
                foreach (Node node in this) {
                    node?.Dispose();
                }
            }
        }

        /// <summary>
        /// PortRuleList extends List&lt;PortRule&gt; and dispose all nodes when being disposed.
        /// </summary>
        public class PortRuleList : List<PortRule>, IDisposable
        {
            public void Dispose()
            {
                // Same as NodeList: each rule's WMI object is disposed and the list is left as it
                // is.
                foreach (PortRule node in this) {
                    node?.Dispose();
                }
            }
        }

        /// <summary>
        /// Invoke the specified method with the method name and parameters.
        /// </summary>
        public static object InvokeMethod(this Node node, string methodName, object[] args)
        {
            // Needs a node whose WmiObj is set, such as one from GetNodes; a node from WatchNode
            // has none.
            return node.WmiObj.InvokeMethod(methodName, args);
        }

        /// <summary>
        /// Invoke the specified method with the method name and parameters.
        /// </summary>
        public static object InvokeMethod(this NodeSetting nodeSttg, string methodName, object[] args)
        {
            return nodeSttg.WmiObj.InvokeMethod(methodName, args);
        }

        /// <summary>
        /// Control the cluster with the specified action, such as DrainStop, StartCluster, StopCluster, etc.
        /// </summary>
        public static Code Control(this Node node, string action)
        {
            // Calls the WMI method named by action with no arguments and converts its return
            // value, so a null or non-numeric result becomes Invalid.
            return node.WmiObj.InvokeMethod(action, null).ToNLBCode();
        }

        /// <summary>
        /// Escape a value for use inside a quoted WQL string literal.
        /// </summary>
        private static string EscapeWql(string value)
        {
            // Backslashes are doubled before quotes are escaped, since escaping quotes first would
            // double the added backslashes; for example, it's becomes it\'s and a\b becomes a\\b.
            // A null value stays null.
            return value?.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Get the list of clusters.
        /// </summary>
        public static List<Cluster> GetClusters(string host, string clusterIP, string clusterName)
        {
            // A cluster IP takes precedence over a cluster name, and with both empty every cluster
            // is returned; a null host means the local machine.
            List<Cluster> result = new List<Cluster>();
            try {
                string query = "SELECT * FROM MicrosoftNLB_ClusterSetting";
                // WHERE ClusterIPAddress = '10.206.31.250'
                if (!string.IsNullOrEmpty(clusterIP)) {
                    query += " WHERE ClusterIPAddress = '" + EscapeWql(clusterIP) + "'";
                }
                else if (!string.IsNullOrEmpty(clusterName)) {
                    query += " WHERE ClusterName = '" + EscapeWql(clusterName) + "'";
                }
                if (host == null) host = ".";
                // Connects to the MicrosoftNLB namespace on host, for example
                // \\.\root\MicrosoftNLB for the local machine.
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher("\\\\" + host + "\\root\\MicrosoftNLB", query)) {
                    using (ManagementObjectCollection moc = mos.Get()) {
                        foreach (ManagementObject obj in moc) {
                            // Each WMI object is disposed once its values are copied, so the
                            // returned clusters hold no WMI resources.
                            using (obj) {
                                var item = new Cluster {
                                    ClusterIPAddress    = obj["ClusterIPAddress"]    as string,
                                    ClusterNetworkMask  = obj["ClusterNetworkMask"]  as string,
                                    ClusterMACAddress   = obj["ClusterMACAddress"]   as string,
                                    ClusterName         = obj["ClusterName"]         as string,
                                    Name                = obj["Name"]                as string,
                                };
                                result.Add(item);
                            }
                        }
                    }
                }
            }
            catch (ManagementException) {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Get the list of nodes.
        /// </summary>
        public static NodeList GetNodes(string host, string clusterIP, string nodeComputerName)
        {
            // Filters are joined with AND, and a cluster IP is matched as a substring of Name; a
            // node computer name both filters the results and replaces host as the machine
            // queried, so host "a" with node "b" connects to \\b.
            NodeList result = new NodeList();
            try {
                if (host == null) host = ".";
                string query = $"SELECT * FROM MicrosoftNLB_Node";
                List<string> conditions = new List<string>();
                if (!string.IsNullOrEmpty(clusterIP)) {
                    conditions.Add($"Name LIKE '%{EscapeWql(clusterIP)}%'");
                }
                if (!string.IsNullOrEmpty(nodeComputerName)) {
                    conditions.Add($"ComputerName = '{EscapeWql(nodeComputerName)}'");
                    host = nodeComputerName;
                }
                if (conditions.Count > 0) {
                    query += $" WHERE {string.Join(" AND ", conditions)}";
                }
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher("\\\\" + host + "\\root\\MicrosoftNLB", query)) {
                    using (ManagementObjectCollection moc = mos.Get()) {
                        // Objects here are not disposed, because each Node keeps its WMI object;
                        // the caller owns the returned list and disposes it.
                        foreach (ManagementObject hostObj in moc) {
                            var item = new Node {
                                WmiObj              = hostObj,
                                Name                = hostObj["Name"]                           as string,
                                ComputerName        = hostObj["ComputerName"]                   as string,
                                HostPriority        = (uint)hostObj["HostPriority"],
                                StatusCode          = hostObj["StatusCode"].ToNLBCode(),
                            };
                            // When the status read through this host cannot be converted, the
                            // node's own computer is queried directly; the last matching object's
                            // status wins, and access or WMI errors there leave the status
                            // Invalid.
                            if (item.StatusCode == Code.Invalid) {
                                try {
                                    query = "SELECT * FROM MicrosoftNLB_Node WHERE ComputerName = '" + EscapeWql(item.ComputerName) + "'";
                                    if (!string.IsNullOrEmpty(clusterIP)) {
                                        query += " AND Name LIKE '%" + EscapeWql(clusterIP) + "%'";
                                    }
                                    using (ManagementObjectSearcher mosNested = new ManagementObjectSearcher("\\\\" + item.ComputerName + "\\root\\MicrosoftNLB", query)) {
                                        using (ManagementObjectCollection mocNested = mosNested.Get()) {
                                            foreach (ManagementObject nestHostObj in mocNested) {
                                                item.StatusCode = nestHostObj["StatusCode"].ToNLBCode();
                                                // Objects from the second query are only read for
                                                // their status, so each one is released at once.
                                                nestHostObj.Dispose();
                                            }
                                        }
                                    }
                                }
                                catch (UnauthorizedAccessException) {
                                }
                                catch (ManagementException) {
                                }
                            }
                            result.Add(item);
                        }
                    }
                }
            }
            catch (ManagementException) {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Get the list of Port-Rule objects and return results as an array of {Object}.
        /// </summary>
        public static PortRuleList GetPortRules(string nodeComputerName, string nodeName)
        {
            // Matches rules whose Name equals nodeName exactly on the given computer; each cast
            // throws if its property is null or of another type.
            PortRuleList result = new PortRuleList();
            try {
                string query = $"SELECT * FROM MicrosoftNLB_PortRuleEx WHERE Name = '{EscapeWql(nodeName)}'";
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher($"\\\\{nodeComputerName}\\root\\MicrosoftNLB", query)) {
                    using (ManagementObjectCollection moc = mos.Get()) {
                        foreach (ManagementObject mobj in moc) {
                            // Each rule keeps its WMI object, so the caller must dispose the
                            // returned list.
                            var item = new PortRule {
                                WmiObj              = mobj,
                                Name                = mobj["Name"]                              as string,
                                VirtualIpAddress    = mobj["VirtualIPAddress"]                  as string,
                                StartPort           = (uint)mobj["StartPort"],
                                EndPort             = (uint)mobj["EndPort"],
                                Protocol            = (uint)mobj["Protocol"],
                                FilteringMode       = (uint)mobj["FilteringMode"],
                                EqualLoad           = (bool)mobj["EqualLoad"],
                                Priority            = (uint)mobj["Priority"],
                            };
                            result.Add(item);
                        }
                    }
                }
            }
            catch (ManagementException) {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Get and return a NodeSetting object.
        /// </summary>
        public static NodeSetting GetNodeSetting(string clusterIP, string nodeComputerName)
        {
            // Unlike GetNodes, the node computer name only picks the machine to connect to and
            // adds no WHERE condition; only the cluster IP filters the results.
            try {
                string host = ".";
                string query = $"SELECT * FROM MicrosoftNLB_NodeSetting";
                List<string> conditions = new List<string>();
                if (!string.IsNullOrEmpty(clusterIP)) {
                    conditions.Add($"Name LIKE '%{EscapeWql(clusterIP)}%'");
                }
                if (!string.IsNullOrEmpty(nodeComputerName)) {
                    host = nodeComputerName;
                }
                if (conditions.Count > 0) {
                    query += $" WHERE {string.Join(" AND ", conditions)}";
                }
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher($"\\\\{host}\\root\\MicrosoftNLB", query)) {
                    using (ManagementObjectCollection moc = mos.Get()) {
                        foreach (ManagementObject mobj in moc) {
                            // Returns the first match wrapped with its WMI object, which the
                            // caller then owns; leaving the loop early still disposes the searcher
                            // and the collection.
                            return new NodeSetting {
                                WmiObj = mobj
                            };
                        }
                        // No matching object gives null rather than an exception.
                        return null;
                    }
                }
            }
            catch (ManagementException) {
                throw;
            }
        }

        /// <summary>
        /// Watch the Node event by the specified callback.
        /// </summary>
        public static ManagementEventWatcher WatchNode(string host, Action<Node> listener)
        {
            // https://learn.microsoft.com/en-us/dotnet/api/system.management.managementeventwatcher
            if (host == null) host = ".";
            // WITHIN 1 asks WMI to check for node changes about every second; this method does not
            // call Start, so no events arrive until the watcher is started.
            string query = "SELECT * FROM __InstanceModificationEvent WITHIN 1 WHERE TargetInstance ISA 'MicrosoftNLB_Node'";
            ManagementEventWatcher mew = new ManagementEventWatcher($"\\\\{host}\\root\\MicrosoftNLB", query);
            mew.EventArrived += (sender, e) => {
                // TargetInstance is the node's state after the change.
                ManagementBaseObject obj = (ManagementBaseObject)e.NewEvent.GetPropertyValue("TargetInstance");
                Console.WriteLine($"Event arrived: {e.NewEvent.ClassPath}, {obj["Name"]}");
                // The node carries no WMI object, so it can be passed to listeners but not used
                // with Control or InvokeMethod.
                var node = new Node {
                    Name                = obj["Name"]                           as string,
                    ComputerName        = obj["ComputerName"]                   as string,
                    HostPriority        = (uint)obj["HostPriority"],
                    StatusCode          = obj["StatusCode"].ToNLBCode(),
                };
                listener?.Invoke(node);
            };
            return mew;
        }
    }

    /// <summary>
    /// NLB bridge class to invoke instance method avoiding statically invoking exception when
    /// the referenced Marco constant Windows flag is undefined in the given target environment.
    /// </summary>
    public class NlbUtilBridge : INlbUtil
    {
        /// <summary>
        /// Each method forwards unchanged to the static NlbUtil method of the same name.
        /// </summary>
        public List<NlbUtil.Cluster> GetClusters(string host, string clusterIP, string clusterName)
        {
            return NlbUtil.GetClusters(host, clusterIP, clusterName);
        }

        public NlbUtil.NodeList GetNodes(string host, string clusterIP, string nodeComputerName)
        {
            return NlbUtil.GetNodes(host, clusterIP, nodeComputerName);
        }

        public NlbUtil.PortRuleList GetPortRules(string nodeComputerName, string nodeName)
        {
            return NlbUtil.GetPortRules(nodeComputerName, nodeName);
        }

        public IDisposable WatchNode(string host, Action<NlbUtil.Node> listener)
        {
            // The raw ManagementEventWatcher is wrapped so that callers see only an IDisposable.
            return new INlbUtil.Watcher(NlbUtil.WatchNode(host, listener));
        }

        public NlbUtil.Code Control(NlbUtil.Node node, string action)
        {
            return NlbUtil.Control(node, action);
        }
    }
}
