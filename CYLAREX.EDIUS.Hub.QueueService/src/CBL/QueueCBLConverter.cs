/*
 * Maps a Queue model to and from a Couchbase Lite dictionary. SetModel tags the document with
 * docType Queue and writes each field under its property name, and GetModel rebuilds a Queue from
 * those same keys. Nested schemas go through the list helpers with the shared context.
 */
using System.Collections.Generic;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
	public class QueueCBLConverter : IIDRevHolderCBLConverter<Queue>
	{
		public QueueCBLConverter()
		{
			SetModel = (dict, m, _, ctx) => dict
				.SetEnum("docType", QueueDocType.Queue)
				.SetOrRemove(nameof(m.name), m?.name)
				.SetOrRemove(nameof(m.created), m?.created)
				.SetOrRemove(nameof(m.modified), m?.modified)
				.SetOrRemove(nameof(m.daysKeepHistory), m?.daysKeepHistory)
				.SetOrRemove(nameof(m.schemaVersion), m?.schemaVersion)
				.SetOrRemoveList(nameof(m.schemas), m?.schemas, ctx);

			GetModel = (dict, ctx) => new Queue()
			{
				name = dict.GetString(nameof(Queue.name)),
				created = dict.GetNullableDateTime(nameof(Queue.created)),
				modified = dict.GetNullableDateTime(nameof(Queue.modified)),
				daysKeepHistory = dict.GetInt(nameof(Queue.daysKeepHistory)),
				schemaVersion = dict.GetInt(nameof(Queue.schemaVersion)),
				schemas = dict.GetModelList<QueueSchema>(nameof(Queue.schemas), ctx),
			};
		}
	}
}
