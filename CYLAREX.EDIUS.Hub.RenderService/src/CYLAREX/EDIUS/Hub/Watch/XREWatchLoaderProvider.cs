/*
 * Exposes the native XREWatchLoader functions as an injectable service. It creates watch
 * instances, reads ping counts, and runs a license ping. Loader calls share one private lock.
 * PingAsync caches _PingAsync's result for five minutes, so repeat calls within that window do not
 * reach the loader. A license failure logs a critical entry and ends the whole process instead of
 * returning false.
 */
using System;
using System.Threading.Tasks;

using EHRenderWatchLib;
using EH.Util;
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Caching.Memory;
using CYLAREX.EDIUS.Hub;
using Newtonsoft.Json.Linq;

namespace CYLAREX.EDIUS.Hub.Watch
{
    /// <summary>
    /// EHRenderWatchLib.XREWatchLoader 의 인스턴스 리턴 - 서비스 => DI/IoC 되도록
    /// </summary>
    public class XREWatchLoaderProvider : IXREWatchProvider
    {
        private readonly ILogger<XREWatchLoaderProvider> _logger;
        private readonly IMemoryCache _cache;
        /// <summary>
        /// Used by PingCountAsync, PingAsync and _PingAsync. _PingAsync runs synchronously inside
        /// PingAsync's lock and takes the lock again, which C# lock allows on the same thread.
        /// </summary>
        private readonly object _lock = new object();

        public XREWatchLoaderProvider(
            ILogger<XREWatchLoaderProvider> logger,
            IMemoryCache cache)
        {
            _logger = logger;
            _cache = cache;
        }

        public IXREWatch CreateXREWatch()
        {
            try
            {
                var resultCode = XREWatchLoader.CreateXREWatch(out Object xreWatch);
                // Zero is the only success code. A nonzero code or a failed cast is logged as
                // critical and rethrown.
                if (resultCode == 0)
                {
                    return (IXREWatch)xreWatch;
                }

                throw new Exception("cannot create XREWatchManager");
            }
            catch (Exception ex)
            {
                _logger.LogCritical(ex, "cannot create XREWatchManager");
                throw;
            }
        }

        /// <summary>
        /// Completes synchronously. pingCount gets the loader's value even when the result is
        /// false.
        /// </summary>
        public Task<bool> PingCountAsync(bool bServer, out int pingCount)
        {
            lock (_lock)
            {
                int outPingCount = 0;
                pingCount = 0;
                var resultCode = XREWatchLoader.PingCount(bServer, ref outPingCount);
                pingCount = outPingCount;
                return Task.FromResult(resultCode == 0);

            }
        }

        public Task<bool> PingAsync()
        {
            lock (_lock)
            {
                // The key is fixed, so every caller shares one cached result until the entry
                // expires.
                return _cache.GetOrCreateAsync(
                                "PingCacheKey",
                                async entry =>
                                {
                                    bool ret = await _PingAsync(); ;
                                    // 5분마다 갱신
                                    entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(5);
                                    entry.AbsoluteExpiration = null;
                                    return ret;
                                });
            }
        }
                    private Task<bool> _PingAsync()
        {
            try
            {
                string outJson = null;
                lock (_lock)
                {
                    var outcode = XREWatchLoader.Ping(ref outJson);
                    // Zero and -2147221230 both avoid the exception, but only zero yields true, so
                    // the second code caches false.
                    if (outcode != 0 && outcode != -2147221230)
                    {
                        // 라이센스 에러.
                        var ex = new LicenseException(typeof(IXREWatch), null, $"License check error.\n{outJson}");
                        if (outJson != null)
                        {
                            // Each top-level JSON property is copied into the exception's Data so
                            // the details travel with it. Invalid JSON throws here and reaches the
                            // same catch.
                            var jsonObj = JObject.Parse(outJson);
                            foreach (var kv in jsonObj)
                            {
                                ex.Data.Add(kv.Key, kv.Value);
                            }
                        }
                        throw ex;
                    }
                    return Task.FromResult((outcode == 0));
                }
            }
            catch (Exception ex)
            {
                _logger.LogCritical(ex, ex.Message);
                // FailFast ends the process at once, so the throw after it never runs.
                Environment.FailFast(ex.Message);
                throw;
            }

        }
    }
}
