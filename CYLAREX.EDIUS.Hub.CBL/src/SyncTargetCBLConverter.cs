/*
 * Converts a SyncTarget to and from a Couchbase Lite dictionary, writing the host string, optional
 * last-update time and pending document count, and the remotes list, with the same ctx passed
 * along for nested remotes.
 */
using System.Text;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.CBL;

public class SyncTargetCBLConverter : CBLConverter<SyncTarget>
{
	public SyncTargetCBLConverter()
	{
		// Null optional values remove their keys instead of storing null, so reading back yields
		// null for a missing field.
		SetModel =	(dict, m, _, ctx) => dict.SetString(nameof(m.targetHost), m.targetHost)
											.SetOrRemove(nameof(m.lastUpdated), m.lastUpdated)
											.SetOrRemove(nameof(m.pendingDocCount), m.pendingDocCount)
											.SetOrRemoveList(nameof(m.remotes), m.remotes, ctx);

		// Reading mirrors the writer key for key, using nullable getters for lastUpdated and
		// pendingDocCount and rebuilding remotes as a list of SyncRemote models.
		GetModel =	(dict, ctx) => new()
									{
											targetHost = dict.GetString(nameof(SyncTarget.targetHost)),
											lastUpdated = dict.GetNullableDateTime(nameof(SyncTarget.lastUpdated)),
											pendingDocCount = dict.GetNullableLong(nameof(SyncTarget.pendingDocCount)),
											remotes = dict.GetModelList<SyncRemote>(nameof(SyncTarget.remotes), ctx),
									};
	}
}
