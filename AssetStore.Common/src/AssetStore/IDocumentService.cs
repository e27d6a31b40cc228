/*
 * Declares the generic per-document service for any asset document type T, with relation holding
 * inherited. It covers create, existence check, get, update, patch and delete by id.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;

using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	/// <summary>
	/// ドキュメントサービスのインターフェース
	/// </summary>
	public interface IDocumentService<T> : IRelationHolderService where T : class, IAssetDocument
	{
		Task<T?>        CreateDocument(T model, UpdateDocumentOptions updOpt);
		Task<bool>      ExistDocument(string docId);
		Task<T?>        GetDocument(string docId, GetDocumentOptions getOpt);
		/// <summary>
		/// Update returns the saved document and a created flag, so the same call can report that a
		/// document was created.
		/// </summary>
		Task<(T, bool created)> UpdateDocument(T model, UpdateDocumentOptions updOpt);
		/// <summary>
		/// Patching needs the document's current revision and a JSON patch element.
		/// </summary>
		Task<T?>        PatchDocument(string docId, string docRev, JsonElement patch, UpdateDocumentOptions updOpt);
		Task            DeleteDocument(string docId, CancellationToken cancellation = default);
	}
}
