/*
 * Converts a QueueJobLog, which holds a state and a message, to and from a dictionary; reading an
 * entry with no state throws at .Value.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
	public class QueueJobLogCBLConverter : CBLConverter<QueueJobLog>
	{
		public QueueJobLogCBLConverter()
		{
			SetModel = (dict, m, _, ctx) => dict
				.SetOrRemoveEnum(nameof(m.state), m?.state)
				.SetOrRemove(nameof(m.message), m?.message);

			GetModel = (dict, ctx) => new QueueJobLog()
			{
				state = dict.GetNullableEnum<QueueJobState>(nameof(QueueJobLog.state)).Value,
				message = dict.GetString(nameof(QueueJobLog.message)),
			};
		}
	}
}
