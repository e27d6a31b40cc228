/*
 * Maps a SyncConfigDocument to and from a Couchbase Lite dictionary: writing stamps the SyncConfig
 * docType and nests versions, passing null when versions is null; reading rebuilds only versions
 * as DBSchemaVersions.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.CBL;

public class SyncConfigDocumentCBLConverter : IIDRevHolderCBLConverter<SyncConfigDocument>
{
	public SyncConfigDocumentCBLConverter()
	{
		SetModel =	(dict, m, _, ctx) =>
					dict.SetEnum("docType", DocType.SyncConfig).
						 SetOrRemove(nameof(m.versions), m.versions?.ToCBLDictionary(ctx));

		GetModel =	(dict, ctx) => new()
									{
											versions = dict.GetModel<DBSchemaVersions>(nameof(SyncConfigDocument.versions), ctx),
									};
	}
}
