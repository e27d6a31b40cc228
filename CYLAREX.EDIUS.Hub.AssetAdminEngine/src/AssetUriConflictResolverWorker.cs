/*
 * Watches asset association changes and merges assets that share one normalized original URI.
 * ExecuteAsync first waits the initial delay, then scans every media URI conflict and merges it.
 * It then subscribes to association change messages and debounces each changed URI with a per-URI
 * DelayTask. When a URI has been quiet for the merge delay, it is pushed to uriQueue, where
 * MergeProcess pops it, rechecks the conflict and merges. Start and Stop own the cancellation
 * source, the queue and the running task, and the queue is disposed only after all loops have
 * finished.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.Extensions.Options;

namespace CYLAREX.EDIUS.Hub.AssetAdminEngine;

internal class AssetUriConflictResolverWorker
{
    private ILogger logger;
    private IOptionsMonitor<AssetUriConflictResolver.Settings> options;
    private IMessageServiceClient msgSvc;
    private IAssetStoreClient assetStore;
    private IUriService uriSvc;

    /// <summary>
    /// All three are null while stopped and are set together by Start; executeTask doubles as the
    /// running flag.
    /// </summary>
    private Task? executeTask = null;
    private BlockingQueue<string>? uriQueue = null;
    private CancellationTokenSource? cancellationSource;

    /// <summary>
    /// Debounces one URI: the action runs once, after the delay has passed since the most recent
    /// Update. For example, with a 10 000 ms delay and changes at 0 s and 4 s, the action runs at
    /// about 14 s, give or take the 100 ms polling step.
    /// </summary>
    private class DelayTask
    {
        private DateTime changedAt;
        private Task task;

        public DelayTask(Action action, int delay, CancellationToken stoppingToken)
        {
            this.changedAt = DateTime.Now;
            this.task = Task.Run(async () =>
            {
                // Polls instead of sleeping once, so a later Update extends the wait; cancellation
                // ends the loop by throwing, and the action is then skipped.
                while ((DateTime.Now - changedAt) < TimeSpan.FromMilliseconds(delay))
                {
                    await Task.Delay(100, stoppingToken);
                }

                action();
            });
        }

        public void Update()
        {
            this.changedAt = DateTime.Now;
        }

        /// <summary>
        /// Swallows only the cancellation raised during shutdown; any other failure from the action
        /// still propagates.
        /// </summary>
        public async Task WaitAsync()
        {
            try
            {
                await this.task;
            }
            catch (OperationCanceledException)
            {
            }
        }
    }


    internal AssetUriConflictResolverWorker(ILogger logger, IOptionsMonitor<AssetUriConflictResolver.Settings> options,
        IMessageServiceClient msgSvc, IAssetStoreClient assetStore, IUriService uriSvc)
    {
        this.logger = logger;
        this.options = options;
        this.msgSvc = msgSvc;
        this.assetStore = assetStore;
        this.uriSvc = uriSvc;
    }

    /// <summary>
    /// サーバ構成より、実行可能かどうかを確認する
    /// </summary>
    /// <remarks>
    /// 非冗長構成であれば常に true
    /// 冗長構成であれば Primary だけで動かす
    /// </remarks>
    internal bool IsEnabled(HubServerSettings sttg)
    {
        return sttg.HasRedundant() == false
            || sttg.IsRunningOnPrimaryServer(Environment.MachineName);
    }

    /// <summary>
    /// 内部の処理を開始する
    /// </summary>
    /// <returns>thisで処理できている場合 true。開始できていなければ false。</returns>
    internal bool Start(HubServerSettings sttg)
    {
        // A second Start while running changes nothing. The return value reports whether the
        // worker is running, so it is false only when this machine is ineligible and nothing was
        // running.
        if (IsEnabled(sttg) && executeTask == null)
        {
            this.cancellationSource = new CancellationTokenSource();
            this.uriQueue = new BlockingQueue<string>(1_000);
            this.executeTask = ExecuteAsync(cancellationSource.Token);
        }

        return executeTask != null;
    }

    internal async Task Stop()
    {
        if (this.executeTask != null)
        {
            // The task is awaited before the queue is disposed, so neither MergeProcess nor a
            // pending DelayTask action can touch a disposed queue.
            this.cancellationSource!.Cancel();
            await this.executeTask.ConfigureAwait(false);
            this.executeTask = null;
            this.cancellationSource?.Dispose();
            this.cancellationSource = null;
        }

        if (this.uriQueue != null)
        {
            this.uriQueue.Dispose();
            this.uriQueue = null;
        }
    }

    private async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        var delayTasks = new ConcurrentDictionary<string, DelayTask>();
        Task? mergeProcessTask = null;
        try
        {
            logger.LogInformation("URI conflict resolver started.");

            // Started before the subscription loop so that it consumes URIs pushed by DelayTask
            // actions concurrently.
            mergeProcessTask = MergeProcess(stoppingToken);

            // 初回処理や、例外など、リトライ条件が揃っているかどうか
            bool initialized = false;
            // 変更検知の開始を　"now"で開始するか、最後に処理をした位置から処理をはじめるかをあらわす。"now" であれば、初回処理。
            string since = string.Empty;
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    if (initialized == false)
                    {
                        // Runs on first start and again after every HTTP error, because the HTTP
                        // handler clears initialized, so a reconnect always begins with a full
                        // scan.
                        await Task.Delay(options.CurrentValue.InitialDelay ?? 15_000, stoppingToken).ConfigureAwait(false);
                        await InitialTask(stoppingToken);
                        initialized = true;
                        since = "now";
                    }

                    using var res = await msgSvc.SubscribeAsync("eh-asset-change", "Association.>", since, 60_000, 100, stoppingToken);
                    // The next call resumes from the sequence returned by this batch, so messages
                    // are not read twice while no error occurs.
                    since = res.nextSequence;

                    foreach (var msg in res.messages ?? [])
                    {
                        var change = msg.data.Deserialize<Change>()!;
                        if (change.changeType == ChangeType.Association
                            && change.changeOperation is ChangeOperation.Create or ChangeOperation.Update)
                        {
                            foreach (var assoc in change.data.associations.Where(x => x.type == AssociationType.Original))
                            {
                                logger.LogTrace($"Association change detected: [{change.changeOperation}] uri={assoc.uri}");
                                var uri = uriSvc.NormalizeUri(assoc.uri);
                                // Only the first change for a URI creates a DelayTask; further
                                // changes before it fires just restart its timer, so a burst of
                                // edits yields a single merge check.
                                if (delayTasks.TryGetValue(uri, out var dt))
                                {
                                    dt.Update();
                                }
                                else
                                {
                                    delayTasks[uri] = new DelayTask(() =>
                                    {
                                        // Removed before pushing, so a change arriving after this
                                        // point starts a fresh debounce for the same URI.
                                        delayTasks.TryRemove(uri, out var _);
                                        uriQueue!.Push(uri);
                                    }, options.CurrentValue.MergeDelay ?? 10_000, stoppingToken);
                                }
                            }
                        }
                    }
                }
                catch (HttpRequestException ex)
                {
                    logger.LogError(ex, "HTTP error occurred");
                    // Clearing initialized forces a full rescan and a restart from "now" after the
                    // retry interval (60 000 ms by default).
                    initialized = false;

                    await Task.Delay(options.CurrentValue.ErrorRetryInterval ?? 60_000, stoppingToken);
                }
                catch (EHubException ex)
                {
                    // Unlike HTTP errors, this keeps the current position and subscribes again
                    // immediately without waiting.
                    logger.LogError(ex, "EHUB error occurred");
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    logger.LogError(ex, "Error occurred while processing changes");
                }
            }
        }
        catch (OperationCanceledException)
        {
            logger.LogTrace("URI conflict resolver canceled.");
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Fatal error occurred");
        }
        finally
        {
            logger.LogInformation("URI conflict resolver stopping...");
            // Shutdown order: wait for the merge loop, then for each still-pending DelayTask,
            // whose waits end through the cancelled token. ToArray takes a snapshot because the
            // actions remove their own entries.
            if (mergeProcessTask != null)
            {
                await mergeProcessTask;
            }

            foreach (var kvp in delayTasks.ToArray())
            {
                await kvp.Value.WaitAsync();
            }

            logger.LogInformation("URI conflict resolver stopped.");
        }
    }

    /// <summary>
    /// キューからuriを取り出して、conflictになったものを1つのアセットにmergeするタスク
    /// </summary>
    private async Task MergeProcess(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                // PopAsync waits for the next debounced URI; a cancellation ends the iteration,
                // and the loop condition then exits.
                var uri = await uriQueue!.PopAsync(stoppingToken);
                await CheckConflict(uri, stoppingToken);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ew)
            {
                logger.LogError(ew, "Error occurred in MergeProcess.");
            }
        }
    }

    private async Task InitialTask(CancellationToken stoppingToken)
    {
        var uris = new List<string>();
        // Pages through conflicts 1 000 at a time and stops at the first short page. For example,
        // 2 500 results give pages of 1 000, 1 000 and 500 at startAt 0, 1 000 and 2 000. With
        // exactly 2 000 results, an empty third page ends the loop.
        var startAt = 0;
        for (;;)
        {
            var query = new SearchQuery
            {
                query = new Condition
                {
                    name = "asset:type", value = AssetType.Media.ObjectToJsonElement(), ope = Operator.Eq
                }.ToJsonElement(),
                startAt = startAt,
                maxResults = 1000
            };
            var searchResult = await assetStore.SearchUriConflicts(query, stoppingToken);
            // The first value of each result is taken as the URI, and empty ones are dropped.
            uris.AddRange(searchResult.results.Select(x => x.value[0].GetString()!).Where(x => !string.IsNullOrEmpty(x)));
            if (searchResult.results.Count < query.maxResults)
            {
                break;
            }

            startAt += searchResult.results.Count;
        }

        await MergeConflict(uris, stoppingToken);
    }

    private async Task CheckConflict(string uri, CancellationToken stoppingToken)
    {
        var query = new SearchQuery
        {
            query = new Combination
            {
                ope = Operator.And,
                children = new List<Operation>
                {
                    new Condition
                    {
                        name = "association:Original:uri", value = uri.ObjectToJsonElement(), ope = Operator.Eq
                    },
                    new Condition { name = "asset:type", value = AssetType.Media.ObjectToJsonElement(), ope = Operator.Eq }
                }
            }.ToJsonElement()
        };
        var uriSearch = await assetStore.SearchUriConflicts(query, stoppingToken);
        // Unlike the initial scan, no empty-string filter is applied here.
        var uris = uriSearch.results.Select(x => x.value[0].GetString()!);
        await MergeConflict(uris, stoppingToken);
    }

    private async Task MergeConflict(IEnumerable<string> uris, CancellationToken stoppingToken)
    {
        // Only EHubException is caught per URI, so one failed merge does not stop the rest; any
        // other exception aborts the whole batch and goes to the caller's handler.
        foreach (var uri in uris)
        {
            try
            {
                var query = new AssetSearchRequest
                {
                    query = new Combination
                    {
                        ope = Operator.And,
                        children = new List<Operation>
                        {
                            new Condition
                            {
                                name = "association:Original:uri", value = uri.ObjectToJsonElement(), ope = Operator.Eq
                            },
                            new Condition { name = "asset:type", value = AssetType.Media.ObjectToJsonElement(), ope = Operator.Eq }
                        }
                    }.ToJsonElement(),
                    maxResults = 1000
                };
                var searchResult = await assetStore.SearchAssets(query, null, stoppingToken).ConfigureAwait(false);
                var assets = searchResult.assets;
                // Fewer than two media assets means nothing to merge, for example when an earlier
                // merge already resolved this URI.
                if (assets.Count <= 1)
                {
                    logger.LogWarning($"Can't get multiple assets from uri: {uri}, count = {assets.Count}");
                    continue;
                }

                var merge = new MergeAssetsRequest
                {
                    assetIds = assets.OrderByDescending(x => x.aliasIds?.Count ?? 0).Select(x => x.id).ToList()
                };
                logger.LogTrace($"URI conflict detected: uri={uri}, asset-ids=" + merge.assetIds.Aggregate((a, x) => a + "," + x));
                var asset = await assetStore.MergeAssets(merge, stoppingToken);
                logger.LogInformation($"URI conflict merged: uri={uri}, asset-id={asset.id}, alias-ids=" + asset.aliasIds?.Aggregate((a, x) => a + "," + x));
            }
            catch (EHubException ew)
            {
                logger.LogError(ew, "Failed to merge: " + uri);
            }
        }
    }
}
