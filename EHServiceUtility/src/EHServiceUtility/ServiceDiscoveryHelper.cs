/*
 * Finds this machine's IPv4 addresses and host name, discovers Api Gateway Server instances over
 * DNS-SD, and registers local services for discovery. GetServerAPIGatewayInfo starts a single
 * process-wide browse through GetServerAPIGatewayService. That browse's callback keeps the servers
 * dictionary current by instance name; the method then waits briefly and resolves each entry to an
 * IPv4 address and port. UpdatePortAddress is a shared observable that signals changes to settings
 * files under the ProgramData service folder. browseContext, which browseLock guards, and servers
 * are static and shared by all callers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub;
using Microsoft.Extensions.Hosting;

namespace EHServiceUtility
{
    /// <summary>このマシンのアドレスと、DNS-SD で見つかる Api Gateway Server のユーティリティ</summary>
    public static class ServiceDiscoveryHelper
    {
        private static readonly object browseLock = new object();
        private static DnsUtil.BrowseContext browseContext;

        /// <summary>見つかった Api Gateway Server (instance 名ごと)</summary>
        private static readonly ConcurrentDictionary<string, DnsUtil.ServiceInfo> servers = new ConcurrentDictionary<string, DnsUtil.ServiceInfo>();

        /// <summary>
        /// Service の appsettings.json (ProgramData 配下) が変わると true を流す。
        /// Port や Address が変わったかもしれないので、購読側は設定を読み直す。
        /// </summary>
        public static IObservable<bool> UpdatePortAddress { get; } = Observable.Create<bool>(observer =>
        {
            // The empty service name gives the root settings folder shared by all services. If
            // that folder is missing, the observable never emits.
            var dir = EHServiceUtil.GetProgramDataServiceFolder("");
            if (!Directory.Exists(dir))
            {
                return Disposable.Empty;
            }
            // IncludeSubdirectories lets one watcher cover every service's subfolder; the file
            // filter is EHServiceUtil.jsonString.
            var watcher = new FileSystemWatcher(dir, EHServiceUtil.jsonString) { IncludeSubdirectories = true };
            FileSystemEventHandler changed = (s, e) => observer.OnNext(true);
            watcher.Changed += changed;
            watcher.Created += changed;
            watcher.Renamed += (s, e) => observer.OnNext(true);
            watcher.EnableRaisingEvents = true;
            // Disposing the subscription disposes the watcher. Publish().RefCount() means one
            // watcher serves all subscribers and is disposed when the last one unsubscribes.
            return watcher;
        }).Publish().RefCount();

        /// <summary>
        /// このマシンの IPv4 アドレス (loopback 以外、稼働中の interface)
        /// </summary>
        public static IPAddress[] GetIPAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                .ToArray();
        }

        /// <summary>このマシンのホスト名</summary>
        public static string GetHostName()
        {
            return Dns.GetHostName();
        }

        /// <summary>IP アドレスのホスト名 (引けなければ null)</summary>
        public static string GetHostName(string ip)
        {
            try
            {
                return Dns.GetHostEntry(ip).HostName;
            }
            catch
            {
                // Any lookup failure, including a malformed address, is reported as null.
                return null;
            }
        }

        /// <summary>ip の数値から文字列へ変換する</summary>
        public static string UInt32IPToString(uint ip)
        {
            return EHServiceUtil.IpIntToString(ip);
        }

        /// <summary>
        /// Api Gateway Server の DNS-SD browse を始める (一度だけ)。失敗は無視する。
        /// </summary>
        public static void GetServerAPIGatewayService()
        {
            lock (browseLock)
            {
                // If a browse is already running there is nothing to do. If starting one failed,
                // browseContext stays null and the next call tries again.
                if (browseContext != null)
                {
                    return;
                }
                try
                {
                    browseContext = DnsUtil.BrowseService(ServiceNameEnum.ApiGatewayServer.GetStringValue() + ".local", new DnsUtil.BrowseOptions
                    {
                        OnBrowse = info =>
                        {
                            // A ttl of 0 announces that the instance went away.
                            if (info.ttl == 0)
                            {
                                servers.TryRemove(info.instanceName, out _);
                            }
                            else
                            {
                                // Entries are keyed by instance name, so a repeated announcement
                                // replaces the earlier entry instead of adding a duplicate.
                                servers[info.instanceName] = info;
                            }
                        },
                    });
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 見つかった Api Gateway Server の (ip, port) 一覧。
        /// まだ一つも見つかっていなければ、browse を始めて少し待つ。
        /// </summary>
        public static async Task<List<(uint ip, ushort port)>> GetServerAPIGatewayInfo()
        {
            GetServerAPIGatewayService();
            // Waits at most 30 × 100 ms, about three seconds, and only while nothing has been
            // found; once any server is known the loop ends at once.
            for (var i = 0; i < 30 && servers.IsEmpty; i++)
            {
                await Task.Delay(100).ConfigureAwait(false);
            }

            var result = new List<(uint ip, ushort port)>();
            // The newest announcements come first. Entries whose host name has no IPv4 address are
            // skipped, so the list can be shorter than servers, or empty.
            foreach (var info in servers.Values.OrderByDescending(p => p.time))
            {
                var address = await ResolveIPv4(info.hostName).ConfigureAwait(false);
                if (address != null)
                {
                    // The port is narrowed to ushort, and the IPv4 value from IPAddress.Address is
                    // cast to uint.
                    result.Add(((uint)address.Address, (ushort)info.port));
                }
            }
            return result;
        }

        private static async Task<IPAddress> ResolveIPv4(string hostName)
        {
            // "HOST.local" is tried as it is, then as "HOST" for resolvers without mDNS.
            foreach (var name in new[] { hostName?.TrimEnd('.'), hostName?.Split('.')[0] }.Distinct())
            {
                try
                {
                    var addresses = await Dns.GetHostAddressesAsync(name).ConfigureAwait(false);
                    var v4 = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                    if (v4 != null)
                    {
                        return v4;
                    }
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// このマシンの Service を DNS-SD に登録し、アプリ終了時に登録を取り消す
        /// </summary>
        public static void RegisterDNSService(ServiceNameEnum serviceName, uint address, ushort port, IHostApplicationLifetime appLifetime)
        {
            // Example: machine PC1 and a service string value S give the instance name
            // "PC1.S.local".
            var instanceName = Environment.MachineName + "." + serviceName.GetStringValue() + ".local";
            var context = DnsUtil.RegisterService(instanceName, null, address, port, new DnsUtil.RegisterOptions());
            // The registration lasts until the host begins stopping.
            appLifetime.ApplicationStopping.Register(() => context.Dispose());
        }
    }
}
