/*
 * Maps a QueueJob to and from a Couchbase Lite dictionary and tags it with docType QueueJob. Keys
 * come from nameof, so renaming a property changes the stored key. Progress and logs are nested
 * models converted with the shared context, and contents is stored as a JSON element.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
	public class QueueJobCBLConverter : IIDRevHolderCBLConverter<QueueJob>
	{
		public QueueJobCBLConverter()
		{
			SetModel = (dict, m, _, ctx) => dict
				.SetEnum("docType", QueueDocType.QueueJob)
				.SetOrRemove(nameof(m.name), m?.name)
				.SetOrRemove(nameof(m.created), m?.created)
				.SetOrRemove(nameof(m.modified), m?.modified)
				.SetOrRemove(nameof(m.finished), m?.finished)
				.SetOrRemoveEnum(nameof(m.state), m?.state)
				.SetOrRemove(nameof(m.owner), m?.owner)
				.SetOrRemove(nameof(m.processBy), m?.processBy)
				.SetOrRemove(nameof(m.progress), m?.progress?.ToCBLDictionary(ctx))
				.SetOrRemoveList(nameof(m.logs), m?.logs, ctx)
				.SetJsonElement(nameof(m.contents), m?.contents);

			GetModel = (dict, ctx) => new QueueJob()
			{
				name = dict.GetString(nameof(QueueJob.name)),
				created = dict.GetNullableDateTime(nameof(QueueJob.created)),
				modified = dict.GetNullableDateTime(nameof(QueueJob.modified)),
				finished = dict.GetNullableDateTime(nameof(QueueJob.finished)),
				state = dict.GetNullableEnum<QueueJobState>(nameof(QueueJob.state)).Value,
				owner = dict.GetString(nameof(QueueJob.owner)),
				processBy = dict.GetString(nameof(QueueJob.processBy)),
				progress = dict.GetModel<Fraction>(nameof(QueueJob.progress), ctx),
				logs = dict.GetModelList<QueueJobLog>(nameof(QueueJob.logs), ctx),
				contents = dict.GetJsonElement(nameof(QueueJob.contents)),
			};
		}
	}
}
