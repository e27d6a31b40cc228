/*
 * Holds the current license count for the render service behind one semaphore, so reads and writes
 * never overlap. The sync and async getters and the setter all take the same static semaphore,
 * which is shared by every instance. SetLicenseCount logs only when the value changes. The first
 * change in the process logs the count with the running mode, and later changes log the previous
 * and new counts.
 */
namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// License Information retention
    /// </summary>
    public class LicenseHolder : ILicenseHolder
    {
        private readonly ILogger<LicenseHolder> _logger;
        private readonly IRenderServiceContext _systemContextProvider;
        private int _licenseCount;
        private int _prevLicenseCount;

        public LicenseHolder
            (
            ILogger<LicenseHolder> logger,
            IRenderServiceContext systemContextProvider
            )
        {
            _logger = logger;
            _systemContextProvider = systemContextProvider;
        }
        /// <summary>
        /// Static with one slot, so this lock covers every instance; the counts it guards are
        /// instance fields.
        /// </summary>
        private static SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Static, so the first-change message is written once per process even if several holders
        /// exist.
        /// </summary>
        private static bool bInitialize = false;

        public async Task<int> GetLicenseCountAsync()
        {
            var nCount = 0;
            // Async callers wait here on the same semaphore that GetLicenseCount blocks on.
            await _semaphore.WaitAsync();

            try
            {
                nCount = _licenseCount;
            }
            finally
            {
                _semaphore.Release();
            }

            return nCount;
        }

        public int GetLicenseCount()
        {
            var nCount = 0;
            _semaphore.Wait();

            try
            {
                nCount = _licenseCount;
            }
            finally
            {
                _semaphore.Release();
            }

            return nCount;
        }

        /// <summary>
        /// Set the number of licenses
        /// </summary>
        /// <param name="nCount">value</param>
        public async Task SetLicenseCount(int nCount)
        {
            await _semaphore.WaitAsync();

            try
            {
                // The count starts at 0, so a first call with 0 changes nothing, logs nothing and
                // leaves bInitialize false.
                if(_licenseCount != nCount)
                {
                    // The previous count is updated only on a real change, so the log shows the
                    // last different value.
                    _prevLicenseCount = _licenseCount;
                    _licenseCount = nCount;

                    if (!bInitialize)
                    {
                        // The mode text is "Hub Server" when the context reports either a hub
                        // server or the other platform it checks, and "Standalone" otherwise.
                        var strRunningServiceType = _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX()? "Hub Server" : "Standalone";
                        _logger.LogInformation($"Chorus Hub Render Service work with following licenses.\r\nLicense : {_licenseCount}\r\nMode : {strRunningServiceType}");
                        bInitialize = true;
                    }
                    else
                    {
                        _logger.LogInformation($"Chorus Hub Render Service update number of License\r\nPrevious : {_prevLicenseCount}\r\nCurrent : {_licenseCount}");
                    }
                }
            }
            finally
            {
                _semaphore.Release();
            }            
        }
    }
}
