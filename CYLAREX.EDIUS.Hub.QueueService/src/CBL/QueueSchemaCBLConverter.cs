/*
 * Converts a QueueSchema to and from a dictionary, recursing through properties as a list of child
 * QueueSchema entries that use the same context.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
	public class QueueSchemaCBLConverter : CBLConverter<QueueSchema>
	{
		public QueueSchemaCBLConverter()
		{
			SetModel = (dict, m, _, ctx) => dict
				.SetOrRemove(nameof(m.key), m?.key)
				.SetOrRemoveEnum(nameof(m.type), m?.type)
				.SetOrRemove(nameof(m.required), m?.required)
				.SetOrRemove(nameof(m.indexing), m?.indexing)
				.SetOrRemoveList(nameof(m.properties), m?.properties, ctx);

			GetModel = (dict, ctx) => new QueueSchema()
			{
				key = dict.GetString(nameof(QueueSchema.key)),
				type = dict.GetNullableEnum<QueueJobDataType>(nameof(QueueSchema.type)).Value,
				required = dict.GetBoolean(nameof(QueueSchema.required)),
				indexing = dict.GetBoolean(nameof(QueueSchema.indexing)),
				properties = dict.GetModelList<QueueSchema>(nameof(QueueSchema.properties), ctx),
			};
		}
	}
}
