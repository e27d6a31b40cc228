/*
 * Stores, changes and searches the documents of one named queue in a Couchbase Lite database.
 * QueueJobRepository is a thin front over a QueueJobRepositoryCore, which holds the database,
 * clock, queue name and schemas and does the get, create, update, patch, delete and query work.
 * Writes go through CBLQueueJobRepoBatchContext. InBatchItem runs the caller's action on a
 * thread-pool task inside one database batch. The context passes each call to the core with the
 * batch handle and a modified stamp taken once per batch. Disposing the front disposes the core,
 * which disposes the shared database.
 */
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.Extensions.Logging;

using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.CBL.Query;

namespace CYLAREX.EDIUS.Hub.CBL
{
	public class QueueJobRepository : IQueueJobRepository, IDBProvider
	{
		private readonly ILogger _logger;

		/// <summary>
		/// Owns the database through the core, so Dispose here releases the database for every
		/// holder of GetDB.
		/// </summary>
		protected QueueJobRepositoryCore _core;

		public QueueJobRepository(ILogger logger
			, CBLDatabase database
			, IDateTimeService dateTimeService
			, string queueName, List<CYLAREX.EDIUS.Hub.Models.QueueSchema> schemas)
		{
			_logger = logger;
			_core = new(logger, database, dateTimeService, queueName, schemas);
		}

		public void Dispose()
		{
			_core.Dispose();
		}

		public CBLDatabase GetDB()
		{
			return (_core.DB);
		}

		public string GetQueueName()
		{
			return (_core.QueueName);
		}

		public IEnumerable<CYLAREX.EDIUS.Hub.Models.QueueSchema> GetSchemas()
		{
			return (_core.Schemas);
		}

		/// <summary>
		/// Each call gets its own batch context, so batches run in parallel never share a batch
		/// handle or stamp.
		/// </summary>
		public Task InBatchItem(Action<IBatchContext> action)
		{
			CBLQueueJobRepoBatchContext context = new(_core);

			return Task.Run(() =>
			{
				context.InBatch(action);
			});
		}
	}

	public class QueueJobRepositoryCore : IDisposable
	{
		protected readonly ILogger _logger;

		protected CBLDatabase _database;
		protected IDateTimeService _dateTimeService;

		protected string _queueName;
		protected List<CYLAREX.EDIUS.Hub.Models.QueueSchema> _schemas;

		public QueueJobRepositoryCore(ILogger logger
			, CBLDatabase database, IDateTimeService dateTimeService, string queueName
			, List<CYLAREX.EDIUS.Hub.Models.QueueSchema> schemas)
		{
            _logger = logger;
			_database = database;
			_dateTimeService = dateTimeService;

			_queueName = queueName;
			_schemas = schemas;
		}

		public string QueueName { get { return _queueName; } }

		public List<CYLAREX.EDIUS.Hub.Models.QueueSchema> Schemas { get { return _schemas; } }

		public CBLDatabase DB { get { return _database; } }

		public IDateTimeService DateTimeService { get { return _dateTimeService; } }

		public void Dispose()
		{
			_database?.Dispose();
		}

		/// <summary>
		/// A null or empty id throws Param. A missing document returns (null, default) when
		/// allowNotFound is set and throws NoData otherwise. The caller owns the returned Document,
		/// as the using blocks below show.
		/// </summary>
		public (Couchbase.Lite.Document? Doc, T model) GetDocument<T>(string docId, bool allowNotFound)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			if (string.IsNullOrEmpty(docId))
				throw new EHubException(EHubError.Param);

			var doc = _database.GetDocument(docId);
			if (doc == null)
			{
				if (allowNotFound)
					return (null, default(T));

				throw new EHubException(EHubError.NoData);
			}

			var retModel = doc.CBLDocToModel<T>();

			return (doc, retModel);
		}

		public (CBLRepoOperationResult, T) CreateDocument<T>(ICBLBatchContext context, T model)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			// Created and modified get the same instant. The id and rev are filled in only after
			// the save, through the callback in _SaveDocument.
			model.modified = model.created = _dateTimeService!.UtcNow;
			var muDoc = model.ToCBLDocument();

			var retVal = _SaveDocument(context, muDoc, null, model);

