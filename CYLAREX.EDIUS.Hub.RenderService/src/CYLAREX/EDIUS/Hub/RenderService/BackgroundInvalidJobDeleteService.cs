/*
 * Runs a loop that deletes, one at a time, the jobs whose ids arrive on the invalid-job notifier,
 * until an end marker is received. ExecuteAsync waits on PopAsync, and OnStopRequestedAsync pushes
 * the end marker so that the wait returns and the loop breaks. In a redundant setup only the
 * primary machine performs deletions.
 */
using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
namespace CYLAREX.EDIUS.Hub.RenderService
{
    public class BackgroundInvalidJobDeleteService : StoppableBackgroundService
    {
        private readonly ILogger<BackgroundInvalidJobDeleteService> _logger;
        private readonly IObservableInvalidJobNotifier _invalidJobQueue;
        private readonly IServiceProvider _serviceProvider;
        private readonly IOptionsMonitor<HubServerSettings> _optHubServer;

        public BackgroundInvalidJobDeleteService(
            ILogger<BackgroundInvalidJobDeleteService> logger,
            IServiceProvider serviceProvider,
            IObservableInvalidJobNotifier invalidJobQueue,
            IOptionsMonitor<HubServerSettings> optHubServer)
        {
            _logger = logger;
            _serviceProvider = serviceProvider;
            _invalidJobQueue = invalidJobQueue;
            _optHubServer = optHubServer;
        }

        protected override ValueTask OnStopRequestedAsync(CancellationToken stoppingToken)
        {
            //BackgroundServiceに対してcancelするだけでは、PopAsyncメソッドで待機中の処理は終了しない
            _invalidJobQueue.Push(null, isEnd: true);
            return ValueTask.CompletedTask;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (true)
            {
                // PopAsync yields an id and a stop flag. The end marker pushed with a null id sets
                // the flag, so the loop exits before the id is checked.
                var (id, forceStop) = await _invalidJobQueue.PopAsync(stoppingToken);
                if (forceStop)
                {
                    break;
                }
                // Null or empty ids are ignored, and the loop waits for the next one.
                if (!string.IsNullOrEmpty(id))
                {
                    var serverSetting = _optHubServer.CurrentValue;
                    if (serverSetting.HasRedundant())//冗長化構成している場合はプライマリサーバーでのみ実行可。デーハイの障害が認識されない場合があるため。
                    {
                        // On a non-primary machine the popped id is dropped and not pushed back,
                        // so this instance never deletes that job.
                        if (!_optHubServer.CurrentValue.IsRunningOnPrimaryServer(Environment.MachineName))
                        {
                            continue;
                        }
                    }
                    // Each deletion gets a new DI scope, so each IJobService comes from its own
                    // scope and is disposed when the iteration ends.
                    using var scope = _serviceProvider.CreateScope();
                    var jobService = scope.ServiceProvider.GetRequiredService<IJobService>();
                    await jobService.DeleteJob(id);
                    _logger.LogInformation("Delete invalid job: " + id);
                }
            }
        }
    }
}
