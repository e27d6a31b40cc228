/*
 * Maintains a secondary view database of documents derived from master documents, each view row
 * tagged with its source docId and docSequence. On each update, the rows already stored for a
 * docId are collected and handed to an OperatorImpl, which the caller's map function uses to get,
 * save or keep them; any rows it leaves unclaimed are purged afterwards. A SYSTEM document holds
 * the view revision string, a revision counter used as the index-name suffix, and the last indexed
 * master sequence. A revision change or the ResetIndex option wipes the database. Most mutations
 * run inside RawDB.InBatch, so row changes and the last-sequence update are grouped in one batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Couchbase.Lite;
using Couchbase.Lite.Query;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.N1ql;
using static CYLAREX.EDIUS.Hub.CBL.CBLMapView;


namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLMapView : IDisposable

    {
        /// <summary>
        /// Handle passed to the map function for a single source document. In OperatorImpl, Get and
        /// Keep accept only ids of rows already stored for that docId.
        /// </summary>
        public interface IOperator
        {
            MutableDocument Get(string viewDocId);
            void Save(MutableDocument doc, string hint);
            void Keep(string viewDocId);

            /// <summary>
            /// Default interface method that forwards a null hint, which Save turns into an empty
            /// suffix after the view name.
            /// </summary>
            public void Save(MutableDocument doc)
            {
                Save(doc, null);
            }
        }

        /// <summary>
        /// Lets a preprocess function remove view rows by id before a batch is reprocessed.
        /// </summary>
        public interface IPreprocOperator
        {
            void Delete(string viewDocId);
        }


        #region IPreprocOperator 

        internal class PreprocOperatorImpl : IPreprocOperator
        {
            CBLMapView view;

            internal PreprocOperatorImpl(CBLMapView view)
            {
                this.view = view;
            }

            public void Delete(string viewDocId)
            {
                view.viewDB.Purge(viewDocId);
            }
        }

        #endregion


        #region IOperator implementation

        /// <summary>
        /// Holds the pending set of existing row ids for one docId. Get, Keep and Save remove ids
        /// from it, and Purge deletes whatever is left. Example: rows {a,b,c}; the map calls
        /// Get(a), Save(a) and Keep(b); Purge then removes c, and purgedCount becomes 1.
        /// </summary>
        internal class OperatorImpl : IOperator
        {
            ILogger logger;
            CBLMapView view;
            ConcurrencyControl concurrencyControl;
            string docId;
            long docSequence;
            HashSet<string> ids;
            List<string> savedIds = new List<string>();
            string keptId = null;
            internal int purgedCount = 0;
            internal int saveCount = 0;
            internal int keepCount = 0;

            internal OperatorImpl(ILogger logger, CBLMapView view
                , ConcurrencyControl concurrencyControl
                , string docId, long docSequence, List<string> relatedIds)
            {
                this.logger = logger;
                this.view = view;
                this.concurrencyControl = concurrencyControl;
                this.docId = docId;
                this.docSequence = docSequence;
                this.ids = relatedIds.ToHashSet();
            }

            internal void Purge()
            {
                foreach (string id in ids)
                {
                    view.viewDB.Purge(id);
                }
                purgedCount += ids.Count;
                ids.Clear();
            }


            public MutableDocument Get(string viewDocId)
            {
                // The id is removed on first use, so a second Get or Keep of the same id throws.
                if (!ids.Remove(viewDocId))
                {
                    throw new EHubException(EHubError.Internal, "Unexpected Get(" + viewDocId + ")");
                }

                using (Document vdoc = view.viewDB.GetDocument(viewDocId))
                {
                    if (vdoc == null)
                    {
                        throw new EHubException(EHubError.Internal, "Unexpected Not Found (" + viewDocId + ")");
                    }

                    // The mutable copy is returned after the source Document is disposed; the
                    // caller must pass it to Save, which disposes it.
                    return vdoc.ToMutable();
                }
            }

            public void Save(MutableDocument doc, string hint)
            {
                // Save disposes the document, so the caller must not touch it afterwards.
                using (doc)
                {
                    // Every saved row gets the source docId and this sequence, which is how
                    // _GetRows and GetIndexedSequence find it later.
                    doc.SetString(CBLMapView.DocIdName, docId);
                    doc.SetLong(CBLMapView.DocSequenceName, docSequence);
                    // Removing the id here also keeps the final Purge from deleting the row that
                    // is about to be saved.
                    if (ids.Remove(doc.Id))
                    {
                        // Delete and Save is unexpected result.
                        view.viewDB.Purge(doc.Id);
                    }
                    // The label is "<view name>.<hint>"; a null hint gives, for example,
                    // "orders.".
                    view.viewDB.SaveDocument(doc, concurrencyControl, view.Name + "." + (hint ?? String.Empty));
                    saveCount++;
                    savedIds.Add(doc.Id);
                }
            }

            /// <summary>
            /// Marks an existing row as unchanged so Purge leaves it. Only the first kept id is
            /// recorded, for CorrectDocSequence.
            /// </summary>
            public void Keep(string viewDocId)
            {
                if (!ids.Remove(viewDocId))
                {
                    throw new EHubException(EHubError.Internal, "Unexpected Keep(" + viewDocId + ")");
                }
                keepCount++;
                if (keptId == null)
                {
                    keptId = viewDocId;
                }
            }


            //  FeedItemが移動来場面の表示順更新で使用する処理
            //
            //  docSequenceはdb.SaveContentで自動的に上書きされる。save時にのみ処理が可能
            //  下記処理は大量のfeedItemを扱うので、下記の条件でdocSequenceのみの変更で対処する。
            //  1) ファイルID、アイテムコードが変わらない前提
            //  2) 総アイテム数は変わらない前提（CachedIndexを利用するため廃止済み）
            //
            public void CorrectDocSequence(long updatedDocSequence)
            {
                // With no saves but at least one keep, a correction document is written even if
                // the sequences match. With saves, one is written only when the sequences differ.
                // With neither, nothing is written. Example: docSequence 10, updated 12, two
                // saves: one correction document with 12.
                if (savedIds.Count == 0)
                {
                    if (!String.IsNullOrEmpty(keptId))
                    {
                        Stopwatch startNew = Stopwatch.StartNew();

                        SaveNewEmptyDoc();

                        // 下記ログレベルを変更したら、修正検証方法も変更すること！
                        //
                        logger.LogTrace($"CorrectDocSequence: '{keptId}' seq:{docSequence} -> {updatedDocSequence} ({startNew.Elapsed.Ticks / 10}us)");
                    }
                }
                else if (docSequence != updatedDocSequence)
                {
                    Stopwatch startNew = Stopwatch.StartNew();

                    SaveNewEmptyDoc();

                    // 下記ログレベルを変更したら、修正検証方法も変更すること！
                    //
                    logger.LogTrace($"CorrectDocSequence: {savedIds.Count} items. seq:{docSequence} -> {updatedDocSequence} ({startNew.Elapsed.Ticks / 10}us)");
                }


                // The GUID id carries this docId, so the next _GetRows for the docId returns it.
                // The map function cannot claim it, so it is purged on that update. Meanwhile,
                // GetIndexedSequence sorts by docSequence descending and picks up the corrected
                // value.
                void SaveNewEmptyDoc()
                {
                    // db.Saveするとdocumentの"docSequence"は自動的に設定されてしまうので、新規のdocumentでprivateプロパティを保存して、
                    // 正しい"docSequence"を保存する。
                    //
                    using (MutableDocument correctionDoc = new MutableDocument(Guid.NewGuid().ToString("N")))
                    {
                        correctionDoc.SetString(CBLMapView.DocIdName, docId);
                        correctionDoc.SetLong(CBLMapView.DocSequenceName, updatedDocSequence);
                        view.viewDB.SaveDocument(correctionDoc, concurrencyControl, view.Name + ".CorrectDocSequence");
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Id of the single document that holds the revision and last-sequence fields; it has no
        /// docId property.
        /// </summary>
        private const string SystemDocId = "SYSTEM";
        private const string RevisionSequenceName = "viewRevision";
        private const string RevisionStringName = "viewRevisionString";

        private const string SequenceName = "lastSequence";
        public const string DocSequenceName = "docSequence";
        /// <summary>
        /// Row limit used when a query passes no count.
        /// </summary>
        private const int QueryMaxCount = 1000;

        protected readonly ILogger<CBLMapView> logger;
        protected CBLDatabase viewDB;
        protected MapFunction mapFunc;
        protected PreprocFunction preprocFunction;
        protected readonly string viewName;
        protected readonly Option option;

        public static string DocIdName { get => "docId"; }
        public string Name { get => viewName; }
        public CBLDatabase DB { get => viewDB; }
        public Option Options { get => option; }
        /// <summary>
        /// Index definitions, with the docId index always first, created with a per-revision name
        /// suffix.
        /// </summary>
        protected List<CBLDBIndexConfig> dbIndexes = new List<CBLDBIndexConfig>();
        private IPropertyExpression DocIdExp = Expression.Property(DocIdName);
        private IN1qlPropertyExpr DocIdN1qlExp = N1qlExpr.Property(DocIdName);


        /// <summary>
        /// An item with a null model is treated as a delete in BulkUpdate.
        /// </summary>
        public class BulkUpdateItem
        {
            public string id;
            public long sequence;
            public object model;
        }

        /// <summary>
        /// Reads the stored revision first. On a mismatch, or when ResetIndex is set, it wipes the
        /// database, increments the counter and rewrites SYSTEM with last sequence 0. Example:
        /// stored "v1"/3, given "v2": rebuilt, counter 4, indexes suffixed "rev4".
        /// </summary>
        public CBLMapView(ILogger<CBLMapView> logger, CBLDatabase viewDB, string viewName, Option option, string revision, IList<CBLDBIndexConfig> indexes, MapFunction mapFunc)
        {
            this.logger = logger;
            this.viewDB = viewDB;
            this.viewName = viewName;
            this.option = option;
            this.mapFunc = mapFunc;

            var (curRevision, revSeq) = _GetRevision();
            if (curRevision != revision || option.HasFlag(Option.ResetIndex))
            {
                logger.LogWarning($"{viewName}: Revision {curRevision} / {revSeq} -> {revision}");

                viewDB.DeleteAndNew();
                // The counter was read before the wipe, so index names change on every reset.
                revSeq++;
                _SaveSystemInfo(0, revision, revSeq);
            }

            dbIndexes.Add(new CBLDBIndexConfig() { keys = new[] { DocIdName } });
            dbIndexes.AddRange(indexes);

            // Runs whether or not a reset occurred; CreateIndexes returns only the indexes it
            // actually created.
            _CreateIndexes(revSeq);
        }


        public void Dispose()
        {
            // Only the view database is disposed; the map and preprocess delegates are left alone.
            viewDB?.Dispose();
        }

        /// <summary>
        /// If the view claims a sequence beyond the master's, it is wiped, keeping its revision and
        /// counter, and 0 is returned; otherwise the stored value is returned. Example: stored 500,
        /// master 480: wiped, returns 0.
        /// </summary>
        public long ResetIfInconsistent(long masterLastSequence)
        {

            long lastIndexedSequence = _GetLastSequence();
            logger.LogInformation($"{viewName}: LastIndexedSequence:{lastIndexedSequence}, DBSequence:{masterLastSequence}");

            if (lastIndexedSequence > masterLastSequence)
            {
                lastIndexedSequence = 0;
                var (dr, selseq) = _GetRevision();
                viewDB.DeleteAndNew();
                _SaveSystemInfo(lastIndexedSequence, dr, selseq);
                _CreateIndexes(selseq);
            }
            return lastIndexedSequence;
        }

        /// <summary>
        /// A missing SYSTEM document yields ("", 0), so any non-empty revision passed to the
        /// constructor triggers a reset.
        /// </summary>
        private (string, int) _GetRevision()
        {
            using (Document doc = viewDB.GetDocument(SystemDocId))
            {
                var revision = doc?.GetString(RevisionStringName);
                var revseq = doc?.GetNullableInt(RevisionSequenceName) ?? 0;
                return (revision ?? string.Empty, revseq);
            }
        }

        private long _GetLastSequence()
        {
            using (Document doc = viewDB.GetDocument(SystemDocId))
            {
                // A missing document or field reads as 0.
                return doc?.GetNullableLong(SequenceName) ?? 0;
            }
        }



        /// <summary>
        /// A null argument leaves the existing field unchanged. The SYSTEM document is created if
        /// it is absent.
        /// </summary>
        private void _SaveSystemInfo(long? sequence, string revision, int? revSeq)
        {
            using (Document doc = viewDB.GetDocument(SystemDocId))
            using (MutableDocument mdoc = doc?.ToMutable() ?? new MutableDocument(SystemDocId))
            {
                if (sequence != null)
                {
                    mdoc.SetLong(SequenceName, sequence.Value);
                }
                if (revision != null)
                {
                    mdoc.SetString(RevisionStringName, revision);
                }
                if (revSeq != null)
                {
                    mdoc.SetInt(RevisionSequenceName, revSeq.Value);
                }
                viewDB.SaveDocument(mdoc);
            }
        }

        private void _SaveLastSequence(long sequence)
        {
            _SaveSystemInfo(sequence, null, null);
        }

        public long GetLastSequence()
        {
            return _GetLastSequence();
        }

        /// <summary>
        /// The suffix ties index names to the revision counter, for example "rev4". It logs only
        /// when at least one index was created.
        /// </summary>
        private void _CreateIndexes(int revSeq)
        {
            Stopwatch sw = Stopwatch.StartNew();
            string revSuffix = $"rev{revSeq}";
            var created = viewDB.CreateIndexes(revSuffix, dbIndexes);
            if (created.Count > 0)
            {
                var createdMessage = created.Aggregate(new StringBuilder().AppendLine($"{viewName}: Create Index: ({sw.ElapsedMilliseconds}ms)"), (a, idx) => a.AppendLine($" {idx}"));
                logger.LogInformation(createdMessage.ToString());
            }
        }


        /// <summary>
        /// Returns the ids of all view rows for the docId, including any correction documents.
        /// </summary>
        private List<string> _GetRows(string docId)
        {
            IExpression exp = DocIdExp.EqualTo(Expression.String(docId));
            using (IWhere q = QueryBuilder.Select(IdSelects).From(viewDB.Source).Where(exp))
            {
                IResultSet rs = q.Execute();
                return rs.Select(x => x.GetString(MetaResult.ID)).ToList();
            }
        }

        private static ISelectResult[] IdSelects = new ISelectResult[] { SelectResult.Expression(Meta.ID) };

        /// <summary>
        /// Matches every row that has a docId, which excludes the SYSTEM document.
        /// </summary>
        private IExpression _ExpressionAll()
        {
            return DocIdExp.IsValued();
        }

        private IN1qlExpr _N1qlExprAll()
        {
            return DocIdN1qlExp.IsValued();
        }

        /// <summary>
        /// A null expression selects all rows. Grouping uses a single property and comes before
        /// ordering. start and count go into the Limit clause with QueryMaxCount as the default.
        /// </summary>
        private IQuery _BuildQuery(ISelectResult[] selects, IExpression exp, IOrdering[] orders, string groupBy, int? start, int? count)
        {
            // Build query
            IWhere qw = QueryBuilder.Select(selects).From(viewDB.Source).Where(exp ?? _ExpressionAll());
            var qo = string.IsNullOrEmpty(groupBy)
                ? (orders == null ? (ILimitRouter)qw : qw.OrderBy(orders))
                : (orders == null ? (ILimitRouter)qw.GroupBy(new[] { Expression.Property(groupBy) }) : qw.GroupBy(new[] { Expression.Property(groupBy) }).OrderBy(orders));

            var query = qo.Limit(count.LimitExp(QueryMaxCount), start.OffsetExp());
            return query;
        }

        /// <summary>
        /// Returns pairs of view row id and source docId.
        /// </summary>
        public List<(string mId, string modelId)> QueryIds(IExpression exp, IOrdering[] orders, string groupBy, int? start, int? count)
        {
            ISelectResult[] selects = new[] { SelectResult.Expression(Meta.ID), SelectResult.Property(DocIdName) };
            using (IQuery query = _BuildQuery(selects, exp, orders, groupBy, start, count))
            {
                IResultSet rs = query.Execute();
                return rs.Select(x => (x.GetString(MetaResult.ID), x.GetString(DocIdName))).ToList();
            }
        }

        public List<string> QueryDocIds(IExpression exp, IOrdering[] orders, string groupBy, int? start, int? count)
        {
            ISelectResult[] selects = new[] { SelectResult.Property(DocIdName) };
            using (IQuery query = _BuildQuery(selects, exp, orders, groupBy, start, count))
            {
                IResultSet rs = query.Execute();
                return rs.Select(x => x.GetString(DocIdName)).ToList();
            }
        }

        /// <summary>
        /// Same shape as the builder version, but it assembles a N1QL string. A null count becomes
        /// QueryMaxCount. The result is set from inside the InBatch callback.
        /// </summary>
        internal List<string> QueryDocIds(IN1qlExpr exp, IN1qlOrdering[] orders, string groupBy, int? start, int? count)
        {
            var groupByProps = string.IsNullOrEmpty(groupBy) ? null : new[] { N1qlExpr.Property(groupBy) };

            var qstring = CYLAREX.EDIUS.Hub.N1ql.N1ql.ToSelectString(N1qlSelectResult.Property(DocIdName))
                + CYLAREX.EDIUS.Hub.N1ql.N1ql.ToFromString(N1qlDataSource.Database())
                + CYLAREX.EDIUS.Hub.N1ql.N1ql.ToWhereString(exp ?? _N1qlExprAll())
                + CYLAREX.EDIUS.Hub.N1ql.N1ql.ToGroupByString(groupByProps)
                + CYLAREX.EDIUS.Hub.N1ql.N1ql.ToOrderString(orders)
                + CYLAREX.EDIUS.Hub.N1ql.N1ql.ToOffsetString(start, count ?? QueryMaxCount);
            using var query = viewDB.CreateQuery(qstring);
            List<string> result = null;
            viewDB.RawDB.InBatch(() =>
            {
                IResultSet rs = query.Execute();
                result = rs.Select(x => x.GetString(DocIdName)).ToList();
            });
            return result;
        }


        /// <summary>
        /// Returns 0 when the query yields no row.
        /// </summary>
        public int CountRows(IExpression exp)
        {
            using (IWhere q = QueryBuilder.Select(SelectResult.Expression(Function.Count(Expression.All()))).From(viewDB.Source).Where(exp ?? _ExpressionAll()))
            {
                var results = q.Execute().AllResults();
                return results.Count > 0 ? results[0].GetInt(0) : 0;
            }
        }

        /// <summary>
        /// By default, counts distinct source docIds. The name MetaResult.ID selects the row id
        /// instead of a property.
        /// </summary>
        internal int CountDistinctRows(IExpression exp, IList<string> properties = null)
        {
            properties ??= new[] { DocIdName };
            var dselects = properties.Select(x => x == MetaResult.ID ? SelectResult.Expression(Meta.ID) : SelectResult.Property(x)).ToArray();
            using (var q = QueryBuilder.SelectDistinct(dselects).From(viewDB.Source).Where(exp ?? _ExpressionAll()))
                return q.Execute().Count();
        }


        /// <summary>
        /// The returned Document is not disposed here; the caller owns it.
        /// </summary>
        public bool TryGetValue(string uniqueKey, out Document doc)
        {
            //NOTE: No logging needed since caller logs.
            doc = viewDB.GetDocument(uniqueKey);
            return doc != null;
        }

        public bool TryGetDocId(string uniqueKey, out string docId)
        {
            //NOTE: No logging needed since caller logs.
            using (Document doc = viewDB.GetDocument(uniqueKey))
            {
                docId = doc?.GetString(DocIdName);
                return doc != null;
            }
        }


        /// <summary>
        /// Maps one master update into view rows within a single batch.
        /// </summary>
        public void OnUpdated(string docId, long docSequence, object model, object former, ConcurrencyControl concurrencyControl, Func<long?> getLastSequence)
        {
            viewDB.RawDB.InBatch(() =>
            {
                _OnUpdatedInBatch(docId, docSequence, model, former, concurrencyControl, getLastSequence);
            });

        }

        /// <summary>
        /// Steps, in order: collect the existing rows, run the map, purge unclaimed rows, then
        /// correct the sequence and store the last sequence. A null model skips the map, so every
        /// existing row for the docId is purged.
        /// </summary>
        private void _OnUpdatedInBatch(string docId, long docSequence, object model, object former, ConcurrencyControl concurrencyControl, Func<long?> getLastSequence)
        {
            OperatorImpl viewDocOp = new OperatorImpl(logger, this, concurrencyControl, docId, docSequence, _GetRows(docId));

            if (model != null)
            {
                mapFunc(model, former, viewDocOp);
            }
            viewDocOp.Purge();

            // Called after the rows are written. A null delegate or a null result skips both the
            // correction and the last-sequence update.
            var newDocSquence = getLastSequence?.Invoke();
            if (newDocSquence != null)
            {
                viewDocOp.CorrectDocSequence(newDocSquence.Value);
                _SaveLastSequence(newDocSquence.Value);
            }
        }

        public void OnDeleted(string docId, Func<long?> getLastSequence)
        {
            viewDB.RawDB.InBatch(() =>
            {
                _OnDeletedInBatch(docId, getLastSequence);
            });
        }

        /// <summary>
        /// Purges every row for the docId, including correction documents.
        /// </summary>
        private void _OnDeletedInBatch(string docId, Func<long?> getLastSequence)
        {
            List<string> ids = _GetRows(docId);
            foreach (string id in ids)
            {
                viewDB.Purge(id);
            }
            var newDocSquence = getLastSequence?.Invoke();
            if (newDocSquence != null)
            {
                _SaveLastSequence(newDocSquence.Value);
            }
        }

        // NOTE: OnUpdatedや、OnDeletedでは、DB.Saveの直前に"viewDB.RawDB.InBatch"するため、過去に処理したハズのモデルの逆変更ログを処理するときも、
        // 前提条件(docIdと既存SQlite行のマッピング)を保ちながら、viewDB.RawDB.InBatch前（のDB検索やmapFuncの逆変更操作;トリガーイベントの再発行;)で逆変更すべき
        // モデルの取り出しに失敗するケースがあるので、注意すること！
        public void BulkRollback(IList<(string, long, object)> history, long lastSequence)
        {
            // History is replayed newest first. Null models are deleted; the others are remapped
            // with no former value, LastWriteWins and no sequence correction. The given
            // lastSequence is stored once at the end.
            viewDB.RawDB.InBatch(() =>
            {
                foreach (var item in history.Reverse())
                {
                    if (item.Item3 == null)
                    {
                        _OnDeletedInBatch(item.Item1, null);
                    }
                    else
                    {
                        _OnUpdatedInBatch(item.Item1, item.Item2, item.Item3, null, ConcurrencyControl.LastWriteWins, null);
                    }
                }
                _SaveLastSequence(lastSequence);
            });
        }


        /// <summary>
        /// Disposing the result always clears the function to null, even if another was set in
        /// between.
        /// </summary>
        public IDisposable SetPreprocFunction(PreprocFunction func)
        {
            this.preprocFunction = func;
            return new ScopedDisposable(() => this.preprocFunction = null);
        }

        /// <summary>
        /// For each item with a model, rows are removed by the preprocess function or, if none is
        /// set, purged outright. The stored last sequence is lowered to just before the earliest
        /// such item. Example: stored 100, items at 40 and 70: 39 is saved. Items with sequence 0
        /// or a null model do not lower it.
        /// </summary>
        public void PreprocessToBatch(IList<(string mId, long seq, object model)> toBeUpdated)
        {
            viewDB.RawDB.InBatch(() =>
            {
                var lastSeq = _GetLastSequence();
                foreach (var item in toBeUpdated)
                {
                    if (item.model != null)
                    {
                        if (preprocFunction != null)
                        {
                            preprocFunction(new PreprocOperatorImpl(this), item.mId);
                        }
                        else
                        {
                            _OnDeletedInBatch(item.mId, null);
                        }
                        if (item.seq != 0)
                        {
                            lastSeq = Math.Min(lastSeq, item.seq - 1);
                        }
                    }
                }
                _SaveLastSequence(lastSeq);
            });

        }

        /// <summary>
        /// The sequence delegate returns null, so no correction documents are written and the last
        /// sequence is not changed; Commit stores it separately.
        /// </summary>
        public void BulkUpdate(IEnumerable<BulkUpdateItem> items, ConcurrencyControl concurrencyControl)
        {
            viewDB.RawDB.InBatch(() =>
            {
                foreach (BulkUpdateItem item in items)
                {
                    if (item.model != null)
                    {
                        _OnUpdatedInBatch(item.id, item.sequence, item.model, null, concurrencyControl, () => null);
                    }
                    else
                    {
                        _OnDeletedInBatch(item.id, null);
                    }
                }
            });
        }


        /// <summary>
        /// Stores the last indexed master sequence inside its own batch.
        /// </summary>
        public void Commit(long lastSequence)
        {
            viewDB.RawDB.InBatch(() =>
            {
                _SaveLastSequence(lastSequence);
            });
        }

        /// <summary>
        /// Returns the highest docSequence among rows for the docId, or null if there are none.
        /// </summary>
        public long? GetIndexedSequence(string docId)
        {
            long? curSequence = null;
            viewDB.RawDB.InBatch(() =>
            {
                IExpression exp = DocIdExp.EqualTo(Expression.String(docId));
                using var query = QueryBuilder.Select(SelectResult.Property(DocSequenceName)).From(viewDB.Source).Where(exp)
                    .OrderBy(Ordering.Property(DocSequenceName).Descending()).Limit(Expression.Int(1));
                IResultSet result = query.Execute();
                Result firstDoc = result.FirstOrDefault();
                curSequence = firstDoc?.GetNullableLong(DocSequenceName);
            });
            return curSequence;
        }

        /// <summary>
        /// Returns false whenever views report different sequences for the docId; indexedSequence
        /// is then the lowest. Views with no rows are ignored. Example: 12, 12, none: indexed 12,
        /// and the result is true if 12 was expected. With 10 and 12: indexed 10, result false.
        /// </summary>
        public static bool Verify(IEnumerable<CBLMapView> views, string docId, bool deleted, long expectedSequence, out long indexedSequence)
        {
            bool inconsistentIndex = false;
            long? minIndexedSequence = null;
            foreach (CBLMapView view in views)
            {
                var curIndexedSequence = view.GetIndexedSequence(docId);
                if (curIndexedSequence != null)
                {
                    if (minIndexedSequence == null)
                    {
                        minIndexedSequence = curIndexedSequence;
                    }
                    else if (minIndexedSequence.Value != curIndexedSequence.Value)
                    {
                        minIndexedSequence = Math.Min(minIndexedSequence.Value, curIndexedSequence.Value);
                        inconsistentIndex = true;
                    }
                }
            }
            indexedSequence = minIndexedSequence ?? 0;
            if (inconsistentIndex)
            {
                return false;
            }
            // A deleted document passes only if no view holds a row for it.
            if (deleted)
            {
                return minIndexedSequence == null;
            }
            else
            {
                return minIndexedSequence == expectedSequence;
            }
        }


        /// <summary>
        /// Bit flags; in this class only ResetIndex is read, in the constructor.
        /// </summary>
        [Flags]
        public enum Option
        {
            None = 0,
            ProvideKey = 0x01,
            ResetIndex = 0x02,
            HighCost = 0x04
        }
    }
}
