/*
 * Extends SystemContext with render-service settings. It reads the job sync window in hours from
 * configuration and offers one combined check for running on a hub server or FramelightX.
 */
using EHRenderWatchLib;
using CYLAREX.EDIUS;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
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

public class RenderServiceContext : SystemContext, IRenderServiceContext
{
    /// <summary>
    /// 168 hours is 7 days times 24 hours. It is used when HoursSyncJobs is absent from
    /// configuration.
    /// </summary>
    const uint DefaultHoursSyncJobs = 168; /* for one week */

    private readonly IConfiguration _configuration;

    public RenderServiceContext(IConfiguration configuration, ICommandLineInterface commandLineInterface) : base(commandLineInterface)
    {
        _configuration = configuration;
    }

    /// <summary>
    /// Sync jobsの時間を取得する
    /// </summary>
    public uint GetHourSyncJobs()
    {
        var uiJobSyncHour = _configuration.GetValue("HoursSyncJobs", DefaultHoursSyncJobs);
        return uiJobSyncHour;
    }

    /// <summary>
    /// Hub or Cloudで呼ばれる
    /// </summary>
    public bool IsRunningOnHubServerOrRunningOnFramelightX()
    {
        // Short-circuits: IsRunningOnFrameLightX is called only when IsRunningOnHubServer returns
        // false.
        return IsRunningOnHubServer() || IsRunningOnFrameLightX();
    }
}
