/*
 * Maps SyncRemote to and from a Couchbase Lite dictionary: remoteId as a string, and the pending
 * pull and push counts as optional numbers.
 */
using System.Text;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.CBL;

public class SyncRemoteCBLConverter : CBLConverter<SyncRemote>
{
	public SyncRemoteCBLConverter()
	{
		// remoteId is written through a plain setter. The two counts go through SetOrRemove
		// instead and are read back with GetNullableLong, matching the nullable count members.
		SetModel =	(dict, m, _, ctx) => dict.SetString(nameof(m.remoteId), m.remoteId)
											.SetOrRemove(nameof(m.pendingPullCount), m.pendingPullCount)
											.SetOrRemove(nameof(m.pendingPushCount), m.pendingPushCount);


		GetModel =	(dict, ctx) => new()
									{
											remoteId = dict.GetString(nameof(SyncRemote.remoteId)),
											pendingPullCount = dict.GetNullableLong(nameof(SyncRemote.pendingPullCount)),
											pendingPushCount = dict.GetNullableLong(nameof(SyncRemote.pendingPushCount))

									};
	}
}
