/*
 * Checks the render license on a timer and passes the available license count to the license
 * holder. Each run first decides whether the service runs on a hub server or FramelightX. It then
 * passes that flag to the render watch provider's ping. A successful ping stores the count. A
 * failed ping logs a warning only once, and the next successful ping re-arms that warning.
 */
using EHRenderWatchLib;
using CYLAREX.EDIUS;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.RenderService;

public class LicenseObserver : PeriodicBackgroundService
{
    /// <summary>
    /// Set once the missing-license warning has been logged, so later failing runs stay silent. A
    /// successful ping clears it, so a later loss of license is reported again.
    /// </summary>
    private bool _logLicense;

    private readonly ILogger<LicenseObserver> _logger;
    private readonly ILicenseHolder _liecnseHolder;
    private readonly IRenderServiceContext _systemContextProvider;
    private readonly IXREWatchProvider _xreWatchProvider;


    public LicenseObserver(ILogger<LicenseObserver> logger, ILicenseHolder licenseHolder, IRenderServiceContext systemContextProvider, IXREWatchProvider xreWatchProvider)
    {
        _logger = logger;
        _liecnseHolder = licenseHolder;
        _systemContextProvider = systemContextProvider;
        _xreWatchProvider = xreWatchProvider;
    }

    /// <summary>
    /// The schedule given to the base class is a zero due time and a one-minute period.
    /// </summary>
    protected override TimeSpan DueTime => TimeSpan.FromSeconds(0);
    protected override TimeSpan Period => TimeSpan.FromMinutes(1);

    protected override Task ExecutePeriodicallyAsync(CancellationToken stoppingToken)
    {
        return ObserveLicense(stoppingToken);
    }

    async Task ObserveLicense(CancellationToken cancellationToken)
    {
        // Yields so the rest of the check runs as a continuation rather than synchronously inside
        // the caller of ExecutePeriodicallyAsync.
        await Task.Yield();

        using var _ = _logger.BeginScope("CheckLicense");

        var bRenderServer = _systemContextProvider.IsRunningOnHubServerOrRunningOnFramelightX();

        if (!cancellationToken.IsCancellationRequested)
        {
            if (await _xreWatchProvider.PingCountAsync(bRenderServer, out var licenseCount))
            {
                _logLicense = false;

                await _liecnseHolder.SetLicenseCount(licenseCount);
            }
            else
            {
                if (!_logLicense)
                {
                    _logger.LogWarning($"There is no license to run the Render Service.");

                    _logLicense = true;
                    return;
                }
            }
        }
    }
}
