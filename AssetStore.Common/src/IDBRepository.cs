/*
 * Gives direct database access with results returned as JsonElement. It covers a named query run
 * with an index and a statement, a single document read by id, and blob compaction. All three
 * calls take a cancellation token.
 */
using System.Threading.Tasks;
using System.Text.Json;
using System.Threading;
using System.Buffers;


using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
	/// <summary>
	/// データベース管理のインターフェース
	/// </summary>
	public interface IDBRepository
	{
		Task<JsonElement>   Query(string name, string index, string statement, CancellationToken cancellation = default);
		Task<JsonElement>   GetJson(string docId, CancellationToken cancellation = default);
		Task                BlobCompaction(CancellationToken cancellation = default);
	}
}
