/*
 * Converts SyncDocument to and from Couchbase Lite. Each write tags the document with docType
 * SyncInfo and stores its targets list under the targets key. On both paths, ctx is passed on so
 * the list items can be converted.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.CBL;

public class SyncDocumentCBLConverter : IIDRevHolderCBLConverter<SyncDocument>
{
	public SyncDocumentCBLConverter()
	{

		SetModel =	(dict, m, _, ctx) =>
					dict.SetEnum("docType", DocType.SyncInfo).
					SetOrRemoveList(nameof(SyncDocument.targets), m.targets, ctx);

		GetModel =	(dict, ctx) => new()
									{
											targets = dict.GetModelList<SyncTarget>(nameof(SyncDocument.targets), ctx),
									};
	}
}
