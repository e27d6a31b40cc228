/*
 * Runs Couchbase Lite replication between one local database and remote hosts, keeping one
 * replicator context per target host in a dictionary that every method locks before use.
 * Initialize(localDB, prefix, dbName) must run first, because it sets the local database and the
 * ids of the internal info and config documents. Initialize(token) then waits for the configured
 * primary target and writes or checks its schema version document. CreateSyncContextAsync checks
 * that the remote schema matches, then either reuses the running context or stops it and builds a
 * new replicator. That replicator's callbacks batch pulled documents, resolve conflicts, count
 * failures and may schedule reconnects. Per-target timestamps and pending failure counts are saved
 * in the local info document with a retry-on-conflict loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Couchbase.Lite;
using Couchbase.Lite.Sync;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLSyncService : ICBLSyncService, ISyncService, IDisposable
{
	private readonly ILogger<CBLSyncService> logger;
	private IOptionsMonitor<SyncSettings> optSyncCfg;
	private IOptionsMonitor<HubServerSettings> optHubServer;

	private ICBLSchemaConfig schemaCfg;

	private ICBLRemoteDatabaseFactory remoteDBFactory;

	private ICBLReplicatorFactory replicatorFactory;

	/// <summary>
	/// The keys are target host names compared case-insensitively, so "HostA" and "hosta" share one
	/// context.
	/// </summary>
	private Dictionary<string, Context> contexts = new(StringComparer.OrdinalIgnoreCase);


	private CBLDatabase localDB;

	/// <summary>
	/// Any document whose id starts with this prefix is kept out of replication in both directions.
	/// The info and config ids are built from it.
	/// </summary>
	private string syncDocIdPrefix;

	private string syncInfoDocId;

	private string syncConfigDocId;

	private string targetDbName;

	/// <summary>
	/// This registration runs DisposeContexts when the host signals ApplicationStopping. Dispose
	/// releases it.
	/// </summary>
	private CancellationTokenRegistration onStoppingRegist;

	/// <summary>
	/// This stays null when Initialize got a null database, which is why Dispose uses the
	/// null-conditional call.
	/// </summary>
	private IDisposable viewFilterRegist;

	public CBLSyncService(ILogger<CBLSyncService> logger,
		IHostApplicationLifetime appLifetime,
		ICBLRemoteDatabaseFactory remoteDBFactory, ICBLReplicatorFactory replicatorFactory,
		IOptionsMonitor<SyncSettings> syncSettingsOpt, IOptionsMonitor<HubServerSettings> optHubServer, ICBLSchemaConfig schemaCfg)
	{
		this.logger = logger;
		this.remoteDBFactory = remoteDBFactory;
		this.replicatorFactory = replicatorFactory;
		this.optSyncCfg = syncSettingsOpt;
		this.optHubServer = optHubServer;
		this.schemaCfg = schemaCfg;

		// Registering here means every replicator is stopped when the application begins stopping,
		// not only when Dispose is called.
		onStoppingRegist = appLifetime.ApplicationStopping.Register(DisposeContexts);
	}

	/// <summary>
	/// Returns true only for a primary client whose hub settings have a redundant server while this
	/// machine is not the primary server. Conflict resolution uses this to let the primary host's
	/// documents win.
	/// </summary>
	private bool IsRunningOnSecondaryServer(HubServerSettings sttg)
	{
		var syncSttg = optSyncCfg.CurrentValue;
		if (syncSttg.IsPrimaryClient == true &&
			sttg.HasRedundant() == true &&
			sttg.IsRunningOnPrimaryServer(Environment.MachineName) == false)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Calling this a second time is harmless, because the dictionary is cleared at the end and
	/// there is nothing left to iterate.
	/// </summary>
	private void DisposeContexts()
	{
		lock (contexts)
		{
			foreach (var (targetHost, ctx) in contexts)
			{
				// NotifyEnabled is switched off before Stop, so stopping a context that is about
				// to be disposed does not go through the status callbacks.
				ctx.replicator.NotifyEnabled = false;
				ctx.replicator.Stop();
				logger.LogInformation($"Data sync with '{ctx.replicator.HostName}' stopped.");

				ctx.Dispose();
			}
			contexts.Clear();
		}
	}

	/// <summary>
	/// This can follow an ApplicationStopping shutdown, because DisposeContexts then finds an empty
	/// dictionary.
	/// </summary>
	public void Dispose()
	{
		DisposeContexts();

		viewFilterRegist?.Dispose();

		onStoppingRegist.Dispose();
	}

	/// <param name="targetDbName">Target database name</param>
	public void Initialize(CBLDatabase localDB, string syncDocIdPrefix, string targetDbName)
	{
		this.localDB = localDB;
		this.syncDocIdPrefix = syncDocIdPrefix;
		this.targetDbName = targetDbName;
		// With a prefix of "sync:", the ids become "sync:info" and "sync:config".
		this.syncInfoDocId = $"{syncDocIdPrefix}info";
		this.syncConfigDocId = $"{syncDocIdPrefix}config";

		// The registered filter returns false only for the info document, which keeps the sync
		// bookkeeping out of view verification. Every other id passes.
		viewFilterRegist = localDB?.RegisterVerifyViewFilter((docId) =>
		{
			if (docId == syncInfoDocId) return false;
			return true;
		});
	}

	public string RemoteSyncConfigDocId => syncConfigDocId;

	/// <summary>
	/// This only acts when the process is the primary client and a TargetHost is configured. In
	/// every other case it returns at once and writes nothing.
	/// </summary>
	public async Task Initialize(CancellationToken stoppingToken)
	{
		var syncCfg = optSyncCfg.CurrentValue;

		if (syncCfg.IsPrimaryClient == true && string.IsNullOrEmpty(syncCfg.TargetHost) == false)
		{
			var remoteCfg = new CBLRemoteConfig
			{
				HostName = syncCfg.TargetHost,
				DbName = targetDbName
			};
			using (var remoteDB = remoteDBFactory.CreateRemoteDatabase(remoteCfg))
			{
				//Get target database
				logger.LogInformation("Initializing Sync target: " + remoteCfg.HostName);

				// Polls the target every 20 seconds until it returns a success status. Connection
				// exceptions are swallowed so the polling keeps going. Cancelling stoppingToken
				// ends the wait by throwing from Task.Delay.
				while (true)
				{
					try
					{
						using var resp =
										await remoteDB.GetDatabaseAsync().ConfigureAwait(false);
						if (resp.IsSuccessStatusCode == true) break;
					}
					catch (Exception)
					{
					}

					await Task.Delay(TimeSpan.FromSeconds(20), stoppingToken).ConfigureAwait(false);
				}
				logger.LogInformation($"Sync target found");

				//Check schema
				bool toUpdate = false;
				// A missing config document or missing versions leads to writing this service's
				// versions. A newer target is rejected. An equal target is left as it is. An older
				// target is updated when only a lesser component differs, or when the breaking
				// version differs and a takeover entry maps it. Otherwise it is rejected.
				var cfgDoc = await _GetTargetSyncConfigDoc(remoteDB).ConfigureAwait(false);
				if (cfgDoc?.versions == null)
				{
					logger.LogInformation("Target schema versions: empty");
					toUpdate = true;
				}
				else
				{
					logger.LogInformation("Target schema versions: " + cfgDoc.versions.ToDottedString());
					if (cfgDoc.versions.CompareTo(schemaCfg.Versions) > 0)
					{
						throw new EHubException(EHubError.Conflict, $"Target schema version is not compatible. ({cfgDoc.versions.ToDottedString()} > {schemaCfg.Versions.ToDottedString()})");
					}
					else if (cfgDoc.versions.CompareTo(schemaCfg.Versions) != 0)
					{
						if (cfgDoc.versions.BreakingVersion != schemaCfg.Versions.BreakingVersion)
						{
							// The search looks for a takeover entry whose breakingVer equals the
							// target's breaking version and whose taken breaking version equals
							// the local one. When nothing matches, or the set is null, toResolved
							// ends up null and a Conflict is thrown.
							var toResolved = schemaCfg.TakeoverBreakingVersionSet
								?.FirstOrDefault(x => x.breakingVer == cfgDoc.versions.BreakingVersion && x.taken.BreakingVersion == schemaCfg.Versions.BreakingVersion).taken;
							if (toResolved != null)
							{
								toUpdate = true;
							}
							else
							{
								throw new EHubException(EHubError.Conflict, $"Target schema breaking version is not compatible. ({cfgDoc.versions.ToDottedString()} != {schemaCfg.Versions.ToDottedString()})");
							}
						}
						else
						{
							// When the breaking versions are equal, a different migration version
							// is never migrated here. The versions must then differ in some other
							// component, and the target is stamped with the local versions.
							if (cfgDoc.versions.MigrationVersion != schemaCfg.Versions.MigrationVersion)
							{
								throw new EHubException(EHubError.Conflict, $"Target schema migration version is not compatible. ({cfgDoc.versions.ToDottedString()} != {schemaCfg.Versions.ToDottedString()})");
							}
							else
							{
								toUpdate = true;
							}
						}
					}
				}
				if (toUpdate == true)
				{
					logger.LogInformation("Update target schema versions: -> " + schemaCfg.Versions.ToDottedString());
					// When the target has no config document yet, a new one is created with the
					// configured config id before the versions are stored.
					cfgDoc ??= new SyncConfigDocument { id = syncConfigDocId };
					cfgDoc.versions = schemaCfg.Versions;
					await _PutTargetSyncConfigDoc(remoteDB, cfgDoc).ConfigureAwait(false);
				}
			}
		}
	}

	/// <summary>
	/// An HttpRequestException thrown by GetDocumentAs before it returns its task is rethrown as
	/// NotFound, carrying the socket error code when there is one. Any other exception passes
	/// through unchanged.
	/// </summary>
	private Task<SyncConfigDocument> _GetTargetSyncConfigDoc(ICBLRemoteDatabase remoteDB)
	{
		try
		{
			return remoteDB.GetDocumentAs<SyncConfigDocument>(syncConfigDocId);
		}
		catch (HttpRequestException e)
		{
			System.Net.Sockets.SocketError? socketErrorCode = null;
			if (e.InnerException is System.Net.Sockets.SocketException se)
			{
				socketErrorCode = se.SocketErrorCode;
			}
			throw new EHubException(EHubError.NotFound,
				$"Failed to connect to '{remoteDB.Config.HostName}': Error={socketErrorCode}");
		}
		catch
		{
			throw;
		}
	}

	private Task _PutTargetSyncConfigDoc(ICBLRemoteDatabase remoteDB, SyncConfigDocument syncCfgDoc)
	{
		return remoteDB.PutDocumentModel(syncConfigDocId, syncCfgDoc);
	}

	/// <summary>
	/// This is stricter than Initialize: the remote versions must equal the local versions exactly,
	/// and a missing document is NotFound. It returns the database info, whose server_uuid
	/// identifies the remote for reusing a context and for keeping pending counts.
	/// </summary>
	private async Task<CBLRemoteDatabaseInfo> _CheckCompatibility(CBLRemoteConfig remoteCfg)
	{
		using (var remoteDB = remoteDBFactory.CreateRemoteDatabase(remoteCfg))
		{
			var remoteSchemaVersions = await _GetTargetSyncConfigDoc(remoteDB).ConfigureAwait(false);
			if (remoteSchemaVersions?.versions == null)
			{
				throw new EHubException(EHubError.NotFound, "Target ('" + remoteCfg.HostName + "') schema version not found.");
			}
			if (remoteSchemaVersions.versions.CompareTo(schemaCfg.Versions) != 0)
			{
				throw new EHubException(EHubError.Conflict, "Target ('" + remoteCfg.HostName + "') schema version is not compatible.");
			}

			var remoteDbInf = await remoteDB.GetDatabaseAsync<CBLRemoteDatabaseInfo>().ConfigureAwait(false);

			return remoteDbInf;
		}
	}

	private SyncContext _CreateNewReplicator(CBLRemoteConfig remoteCfg, SyncContextParams param, CBLRemoteDatabaseInfo remoteDbInf)
	{
		var syncSttg = optSyncCfg.CurrentValue;

		var targetHost = remoteCfg.HostName;
		Context ctx;

		// Holds consecutive pulled changes that share one model type and operation. The buffer is
		// flushed when the type or operation changes, when the replicator marks the last change,
		// or when it reaches 20 entries.
		List<(Type, ChangeOperation, object formerModel, object model)> pullBuffer = new();

		// The operation is Create when only the new model exists, Update when both exist and
		// Delete when only the former one exists. The type comes from the former model, or from
		// the new one if there is no former model. With neither model the operation is null and
		// the change is not buffered.
		Func<object, object, (Type, ChangeOperation?)> toChangeInfo = (formerModel, model) =>
		{
			var type = (formerModel ?? model)?.GetType();
			if (model != null && formerModel == null) return (type, ChangeOperation.Create);
			if (model != null && formerModel != null) return (type, ChangeOperation.Update);
			if (model == null && formerModel != null) return (type, ChangeOperation.Delete);
			return (type, null);
		};

		// Type and operation come from the last entry, which by construction match all the others.
		// FormerModels is null for a Create batch and Models is null for a Delete batch. Three
		// buffered updates give two arrays of three entries each.
		Func<PulledDocumentsChange> toChange = () =>
		{
			var (type, chgOpe, formerModel, model) = pullBuffer.Last();
			return new PulledDocumentsChange
			{
				Type = type,
				Operation = chgOpe,
				FormerModels = formerModel == null ? null : pullBuffer.Select(x => x.formerModel).ToArray(),
				Models = model == null ? null : pullBuffer.Select(x => x.model).ToArray(),
			};
		};

		//現在保留中の総数を更新する
		var doc = _GetSyncDocument(targetHost, out var syncDoc, out var syncTarget);
		using (doc)
		{
			// The stored pending count is added to this remote's failed push or pull counts for
			// the directions being synced. Any positive total forces a checkpoint reset. Example:
			// a stored count of null, 2 pending pushes and 3 pending pulls gives 5 for PushAndPull
			// but 3 for Pull only.
			var remote = syncTarget?.remotes?.Find(x => x.remoteId == remoteDbInf.server_uuid);
			var pendingDocCount = syncTarget?.pendingDocCount ?? 0;
			if (param.SyncType.HasFlag(SyncType.Push))
			{
				pendingDocCount += remote?.pendingPushCount ?? 0;
			}
			if (param.SyncType.HasFlag(SyncType.Pull))
			{
				pendingDocCount += remote?.pendingPullCount ?? 0;
			}
			{
				// The default predicate is set only when the caller supplied none. It treats only
				// the two error codes marked below as related to failover.
				param.IsRelatedToFailover ??= (x) =>
				{
					if (x is CouchbaseNetworkException cne)
					{
						if (cne.Domain == CouchbaseLiteErrorType.CouchbaseLite && (int)cne.Error == 5003)//timeout
						{
							return true;
						}
					}
					else if (x is CouchbasePosixException cpe)
					{
						if (cpe.Domain == CouchbaseLiteErrorType.POSIX && cpe.Error == 108)//ECONNREFUSED(Network error)
						{
							return true;
						}
					}
					return false;
				};
			}
			ctx = new(logger, param, remoteDbInf.server_uuid);
			// A null SecondsToContinue leaves the context without an expiry, so SetupTimer later
			// creates no timer.
			ctx.SetExpiry(param.SecondsToContinue);

			CBLReplicatorConfig rCfg = new CBLReplicatorConfig()
			{
				Remote = remoteCfg,
				ResetCheckpoint = param.Reset || pendingDocCount > 0,
				Continuous = param.Continuous,
				SyncType = param.SyncType,
				RemoteDBUniqueID = remoteDbInf.server_uuid,
				Heartbeat = TimeSpan.FromSeconds(syncSttg.HeartbeatInterval ?? 10),
				QueuingPullDocs = syncSttg.QueuingPullDocs,
				MaxQueuingPullDocs = syncSttg.MaxQueuingPullDocs,
				QueuingDelay = syncSttg.QueuingDelay,
				RejectPullAfterStop = syncSttg.RejectPullAfterStop,
				Filter = (isPush, doc, toBeDeleted) =>
				{
					try
					{
						// The pulled config document is inspected before the prefix check below
						// rejects it. When its versions differ from the local ones, the expiry is
						// set to now, and the timer's 100 ms minimum stops the replicator almost
						// at once.
						if (isPush == false && doc.Id == syncConfigDocId)
						{
							//remote schema document
							var remoteSchemaVersions = doc.CBLDocToModel<SyncConfigDocument>();
							if ((remoteSchemaVersions?.versions?.CompareTo(schemaCfg.Versions) ?? 0) != 0)
							{
								logger.LogWarning("Sync target schema version changed: " + remoteSchemaVersions.versions.ToDottedString());
								ctx.DisposeTimer();
								ctx.SetExpiry(0);
								ctx.SetupTimer();
							}
						}
						// This check comes after the config inspection, so internal documents are
						// read there but never pushed or pulled.
						if (doc.Id.StartsWith(syncDocIdPrefix))
						{
							return false;
						}
						// Without a caller filter, every non-internal document is replicated. Any
						// exception, including one from the caller's filter, skips the document.
						return param.Filter?.Invoke(new SyncFilterParams
						{
							IsPush = isPush,
							DocId = doc.Id,
							IsToBeDeleted = toBeDeleted,
							GetModel = () =>
							{
								//Tombstone should not be deserialized using serializer.
								return toBeDeleted ? null : localDB.DocumentToModel(doc);
							},
						}) ?? true;
					}
					catch (Exception e)
					{
						logger.LogError(e, "An error occurred in Filter: " + doc.Id);
						return false;
					}
				},
				OnDocumentPushed = (docId, deleted) =>
				{
					// Every push notification is counted, whether or not a listener is attached.
					ctx.pushed++;
					if (param.OnDocumentsPushed != null)
					{
						var parm = new PushedDocumentsChange
						{
							DocId = docId,
							Deleted = deleted,
						};
						param.OnDocumentsPushed?.Invoke(parm);
					}
				},
				OnDocumentPulled = (formerModel, model, isLastChange) =>
				{
					try
					{
						// Example: two updates of type T followed by a create of the same type. On
						// the create, the two-entry Update batch is sent and cleared, then the
						// create is buffered and sent at once if isLastChange is set. The pulled
						// counter also counts changes that have no operation.
						var (type, chgOpe) = ((Type, ChangeOperation?))toChangeInfo(formerModel, model);
						ctx.pulled++;
						if (pullBuffer.Count > 0)
						{
							// 前の callback データから変更された場合は、前のデータを先に処理します
							var (type0, chgOpe0, _, _) = pullBuffer.Last();
							if (type0 != type || chgOpe0 != chgOpe)
							{
								param.OnDocumentsPulled?.Invoke(toChange());
								pullBuffer.Clear();
							}
						}
						if (chgOpe != null)
						{
							pullBuffer.Add((type, chgOpe.Value, formerModel, model));
							//一定量に達するか、一時的に無効になった場合にすぐに処理します
							if (isLastChange || pullBuffer.Count >= 20)
							{
								param.OnDocumentsPulled?.Invoke(toChange());
								pullBuffer.Clear();
							}
						}
					}
					catch (Exception e)
					{
						logger.LogError(e, $"An error occurred in OnDocumentChanged");
					}
				},
				OnStatusChanged = (status) =>
				{
					// movedToConnected is true only on the first move from Connecting to Busy or
					// Idle. If this replicator started with a reset checkpoint, the stored pending
					// counts that caused the reset are cleared. The patch returns false, so
					// OnSyncTargetChanged is not raised.
					var movedThisState = ctx.UpdateStatus(status, out bool movedToConnected);
					if (movedToConnected == true && ctx.replicator.ResetCheckpoint == true)
					{
						//state changed from offline/connecting to idle/busy
						_UpdateSyncTarget(targetHost, ctx, (syncTarget) =>
						{
							syncTarget.pendingDocCount = null;
							var remote = syncTarget.remotes?.Find(x => x.remoteId == remoteDbInf.server_uuid);
							if (remote != null)
							{
								if (param.SyncType.HasFlag(SyncType.Push))
								{
									remote.pendingPushCount = default;
								}
								if (param.SyncType.HasFlag(SyncType.Pull))
								{
									remote.pendingPullCount = default;
								}
							}
							return false;
						});
					}

					// movedThisState is null when UpdateStatus judged the status change too small
					// to record. In that case no listener call and no reconnect decision happens.
					if (movedThisState != null)
					{
						if (string.IsNullOrEmpty(movedThisState.error) == false)
						{
							var error = movedThisState.error;
							if (status.Error is CouchbaseException cbe)
							{
								//for debugging
								error += $" , CouchbaseException.Domain={cbe.Domain},Error={cbe.Error}";
							}
							logger.LogError("Data sync with '" + movedThisState.targetHost + "' error.\nState: " + movedThisState.state + "\nError: " + error);
						}
						param.OnSyncContextChanged?.Invoke(movedThisState, ChangeOperation.Update);

						// A reconnect is considered only after the first connection and while no
						// reconnect task is pending. A failover-related error recreates the
						// replicator without a reset. Going Idle without an error either moves a
						// pull-first context on to PushAndPull or, when failures are pending,
						// recreates it with a reset.
						if (ctx.connected == true && ctx.reconnectTask == null)
						{
							bool? resetReplicator = null;
							bool proceedFromPull = false;

							if (status.Error != null)
							{
								if (param.IsRelatedToFailover(status.Error) == true)
								{
									logger.LogWarning("Data sync with '" + movedThisState.targetHost + "' trying to reconnect.");
									resetReplicator = false;
								}
							}
							else if (movedThisState.state == SyncState.Idle)
							{
								// GetPullFirst true together with SyncType Pull marks the first
								// pull phase of a PushAndPull request, and reaching Idle means
								// that phase has finished.
								if (param.GetPullFirst() == true && param.SyncType == SyncType.Pull)
								{
									logger.LogTrace("Data sync with '" + movedThisState.targetHost + "' proceed to PushAndPull.");
									proceedFromPull = true;
								}
								if (ctx.pendingDocCount > 0)
								{
									//Reset checkpoint
									logger.LogWarning($"Data sync with '{movedThisState.targetHost}' trying to reset checkpoint.\nPending Count: {ctx.pendingDocCount}");
									resetReplicator = true;
								}
							}
							if (resetReplicator != null || proceedFromPull == true)
							{
								var reconnectTask = _ReconnectSyncContext(targetHost, ctx.param, resetReplicator ?? false, proceedFromPull);
								ctx.reconnectTask = reconnectTask;
								// The continuation runs only on a fault. It clears the field only
								// if it still points at this task, so later status changes can try
								// again.
								reconnectTask.ContinueWith(t =>
								{
									logger.LogError(t.Exception, $"Data sync with '{targetHost}' reconnect failed.");
									if (ctx.reconnectTask == t) ctx.reconnectTask = null;
								}, TaskContinuationOptions.OnlyOnFaulted);
							}
						}
					}
				},
				OnResolveConflict = (conflict) =>
				{
					// On a secondary hub server, the remote document wins for the primary host and
					// the local document wins for any other host. These cases bypass the caller's
					// resolver.
					var syncHubSttg = optHubServer.CurrentValue;
					if (IsRunningOnSecondaryServer(syncHubSttg))
					{
						var primary = syncHubSttg.GetPrimaryServer();
						if (string.Compare(targetHost, primary?.hostName, true) == 0)
						{
							conflict.Log("On secondary hub server, resolved by remote document.");
							return conflict.RemoteDocument;
						}
						else
						{
							//保存先サーバー一覧に怪しいサーバーが含まれているケースがあるためファイル納品が途中で中断されてしまう。そのケースのログとして出力している。
							conflict.Log("On secondary hub server, resolved by local document.");
							return conflict.LocalDocument;
						}
					}
					// Reference equality tells whether the caller returned the local or the remote
					// model, and the matching original document is returned. A different model is
					// converted to a new document. If the resolver throws, or if there is none,
					// the remote document wins.
					if (param.ResolveConflict != null)
					{
						try
						{
							var localModel = localDB.DocumentToModel(conflict.LocalDocument);
							var remoteModel = localDB.DocumentToModel(conflict.RemoteDocument);
							var resolvedModel = param.ResolveConflict(localModel, remoteModel);
							if (resolvedModel == localModel) return conflict.LocalDocument;
							if (resolvedModel == remoteModel) return conflict.RemoteDocument;
							return resolvedModel != null ? localDB.ModelToDocument(resolvedModel) : null;
						}
						catch (Exception e)
						{
							logger.LogError(e, $"An error occurred in OnResolvedConflict: Id=" + conflict.DocumentID);
							return conflict.RemoteDocument;
						}
					}
					conflict.Log("Resolved by remote document as default.");
					return conflict.RemoteDocument;
				},
				OnDocumentError = (err) =>
				{
					// Failed ids are added to the context counters and to the stored per-remote
					// pending counts. The next replicator created for this host adds those stored
					// counts to its pending total, and the context's own count triggers a reset
					// reconnect at the next Idle.
					if (err.IsPush == true)
					{
						ctx.failedToPush += err.DocumentIds.Length;
					}
					else
					{
						ctx.failedToPull += err.DocumentIds.Length;
					}
					ctx.pendingDocCount += err.DocumentIds.Length;

					_UpdateSyncTarget(targetHost, ctx, (syncTarget) =>
					{
						syncTarget.lastUpdated = DateTime.UtcNow;
						syncTarget.remotes ??= new List<SyncRemote>();
						var syncRemote = syncTarget.remotes.Find(x => x.remoteId == remoteDbInf.server_uuid);
						if (syncRemote == null)
						{
							syncTarget.remotes.Add(syncRemote = new SyncRemote { remoteId = remoteDbInf.server_uuid });
						}
						if (err.IsPush == true)
						{
							syncRemote.pendingPushCount = (syncRemote.pendingPushCount ?? 0) + err.DocumentIds.Length;
						}
						else
						{
							syncRemote.pendingPullCount = (syncRemote.pendingPullCount ?? 0) + err.DocumentIds.Length;
						}
						return false;
					});

					//for debugging
					var pp = err.IsPush ? "push" : "pull";
					// The log lists at most ten ids plus the last one. With 15 ids, ids 1 to 10
					// are shown, then "...", then id 15.
					var dd = string.Join(",", err.DocumentIds.Take(10));
					if (err.DocumentIds.Length > 10)
					{
						dd += ",...," + err.DocumentIds.Last();
					}
					logger.LogError(err.Error, $"Sync with '{targetHost}' {pp} error.\nId({err.DocumentIds.Length}): {dd}\n{err.Message}");
				},
			};
			ctx.replicator = replicatorFactory.CreateReplicator(localDB, rCfg);

			// The first snapshot is reported as Create before Start, so listeners see the context
			// before any status callback arrives.
			var st = ctx.SetStatus(ctx.replicator.Status);
			param.OnSyncContextChanged?.Invoke(st, ChangeOperation.Create);

			ctx.replicator.Start();

			logger.LogInformation(new StringBuilder()
				.AppendLine($"Data sync with '{targetHost}' started.")
				.AppendLine($"SyncType={param.SyncType}, ResetCheckpoint={ctx.replicator.ResetCheckpoint}, Continuous={ctx.replicator.Continuous}, Heartbeat={rCfg.Heartbeat?.TotalSeconds}, PullFirst={param.PullFirst}")
				.AppendLine($"RemoteId={rCfg.RemoteDBUniqueID}, RemoteSeq={remoteDbInf.update_seq}")
				.AppendLine($"pendingDocCount={syncTarget?.pendingDocCount}, pendingPushCount={remote?.pendingPushCount}, pendingPullCount={remote?.pendingPullCount}")
				.ToString());

			// Add would throw on an existing key. The caller holds the lock and has already
			// removed any context that it did not reuse.
			contexts.Add(targetHost, ctx);

			// The patch returns true, so OnSyncTargetChanged fires, with Create when this host had
			// no stored entry yet.
			_UpdateSyncTarget(targetHost, ctx, (syncTarget) =>
			{
				syncTarget.lastUpdated = DateTime.UtcNow;
				return true;
			});

			// The timer interval is worked out from the expiry set earlier, so the time spent
			// building and starting the replicator counts against it.
			ctx.SetupTimer();
			return st;
		}
	}

	/// <summary>
	/// The parameters are cloned, so the running context's parameters are not changed. The context
	/// type chosen here decides the sync type that _CreateSyncContextAsync gives a pull-first
	/// context.
	/// </summary>
	private Task _ReconnectSyncContext(string targetHost, SyncContextParams param, bool reset, bool proceedFromPull)
	{
		var param2 = (SyncContextParams)param.Clone();
		param2.Reset = reset;
		return _CreateSyncContextAsync(targetHost, param2, proceedFromPull ? CreateContextType.ProceedFromPull : CreateContextType.Recovery);
	}

	/// <summary>
	/// When PullFirst is unset on a PushAndPull request, it comes from PullFirstDefault, or true if
	/// that is unset too. The first replicator then runs Pull only. Setting PullFirst true for any
	/// other sync type is rejected.
	/// </summary>
	public Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param)
	{
		var syncSttg = optSyncCfg.CurrentValue;
		if (param.PullFirst == null)
		{
			if (param.SyncType == SyncType.PushAndPull)
			{
				param.PullFirst = syncSttg.PullFirstDefault ?? true;
			}
		}
		else if (param.PullFirst == true && param.SyncType != SyncType.PushAndPull)
		{
			throw new EHubException(EHubError.InvalidArg, "pullFirst can only be true when SyncType is PushAndPull.");
		}
		return _CreateSyncContextAsync(targetHost, param, CreateContextType.ByAPI);
	}

	private async Task<SyncContext> _CreateSyncContextAsync(string targetHost, SyncContextParams param, CreateContextType ctxType)
	{
		//context の再利用は localDbがopen済みであることが前提

		if (string.IsNullOrEmpty(targetHost))
		{
			throw new EHubException(EHubError.InvalidArg, "Target host not provided");
		}

		var remoteCfg = new CBLRemoteConfig
		{
			HostName = targetHost,
			DbName = targetDbName
		};
		// Compatibility is checked before taking the lock, because an await cannot be placed
		// inside a lock block.
		var remDbInf = await _CheckCompatibility(remoteCfg).ConfigureAwait(false);
		SyncContext st = null;
		lock (contexts)
		{
			//between multiple contexts, not enough consideration
			if (contexts.TryGetValue(targetHost, out var ctx))
			{
				bool fl = false;
				// A context is reused only when the remote server uuid and the pull-first flag are
				// unchanged, the replicator is Connecting, Idle or Busy, the continuous flag and
				// sync type match, and no reset is requested.
				if (ctx.serverUuid == remDbInf.server_uuid &&
					ctx.param.GetPullFirst() == param.GetPullFirst())
				{
					//remote is same, to be able to reuse
					if (param.GetPullFirst() == true)
					{
						// For pull-first contexts, an API call keeps the running phase's sync
						// type, Recovery restarts with Pull, and ProceedFromPull switches to
						// PushAndPull. In the last case the old context's type is Pull, so the
						// types differ and a new PushAndPull replicator replaces it.
						if (ctxType == CreateContextType.ByAPI)
						{
							param.SyncType = ctx.param.SyncType;
						}
						else if (ctxType == CreateContextType.Recovery)
						{
							param.SyncType = SyncType.Pull;
						}
						else if (ctxType == CreateContextType.ProceedFromPull)
						{
							param.SyncType = SyncType.PushAndPull;
						}
					}
					var status = ctx.replicator.Status;
					if (status.Activity == ReplicatorActivityLevel.Connecting ||
						status.Activity == ReplicatorActivityLevel.Idle ||
						status.Activity == ReplicatorActivityLevel.Busy)
					{
						//Connecting/Idle/Busy
						if (ctx.replicator.Continuous == param.Continuous &&
							ctx.param.SyncType == param.SyncType &&
							param.Reset == false)
						{
							fl = true;//reuse only if the attributes are same
						}
					}
				}
				else
				{
					//remote has been switched => force as pullFirst
					if (param.GetPullFirst() == true)
					{
						// A different server uuid means a different remote database, so a
						// pull-first request begins again with the Pull phase.
						param.SyncType = SyncType.Pull;
					}
				}
				if (fl == true)
				{
					// On reuse, the expiry timer is restarted with the new SecondsToContinue, and
					// listeners get an Update snapshot.
					ctx.DisposeTimer();
					ctx.SetExpiry(param.SecondsToContinue);
					st = ctx.NewSyncContext();
					ctx.param.OnSyncContextChanged?.Invoke(st, ChangeOperation.Update);
					ctx.SetupTimer();
				}
				else
				{
					// The old context is removed, stopped, reported as Delete and disposed before
					// _CreateNewReplicator adds its replacement under the same key.
					contexts.Remove(targetHost);
					ctx.replicator.Stop();
					logger.LogInformation($"Data sync with '{targetHost}' stopped.");

					var stopped = ctx.SetStatus(ctx.replicator.Status);
					ctx.param.OnSyncContextChanged?.Invoke(stopped, ChangeOperation.Delete);

					ctx.Dispose();
				}
			}
			else
			{
				//new
				if (param.GetPullFirst() == true)
				{
					param.SyncType = SyncType.Pull;
				}
			}
			st ??= _CreateNewReplicator(remoteCfg, param, remDbInf);
		}
		return st;
	}

	public SyncContext DeleteSyncContext(string targetHost)
	{
		SyncContext st = null;
		lock (contexts)
		{
			// An unknown host throws NotFound. Otherwise the stored target's timestamp is updated,
			// and the removed context's parameters provide the OnSyncTargetChanged listener.
			if (contexts.Remove(targetHost, out var ctx) == false)
			{
				throw new EHubException(EHubError.NotFound, "SyncContext not exist");
			}
			ctx.replicator.Stop();
			logger.LogInformation($"Data sync with '{targetHost}' stopped and SyncContext deleted.");

			st = ctx.SetStatus(ctx.replicator.Status);
			ctx.param.OnSyncContextChanged?.Invoke(st, ChangeOperation.Delete);

			ctx.Dispose();
			_UpdateSyncTarget(targetHost, ctx, (syncTarget) =>
			{
				syncTarget.lastUpdated = DateTime.UtcNow;
				return true;
			});
		}
		return st;
	}

	public SyncContext GetSyncContext(string targetHost)
	{
		SyncContext st = null;
		lock (contexts)
		{
			// This compares case-insensitively, like the dictionary's comparer, and returns a
			// snapshot rather than the live context.
			var sts = contexts.Where(x => string.Compare(x.Key, targetHost, true) == 0)
				.Select(x => x.Value.NewSyncContext()).ToList();
			if (sts.Count == 0)
			{
				throw new EHubException(EHubError.NotFound, "SyncContext not exist");
			}
			st = sts[0];
		}
		return st;
	}

	public List<SyncContext> EnumSyncContexts()
	{
		lock (contexts)
		{
			return contexts.Select(x => x.Value.NewSyncContext()).ToList();
		}
	}

	/// <summary>
	/// Throws NotFound when the info document is missing or has no entry for the host.
	/// </summary>
	public SyncTarget GetSyncTarget(string targetHost)
	{
		using var doc = _GetSyncDocument(targetHost, out _, out var syncTarget);
		if (syncTarget == null)
		{
			throw new EHubException(EHubError.NotFound, "SyncTarget not exist");
		}
		return syncTarget;
	}

	/// <summary>
	/// Returns an empty list when the info document or its target list is missing.
	/// </summary>
	public List<SyncTarget> EnumSyncTargets()
	{
		using var doc = localDB.GetDocument(syncInfoDocId);
		var syncDoc = doc?.CBLDocToModel<SyncDocument>();
		return syncDoc?.targets ?? Enumerable.Empty<SyncTarget>().ToList();
	}

	/// <summary>
	/// The caller must dispose the returned document. It is null when no info document is stored,
	/// and both out values are then null. An empty host name is rejected.
	/// </summary>
	private Document _GetSyncDocument(string targetHost, out SyncDocument syncDoc, out SyncTarget syncTarget)
	{
		if (string.IsNullOrEmpty(targetHost))
		{
			throw new EHubException(EHubError.InvalidArg, "Invalid host name.");
		}

		var doc = localDB.GetDocument(syncInfoDocId);
		if (doc != null)
		{
			syncDoc = doc.CBLDocToModel<SyncDocument>();
			syncTarget = syncDoc.targets?.Find(x => string.Compare(x.targetHost, targetHost, true) == 0);
		}
		else
		{
			syncDoc = null;
			syncTarget = null;
		}
		return doc;
	}

	/// <summary>
	/// Always returns models that are not null. It adds a target entry if one is missing and
	/// reports Create in that case. The returned document is still null when nothing has been
	/// stored yet.
	/// </summary>
	private Document _GetOrNewSyncDocument(string targetHost,
		out SyncDocument syncDoc, out SyncTarget syncTarget, out ChangeOperation chgOpe)
	{
		var doc = localDB.GetDocument(syncInfoDocId);
		syncDoc = doc?.CBLDocToModel<SyncDocument>() ?? new SyncDocument();
		chgOpe = ChangeOperation.Update;
		syncDoc.targets ??= new List<SyncTarget>();
		syncTarget = syncDoc.targets.Find(x => string.Compare(x.targetHost, targetHost, true) == 0);
		if (syncTarget == null)
		{
			syncTarget = new SyncTarget { targetHost = targetHost };
			syncDoc.targets.Add(syncTarget);
			chgOpe = ChangeOperation.Create;
		}
		return doc;
	}

	/// <summary>
	/// Each pass reads the info document again, applies the patch and saves with FailOnConflict. It
	/// repeats until a save succeeds, so the patch may run more than once and must give the same
	/// result on fresh state. The listener fires only after a successful save and only when the
	/// patch returned true.
	/// </summary>
	private void _UpdateSyncTarget(string targetHost, Context ctx, Func<SyncTarget, bool> patch)
	{
		while (true)
		{
			//GetDocumentも再試行で変わるの注意
			var doc = _GetOrNewSyncDocument(targetHost, out var syncDoc, out var syncTarget, out var chgOpe);
			using (doc)
			{
				var fl = patch(syncTarget);
				// When no info document is stored yet, a new mutable document with the info id is
				// created.
				var mdoc = syncDoc.ToCBLDocument(doc?.ToMutable() ?? new MutableDocument(syncInfoDocId));
				using (mdoc)
				{
					if (localDB.SaveDocumentNotThrow(mdoc, ConcurrencyControl.FailOnConflict))
					{
						if (fl == true)
						{
							ctx.param.OnSyncTargetChanged?.Invoke(syncTarget, chgOpe);
						}
						break;
					}
				}
			}
		}
	}

	#region Inner classes

	/// <summary>
	/// SyncTargetHostごとにCBLReplicator、SyncContextをキャッシュする。
	/// Timeout/Dehydratedに備え、TargetHostごとにSyncsContext、CBLReplicatorを生成する。CBLDBInstanceは、CBLDBのOpen状態を伴うためシングルトンである必要がある。
	/// </summary>
	private class Context : IDisposable
	{
		private readonly ILogger<CBLSyncService> logger;

		/// <summary>
		/// クライアントが接続する同期対象
		/// </summary>
		public ICBLReplicator replicator;

		/// <summary>
		/// 継続同期リクエスト時のパラメータを記録しておく
		/// </summary>
		public SyncContextParams param;

		/// <summary>
		/// Contextの存続期限
		/// </summary>
		public DateTime? expiry;

		/// <summary>
		/// The timer is one-shot: its Elapsed handler stops it before stopping the replicator.
		/// </summary>
		public System.Timers.Timer timer;

		/// <summary>
		/// 状態遷移が起きたときの最終状態
		/// </summary>
		public CBLReplicatorStatus lastStatus;

		/// <summary>
		/// 最終状態の時刻
		/// </summary>
		public DateTime? lastTime;

		/// <summary>
		/// 状態遷移時最終更新時刻
		/// </summary>
		public DateTime? modified;

		public long pulled;
		public long pushed;

		public long failedToPull;

		public long failedToPush;

		/// <summary>
		/// Counts failed documents in this context. A positive value when the replicator reaches
		/// Idle triggers a reconnect with a checkpoint reset.
		/// </summary>
		public long pendingDocCount;

		/// <summary>
		/// Set once, on the first move from Connecting to Busy or Idle, and never cleared
		/// afterwards.
		/// </summary>
		public bool connected;

		public string serverUuid;
		/// <summary>
		/// Holds a pending reconnect. While it is not null, status callbacks start no further
		/// reconnect.
		/// </summary>
		public Task reconnectTask;

		public Context(ILogger<CBLSyncService> logger,
			SyncContextParams param, string serverUuid)
		{
			this.logger = logger;
			this.param = param;
			this.serverUuid = serverUuid;
		}

		public void Dispose()
		{
			DisposeTimer();
			replicator?.Dispose();
		}
		/// <summary>
		/// Zero makes the context expire now. Null removes the expiry. Both cases also update the
		/// modified time.
		/// </summary>
		public void SetExpiry(int? seconds)
		{
			if (seconds != null)
			{
				expiry = DateTime.UtcNow + TimeSpan.FromSeconds(seconds.Value);
			}
			else
			{
				expiry = null;
			}
			modified = DateTime.UtcNow;
		}
		/// <summary>
		/// The interval is never below 100 ms. An expiry 30 seconds away gives 30000 ms, and one
		/// already past gives 100 ms. Callers dispose any earlier timer first, because this
		/// overwrites the field. Expiry stops only the replicator, and the context stays
		/// registered.
		/// </summary>
		public void SetupTimer()
		{
			if (expiry != null)
			{
				timer = new System.Timers.Timer();
				timer.Interval = Math.Max(100, (expiry.Value - DateTime.UtcNow).TotalMilliseconds);
				timer.Elapsed += (object sender, ElapsedEventArgs e) =>
				{
					timer.Stop();
					replicator.Stop();
					logger.LogWarning($"Data sync with '{replicator.HostName}' expired.");
				};
				timer.Start();
			}
		}
		public void DisposeTimer()
		{
			if (timer != null)
			{
				timer.Stop();
				timer.Dispose();
				timer = null;
			}
		}
		/// <summary>
		/// Failure counters of zero are reported as null. The replicator and lastStatus must
		/// already be set.
		/// </summary>
		public SyncContext NewSyncContext()
		{
			var st = new SyncContext
			{
				targetHost = replicator.HostName,
				expiry = expiry,
				state = lastStatus.Activity.ToSyncState(),
				error = lastStatus.Error?.ToString(),
				completed = (long)lastStatus.Completed,
				total = (long)lastStatus.Total,
				continuous = param.Continuous,
				type = param.SyncType,
				pulled = pulled,
				pushed = pushed,
				failedToPull = failedToPull != 0 ? failedToPull : null,
				failedToPush = failedToPush != 0 ? failedToPush : null,
				modified = modified,
			};
			return st;
		}
		public SyncContext SetStatus(CBLReplicatorStatus status)
		{
			lastStatus = status;
			lastTime = DateTime.UtcNow;
			modified = DateTime.UtcNow;
			var ret = NewSyncContext();
			return ret;
		}
		/// <summary>
		/// A status is recorded when it is the first one, when the activity changes, when it
		/// carries an error, or when it stays Busy for at least 500 ms after the last record. Busy
		/// updates at 200 and 400 ms are dropped, and one at 600 ms is recorded. The connection
		/// check reads the previous status before it is replaced.
		/// </summary>
		public SyncContext UpdateStatus(CBLReplicatorStatus status, out bool movedToConnected)
		{
			movedToConnected = false;
			if (connected == false && lastStatus.Activity == ReplicatorActivityLevel.Connecting)
			{
				if (status.Activity == ReplicatorActivityLevel.Busy || status.Activity == ReplicatorActivityLevel.Idle)
				{
					connected = true;
					movedToConnected = true;
				}
			}

			bool changed = false;
			if (lastTime == null)
			{
				changed = true;
			}
			else if (lastStatus.Activity != status.Activity ||
				status.Error != null)
			{
				changed = true;
			}
			else if (lastStatus.Activity == ReplicatorActivityLevel.Busy)
			{
				bool isFirst = (DateTime.UtcNow - lastTime.Value).TotalMilliseconds >= 500;
				if (isFirst)
				{
					changed = true;
				}
			}

			if (changed == false) return null;
			return SetStatus(status);
		}
	}

	#endregion

	/// <summary>
	/// ByAPI comes from public calls. Recovery and ProceedFromPull come from reconnects scheduled
	/// by status callbacks.
	/// </summary>
	private enum CreateContextType
	{
		ByAPI,
		Recovery,
		ProceedFromPull,
	}

}//class
