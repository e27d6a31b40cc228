/*
 * Wraps functions exported by a native library and exposes them through IXREWatchProvider.
 * XREWatchLoader declares the platform-invoke entry points. XREWatchLoaderProvider calls them
 * under one shared lock, treats a return of 0 as success, and logs failures as critical. It caches
 * the ping result for five minutes in IMemoryCache and ends the process when a ping returns a code
 * it does not accept.
 */
using System;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using EHRenderWatchLib;
    using Microsoft.Extensions.Caching.Memory;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json.Linq;

    public class XREWatchLoaderProvider : IXREWatchProvider
    {
        readonly ILogger<XREWatchLoaderProvider> _logger;
        readonly IMemoryCache _cache;
        /// <summary>
        /// Shared by PingCountAsync, PingAsync and _PingAsync so their native calls do not overlap.
        /// A C# lock can be re-entered by the same thread, so _PingAsync taking it again inside
        /// PingAsync does not block.
        /// </summary>
        readonly Object _lock = new object();
        
        public XREWatchLoaderProvider(ILogger<XREWatchLoaderProvider> logger, IMemoryCache cache)
        {
            _logger = logger;
            _cache = cache;
        }

        /// <summary>
        /// Returns the interface object only when the native call returns 0. Any other code, or a
        /// failed cast, is logged as critical and thrown again to the caller.
        /// </summary>
        public IXREWatch CreateXREWatch()
        {
            try
            {
                var value = XREWatchLoader.CreateXREWatch(out var x);
                if ( value == 0 )
                {
                    return (IXREWatch)x;
                }
                else throw new Exception("cannot create XREWatchManager");
            }
            catch (Exception ex)
            {
                _logger.LogCritical(ex, "cannot create XREWatchManager");
                throw;
            }
        }

        /// <summary>
        /// An async method cannot have out parameters, so the native call runs synchronously under
        /// the lock and its result is wrapped in a completed task. pingCount holds whatever the
        /// native call wrote into the local, and the task is true only for a return of 0.
        /// </summary>
        public Task<bool> PingCountAsync(bool bServer, out int pingCount)
        {
            lock (_lock)
            {
                var temp = 0;
                pingCount = 0;
                var value = XREWatchLoader.PingCount(bServer, ref temp);
                pingCount = temp;
                return Task.FromResult(value == 0);
            }
        }

        /// <summary>
        /// The first call, or the first one after the entry expires, runs _PingAsync and caches its
        /// bool for five minutes; later calls get the cached value. Since _PingAsync completes
        /// synchronously, the lookup and any native call both happen inside the lock.
        /// </summary>
        public Task<bool> PingAsync()
        {
            lock (_lock)
            { 
                return _cache.GetOrCreateAsync<bool>("PingCacheKey", async (entry) =>
                    {
                        bool value = await _PingAsync();
                        entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(5);
                        // Clearing the absolute date leaves only the relative five-minute expiry
                        // in effect.
                        entry.AbsoluteExpiration = null;
                        return value;
                    });
            }
        }

        /// <summary>
        /// Returns a completed task: true for 0, and false for the one other code that is also
        /// accepted. Any other code builds a LicenseException whose message includes errorDetail
        /// and whose Data holds each top-level property of errorDetail parsed as JSON.
        /// </summary>
        private Task<bool> _PingAsync()
        {
            try
            {
                string errorDetail = null;
                lock (_lock)
                {
                    var value = XREWatchLoader.Ping(ref errorDetail);
                    if (value == 0 || value == -2147221230)
                        return Task.FromResult(value == 0);
                    var ex = new LicenseException(typeof(IXREWatch), null, "License check error.\n" + errorDetail);
                    // A null detail skips parsing. Detail that is not valid JSON makes
                    // JObject.Parse throw, and that exception reaches the same catch.
                    if (errorDetail != null)
                    {
                        var json = JObject.Parse(errorDetail);
                        foreach (var item in json)
                        {
                            ex.Data.Add(item.Key, item.Value);
                        }
                    }
                    throw ex;
                }
                
            }
            catch (Exception ex)
            {
                // Every exception here, including the LicenseException, is logged and then ends
                // the process through Environment.FailFast, which does not return, so the throw
                // after it is never reached.
                var msg = ex.Message;
                _logger.LogCritical(ex, msg);
                Environment.FailFast(ex.Message);
                throw;
            }
        }
    }


    /// <summary>
    /// Platform-invoke declarations; each returns an int status, and the provider treats 0 as
    /// success.
    /// </summary>
    public static class XREWatchLoader
    {
        [DllImport("EHRenderWatch.dll", EntryPoint = "CreateXREWatch")]
        public static extern int CreateXREWatch ([MarshalAs(UnmanagedType.Interface)]out object objXREWatch);

        /// <summary>
        /// The string is marshalled by reference as a BSTR, so the native side can replace it with
        /// the error detail.
        /// </summary>
        [DllImport("EHRenderWatch.dll", EntryPoint = "Ping")]
        public static extern int Ping([MarshalAs(UnmanagedType.BStr)] ref string errorInfoJson);

        [DllImport("EHRenderWatch.dll", EntryPoint = "Pong")]
        public static extern int Pong();

        /// <summary>
        /// bServer is passed as a four-byte BOOL and the count as a 32-bit int by reference.
        /// </summary>
        [DllImport("EHRenderWatch.dll", EntryPoint = "PingCount")]
        public static extern int PingCount([MarshalAs(UnmanagedType.Bool)]bool bServer, [MarshalAs(UnmanagedType.I4)] ref int pingCount);
    }
}