			return (retVal.Item1, model);
		}

		/// <summary>
		/// The batch context does the save, and the callback copies the saved id and revision back
		/// into model. The result holds success and the document's sequence. The second item is
		/// formerModel, which is null for a create; CreateDocument returns model instead.
		/// </summary>
		private (CBLRepoOperationResult, T) _SaveDocument<T>(ICBLBatchContext context
			, Couchbase.Lite.MutableDocument muDoc, T? formerModel, T model
			)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			context.Save(muDoc, formerModel, model, (_) =>
			{
				model.id = muDoc.Id;
				model.rev = muDoc.RevisionID;
			});

			return (new(true, muDoc.Sequence), formerModel);
		}

		public (CBLRepoOperationResult, T)
			DeleteDocument<T>(ICBLBatchContext context, string docId)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			// With allowNotFound false, a missing id throws NoData, so dbDoc is non-null below.
			var (dbDoc, model) = GetDocument<T>(docId, false);
			using (dbDoc)
			{
				var retVal = DeleteDocument(context, dbDoc, model);
				return (retVal, model);
			}
		}

		public CBLRepoOperationResult DeleteDocument<T>(ICBLBatchContext context
			, Couchbase.Lite.Document dbDoc, T model)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			if (dbDoc == null)
				throw new ArgumentException();

			context.Delete(dbDoc, model);
			return new(true, dbDoc.Sequence);
		}

		public (CBLRepoOperationResult, T)
			UpdateDocument<T>(ICBLBatchContext context, DateTime ctxModified, Couchbase.Lite.Document dbDoc, T model)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			// A non-empty rev on the model must equal the stored revision or DocRevChanged is
			// thrown. A null or empty rev skips the check, and the update overwrites whatever is
			// stored.
			if (!string.IsNullOrEmpty(model.rev)
				&& dbDoc.RevisionID != model.rev)
			{
				throw new EHubException(EHubError.DocRevChanged, $"Revision '{model.rev}' is not matched.");
			}

			return _UpdateDocument<T>(context, ctxModified, dbDoc, model);
		}

		private (CBLRepoOperationResult, T)
			_UpdateDocument<T>(ICBLBatchContext context
				, DateTime ctxModified, Couchbase.Lite.Document dbDoc, T model)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			// The stored created time wins over the caller's, unless it is null. Modified is the
			// batch stamp, so every update in one batch shares it.
			var formerModel = dbDoc.CBLDocToModel<T>();
			if (formerModel.created != null)
				model.created = formerModel.created;

			model.modified = ctxModified;

			// muDoc is disposed when this method returns, after _SaveDocument has read its id,
			// revision and sequence.
			using var muDoc = model.ToCBLDocument(dbDoc.ToMutable());
			return _SaveDocument<T>(context, muDoc, formerModel, model);
		}

		public (CBLRepoOperationResult, T formerModel, T model) PatchDocument<T>(ICBLBatchContext context
			, DateTime ctxModified, string docId, string? docRev, JsonPatchDocument<T> patch)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			// dbModel is read fresh from the database, and ApplyPatch changes it in place, so the
			// patch always applies to the stored state.
			var (dbDoc, dbModel) = GetDocument<T>(docId, false);
			using (dbDoc)
			{
				if (!string.IsNullOrEmpty(docRev)
					&& dbDoc!.RevisionID != docRev)
				{
					throw new EHubException(EHubError.DocRevChanged, $"Revision '{docRev}' is not matched.");
				}

				var model = ApplyPatch(dbModel, patch);

				var retVal = _UpdateDocument(context, ctxModified, dbDoc!, model);

				// Returns the save result, the model as stored before the patch, and the patched
				// model.
				return (retVal.Item1, retVal.Item2, model);
			}
		}

		private T ApplyPatch<T>(T model, JsonPatchDocument<T> patch)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			// A patch may not change or clear the id. A replace on /id, or a remove on it, throws
			// Param after the patch has already changed the model.
			var id = model.id;
			patch.ApplyTo(model);

			if (model.id != id || model.id == null)
				throw new EHubException(EHubError.Param);

			return model;
		}


		internal (IEnumerable<(IDbDocument, T)>, int) QueryModels<T>(CYLAREX.EDIUS.Hub.Models.Search.ParameterSet? searchParams)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			var view = _database.GetView(_queueName);
			var provider = new SearchInfoProvider(_schemas);

			Couchbase.Lite.Query.IExpression?
				searchExpr = searchParams?.query?.ToExpression(provider);

			Couchbase.Lite.Query.IOrdering[]? orderings = searchParams?.orderBy
				?.ToOrdering(provider);

			// startAt and maxResults page the ids; null values pass straight to the view.
			var docIds = view.QueryDocIds(searchExpr, orderings, null, searchParams?.startAt, searchParams?.maxResults);
			// This Select is deferred. Each document loads through GetDocument with allowNotFound
			// false only when the caller enumerates the results.
			var results = docIds.Select(x => GetDocument<T>(x, false));

			// The count uses the same filter without paging, so it can exceed the number of items
			// returned. For example, 50 matches with maxResults 10 gives 10 items and a count of
			// 50.
			int totRows = view.CountRows(searchExpr);

			return (results.Select(x => ((IDbDocument)new CBLRepoDocument(x.Doc!), x.model)), totRows);
		}

		/// <summary>
		/// Counts with the same view and filter as QueryModels, without paging or loading
		/// documents.
		/// </summary>
		internal int QueryCount<T>(CYLAREX.EDIUS.Hub.Models.Search.ParameterSet? searchParams)
			where T : CYLAREX.EDIUS.Hub.Models.RenderServiceDocument
		{
			var view = _database.GetView(_queueName);
			var provider = new SearchInfoProvider(_schemas);

			Couchbase.Lite.Query.IExpression?
				searchExpr = searchParams?.query?.ToExpression(provider);

			var totRows = view.CountRows(searchExpr);

			return totRows;
		}
	}

	/// <summary>
	/// Valid only inside InBatch, because the batch handle and the stamp are set there. Calls made
	/// before InBatch get a null _context.
	/// </summary>
	public class CBLQueueJobRepoBatchContext : IBatchContext
	{
		protected ICBLBatchContext _context;
		private QueueJobRepositoryCore _core;

		/// <summary>
		/// Set from the date service in UTC at the start of each batch; every update and
		/// patch in that batch shares this stamp.
		/// </summary>
		public DateTime Modified { get; set; }

		public CBLQueueJobRepoBatchContext(QueueJobRepositoryCore core)
		{
			_core = core;
		}

		/// <summary>
		/// The stamp and handle are set before action runs, so every call the action makes sees the
		/// batch's values.
		/// </summary>
		public void InBatch(Action<IBatchContext> action)
		{
			_core.DB.InBatch((context) =>
			{
				Modified = _core.DateTimeService!.UtcNow;
				_context = context;
				action(this);
			});
		}

		public (IQueueDBOperationResult, T) CreateDocument<T>(T model)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			var result = _core.CreateDocument(_context!, model);
			return (result.Item1, result.Item2);
		}

		public (IQueueDBOperationResult, T, T) PatchDocument<T>(string docId
			, string? docRev, JsonPatchDocument<T> patch)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			var result = _core.PatchDocument(_context!, Modified, docId, docRev, patch);
			return (result.Item1, result.Item2, result.Item3);
		}

		public (IQueueDBOperationResult, T)
			DeleteDocument<T>(string docId)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			var result = _core.DeleteDocument<T>(_context!, docId);
			return (result.Item1, result.Item2);
		}

		public (IDbDocument, T) GetDocument<T>(string docId, bool allowNotFound)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			var (doc, model) = _core.GetDocument<T>(docId, allowNotFound);
			return (new CBLRepoDocument(doc!), model!);
		}

		public (IEnumerable<(IDbDocument, T)>, int) SearchDocument<T>(CYLAREX.EDIUS.Hub.Models.Search.ParameterSet? searchParams)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			return _core.QueryModels<T>(searchParams);
		}

		public (IQueueDBOperationResult, T)
			UpdateDocument<T>(IDbDocument dbDoc, T model)
			where T : CYLAREX.EDIUS.Hub.Models.QueueDocument
		{
			// The IDbDocument must be a CBLRepoDocument, like the ones GetDocument and
			// SearchDocument here return; any other type gives a null doc.
			var doc = (dbDoc as CBLRepoDocument)?.Doc;
			var result = _core.UpdateDocument<T>(_context, Modified, doc!, model);

			return (result.Item1, result.Item2);
		}
	}
}
