/*
 * Stores one message channel as a Couchbase Lite database. Each message becomes a document whose
 * ID is its sequence number as fixed-width hex, so ID order is publish order. Publish validates
 * subjects, splits them on dots and saves each message under the next sequence number, then raises
 * a change event. Subscribe resolves a start position, turns the subject filter and query into a
 * N1QL string, and reads a page from that ID onward; if nothing matches, it can wait on the change
 * event until a timeout. latestSequence and recordCount are seeded from the database at
 * construction and kept current by publishing and purging; a background purge drops the oldest
 * documents once the count exceeds the configured maximum.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Couchbase.Lite;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.CBL.N1ql;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.N1ql;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.CBL
{
  public class CBLMessageChannel : IDisposable
  {
    /// <summary>
    /// Only ASCII letters, digits and dots pass. A null or empty subject is accepted.
    /// </summary>
    private void _ValidateSubject(string s)
    {
      if (s != null)
      {
        if (!s.All(x =>
              ('a' <= x && x <= 'z') ||
              ('A' <= x && x <= 'Z') ||
              ('0' <= x && x <= '9') ||
              ('.' == x)
            )
          )
        {
          throw new EHubException(EHubError.InvalidArg, "subject is not allowed: " + s);
        }
      }
    }

    /// <summary>
    /// A null subject yields no parts, so the message is stored with a subject count of zero.
    /// </summary>
    private string[] _SplitSubject(string s, char separator)
    {
      if (s == null) return Array.Empty<string>();
      return s.Split(separator);
    }

    /// <summary>
    /// Adds one condition per subject level on the properties subject0, subject1 and so on. A
    /// "&gt;" part requires that level to exist and stops, which matches any deeper levels. A "*"
    /// part requires the level to exist. A part such as "a|b" becomes an IN test, and a trailing
    /// "&gt;" on a part stops after that level. When the filter runs out, the next level must be
    /// absent, so the level counts must match exactly. For example, "a.*" gives subject0 = "a" AND
    /// subject1 valued AND subject2 not valued. A null filter matches only messages that have no
    /// subject.
    /// </summary>
    private IN1qlExpr _BuildSubjectExpression(IN1qlExpr exp, string subjectFilter)
    {
      var filterParts = _SplitSubject(subjectFilter, Separator);
      for (int i = 0; ; i++)
      {
        var exp2 = N1qlExpr.Property(subjectPropPrefix + i);
        if (i >= filterParts.Length)
        {
          exp = exp.ConcatAnd(exp2.IsNotValued());
          break;
        }
        var part = filterParts[i];
        if (part == tailPart)
        {
          exp = exp.ConcatAnd(exp2.IsValued());
          break;
        }
        else if (part == wildcardPart)
        {
          exp = exp.ConcatAnd(exp2.IsValued());
        }
        else
        {
          var had_trail = part.EndsWith(tailPart);
          // TrimEnd strips every trailing '>' before the part is split on "|".
          var subParts = part.TrimEnd(tailPart[0]).Split(unionSeparatorPart);
          var sigle = subParts.Length == 1;
          var exp3 = sigle ? exp2.EqualTo(N1qlExpr.String(subParts[0])) : exp2.In(subParts.Select(x => N1qlExpr.String(x)).ToArray());
          exp = exp.ConcatAnd(exp3);
          if (had_trail) break;
        }
      }
      return exp;
    }

    //--------------------------------------------------------------------------

    class N1qlSearchInfoProvider : IN1qlSearchInfoProvider
    {
      /// <summary>
      /// Maps a search key to a document property: "metadata:x" becomes "meta.x", and "published"
      /// becomes "time" with a DateTime schema. Any other key is used unchanged.
      /// </summary>
      public N1qlSearchInfo GetSearchInfo(string key)
      {
        var info = new N1qlSearchInfo
        {
          schemaKey = key,
          docKey = key,
          schema = null,
        };
        if (key.StartsWith(SchemaPrefix))
        {
          info.docKey = MetaPrefix + key.Substring(SchemaPrefix.Length);
        }
        else if (key == publishedKey)
        {
          info.docKey = publishedDocKey;
          info.schema = new SearchDataSchema { key = key, type = SearchDataType.DateTime };
        }
        return info;
      }
    }

    /// <summary>
    /// Converts the query filters to an expression when present and then ANDs the subject
    /// conditions onto it. Without filters, the subject expression starts from null.
    /// </summary>
    private IN1qlExpr _BuildQueryExpression(SubscribeRequest req)
    {
      IN1qlExpr queryExpr = null;
      var filters = req.query;
      var opr = filters?.ToSearchOperation();
      if (opr != null)
      {
        var searchInfoProvider = new N1qlSearchInfoProvider();
        queryExpr = opr.ToExpression(searchInfoProvider);
      }
      return _BuildSubjectExpression(queryExpr, req.subject);
    }

    /// <summary>
    /// Inside one batch, selects documents with ID &gt;= startSequence that match the query,
    /// ordered by ID, up to limit rows. When the page is full, nextSequence is one past the last
    /// returned ID. Otherwise it is one past latestSequence, so the next call skips documents that
    /// were already scanned and did not match. For example, with a limit of 2 and hits at 5 and 9,
    /// nextSequence becomes the ID for 10.
    /// </summary>
    private List<SubscribeMessage> _DoQuery(IN1qlExpr queryExpr, string startSequence, int limit, out string nextSequence)
    {
      List<SubscribeMessage> result = null;
      string nextSequenceInBatch = startSequence;
      msgDB.RawDB.InBatch(() =>
        {
          // A start beyond the newest message returns a null list and leaves nextSequence at the
          // start value.
          if (DocIdToSequence(startSequence) > latestSequence) return;
          // A string comparison works here because zero-padded hex IDs sort in the same order as
          // their numbers.
          var selectStart = N1qlMeta.ID.GreaterThanOrEqualTo(N1qlExpr.String(startSequence));
          var selects = new IN1qlSelectResult[]
            {
              N1qlSelectResult.Expression(N1qlMeta.ID),
              N1qlSelectResult.All(),
            };
          var orderings = new IN1qlOrdering[]
            {
              N1qlOrdering.Expression(N1qlMeta.ID).Ascending(),
            };
          var dataSource = N1qlDataSource.Database();
          var sos = new StringBuilder(256)
            .Append(CYLAREX.EDIUS.Hub.N1ql.N1ql.ToSelectString(selects))
            .Append(CYLAREX.EDIUS.Hub.N1ql.N1ql.ToFromString(dataSource))
            .Append(CYLAREX.EDIUS.Hub.N1ql.N1ql.ToWhereString(selectStart.ConcatAnd(queryExpr)))
            .Append(CYLAREX.EDIUS.Hub.N1ql.N1ql.ToOrderString(orderings))
            .Append(CYLAREX.EDIUS.Hub.N1ql.N1ql.ToOffsetString(null, limit))
            ;
          using var query = msgDB.CreateQuery(sos.ToString());
          var its = query.Execute();
          result = its.Select(x => _ToModel(
              x.GetString(MetaResult.ID),
              x.GetDictionary(dataSource.Statement)
            ))
            .ToList()
            ;
          if (limit > 0 && result.Count == limit)
          {
            nextSequenceInBatch = SequenceToDocId(DocIdToSequence(result.Last().sequence) + 1);
          }
          else
          {
            nextSequenceInBatch = SequenceToDocId(latestSequence + 1);
          }
        }
      );
      nextSequence = nextSequenceInBatch;
      return result;
    }
    //--------------------------------------------------------------------------

    private int _DeleteDocs(int count)
    {
      int result = 0;
      msgDB.RawDB.InBatch(() =>
        {
          using var query = QueryBuilder.Select(
              SelectResult.Expression(Meta.ID)
            )
            .From(msgDB.Source)
            .OrderBy(Ordering.Expression(Meta.ID).Ascending())
            .Limit(Expression.Int(count))
            ;
          foreach (var it in query.Execute())
          {
            var id = it.GetString(MetaResult.ID);
            msgDB.Purge(id);
            ++result;
          }
        }
      );
      System.Threading.Interlocked.Add(ref recordCount, -result);
      return result;
    }

    //--------------------------------------------------------------------------

    private async Task _OnPush()
    {
      // A zero timeout means that a push arriving while the semaphore is held skips the purge
      // check instead of waiting for it.
      if (await purgeSem.WaitAsync(0).ConfigureAwait(false))
      {
        try
        {
          // A finished task is cleared so that a new purge can start. A running task blocks a
          // second purge from starting.
          if (purgeTask != null && purgeTask.IsCompleted) purgeTask = null;
          if (purgeTask == null)
          {
            if (config.MaxMessageCount != null && config.MaxMessageCount > 0)
            {
              if (recordCount > config.MaxMessageCount)
                purgeTask = Task.Run(() => _Purge((int)config.MaxMessageCount));
            }
          }
        }
        finally { purgeSem.Release(); }
      }
    }

    /// <summary>
    /// Deletes in chunks of one tenth of the maximum, clamped to between 1 and 200, until the count
    /// is within the limit or a chunk deletes nothing. For example, a maximum of 1000 gives chunks
    /// of 100, 5000 gives 200, and 5 gives 1.
    /// </summary>
    private void _Purge(int maxMessageCount)
    {
      var sw = Stopwatch.StartNew();
      int deleted = 0;
      while (recordCount > maxMessageCount)
      {
        var sub = Math.Max(1, Math.Min(200, maxMessageCount / 10));
        var n = _DeleteDocs(sub);
        if (n <= 0) break;
        deleted += n;
      }
      logger.LogTrace($"Message-{channelName}: {recordCount} records, {deleted} purged. ({sw.ElapsedMilliseconds}ms)");
    }

    private long latestSequence;
    private long recordCount;
    private Task purgeTask;
    private SemaphoreSlim purgeSem = new SemaphoreSlim(1, 1);

    public async Task EnsurePurge()
    {
      // Holding the semaphore while awaiting stops _OnPush from starting another purge meanwhile.
      await purgeSem.WaitAsync().ConfigureAwait(false);
      try
      {
        if (purgeTask != null)
        {
          await purgeTask;
        }
      }
      finally
      {
        purgeSem.Release();
      }
    }

    //--------------------------------------------------------------------------

    public async Task Publish(IList<PublishMessageRequest> messages)
    {
      // ToList forces validation and splitting before the batch starts, so an invalid subject
      // throws before anything is saved.
      var items = messages
        .Select(x =>
          {
            _ValidateSubject(x.subject);
            return new { subjectParts = _SplitSubject(x.subject, Separator), raw = x.data.GetRawText(), meta = x.metadata, };
          })
        .ToList()
        ;
      msgDB.RawDB.InBatch(() =>
        {
          // Sequences continue from the last one used, so the first message in an empty database
          // gets 1. latestSequence is updated only after every document is saved.
          var seq = latestSequence;
          foreach (var item in items)
          {
            ++seq;
            var id = SequenceToDocId(seq);
            using var doc = _ToCBLDocument(id, item.subjectParts, item.raw, item.meta);
            msgDB.SaveDocument(doc);
          }
          latestSequence = seq;
         }
      );
      // Raising the event under the same lock that Subscribe uses to add and remove handlers wakes
      // any waiting subscribers.
      lock (onChangedLock)
      {
        OnChanged(new EventArgs());
      }
      System.Threading.Interlocked.Add(ref recordCount, items.Count);
      await _OnPush().ConfigureAwait(false);
    }

    private delegate void ChangeEventHandler(EventArgs args);
    private event ChangeEventHandler OnChanged;
    private readonly object onChangedLock = new object();

    public async Task<SubscribeResult> Subscribe(SubscribeRequest req, CancellationToken cancellationToken)
    {
      SubscribeResult result = new SubscribeResult();
      // An empty start reads from the beginning, and "now" reads only later messages. "now-N"
      // rewinds N sequence numbers, clamped at 0; for example, with a latest sequence of 100,
      // "now-10" starts at 91. Any other value is used directly as a hex document ID.
      var startSeq = req.sequence;
      if (string.IsNullOrEmpty(startSeq))
      {
        startSeq = SequenceToDocId(0);
      }
      else if (startSeq == "now")
      {
        startSeq = SequenceToDocId(latestSequence + 1);
      }
      else if (startSeq.StartsWith("now-"))
      {
        long v;
        if (long.TryParse(startSeq.Substring("now-".Length), out v))
        {
          startSeq = SequenceToDocId(Math.Max(0, latestSequence + 1 - v));
        }
      }
      string nextSequence = startSeq;
      // maxResults defaults to 1. A value of zero or less runs no query, and the resolved start is
      // returned as nextSequence.
      var maxResults = req.maxResults ?? 1;
      var timeout = req.GetTimeout();
      // A timeout of 0 means a single query with no waiting.
      if (maxResults > 0 && timeout == 0)
      {
        var queryExpr = _BuildQueryExpression(req);
        result.messages = _DoQuery(queryExpr, nextSequence, maxResults, out nextSequence);
      }
      else if (maxResults > 0)
      {
        // The handler is registered before the first query. A publish between that query and the
        // wait therefore leaves the event signalled and is not missed.
        using var evt = new AutoResetEvent(false);
        ChangeEventHandler onChanged = (args) => evt.Set();
        lock (onChangedLock)
        {
          OnChanged += onChanged;
        }
        try
        {
          var queryExpr = _BuildQueryExpression(req);
          var start = DateTime.Now;
          for (; ; )
          {
            result.messages = _DoQuery(queryExpr, nextSequence, maxResults, out nextSequence);
            if (result.messages != null && result.messages.Count > 0) break;
            // The remaining wait is recomputed from the total timeout on each pass. The loop ends
            // on results, on an exhausted timeout, or when the wait returns false.
            TimeSpan elapsed = TimeSpan.FromMilliseconds(timeout) - (DateTime.Now - start);
            int remaining = (int)elapsed.TotalMilliseconds;
            if (remaining <= 0) break;
            if (await evt.WaitOneAsync(remaining, cancellationToken).ConfigureAwait(false) == false) break;
          }
        }
        finally
        {
          lock (onChangedLock)
          {
            OnChanged -= onChanged;
          }
        }
      }
      // Callers always receive a non-null list.
      if (result.messages == null) result.messages = new List<SubscribeMessage>();
      result.nextSequence = nextSequence;
      return result;
    }
    //--------------------------------------------------------------------------

    private ILogger<CBLMessageService> logger;
    private MessageServiceChannelSettings config;
    private string channelName;
    private CBLDatabase msgDB;
    //--------------------------------------------------
    public CBLMessageChannel(
      ILogger<CBLMessageService> logger,
      MessageServiceChannelSettings config,
      ICBLLocationConfig cblLocation,
      ICBLFactory cblFactory,
      string channelName)
    {
      this.logger = logger;
      this.config = config;
      this.channelName = channelName;
      // Each channel uses its own database, named "message-" plus the channel name.
      msgDB = cblFactory.GetDB(
          name: "message-" + channelName,
          cblLocation.GetDatabaseConfiguration()
        );
      var sw = Stopwatch.StartNew();
      {
        recordCount = 0;
        // The count is the highest ID minus the lowest plus one, which relies on IDs being
        // contiguous. Purging removes only from the low end, so this holds; for example, IDs 5 to
        // 20 give 16. An empty database leaves both values at 0.
        latestSequence = _GetFirstSequence(true);
        if (latestSequence > 0)
        {
          recordCount = (latestSequence + 1) - _GetFirstSequence(false);
        }
      }
      logger.LogTrace($"[{channelName}] Current Message Count = {recordCount}, {sw.ElapsedMilliseconds}ms");
      // An empty handler keeps OnChanged non-null, so it can be invoked without a null check.
      OnChanged += (args) => { };
    }

    /// <summary>
    /// Waits for any outstanding purge, which still uses the database, before disposing of it.
    /// </summary>
    public virtual void Dispose()
    {
      if (purgeTask != null)
      {
        purgeTask.Wait();
        purgeTask = null;
      }
      if (msgDB != null)
      {
        msgDB.Dispose();
        msgDB = null;
      }
    }

    /// <summary>
    /// Returns the sequence of the highest ID when latest is true and of the lowest otherwise, or 0
    /// when the database is empty.
    /// </summary>
    private long _GetFirstSequence(bool latest)
    {
      var order = Ordering.Expression(Meta.ID);
      var ordering = latest ? order.Descending() : order.Ascending();
      using var query = QueryBuilder.Select(SelectResult.Expression(Meta.ID))
        .From(msgDB.Source)
        .OrderBy(ordering)
        .Limit(Expression.Int(1))
        ;
      var result = query.Execute().FirstOrDefault();
      return (result != null) ? DocIdToSequence(result.GetString(MetaResult.ID)) : 0;
    }

    //--------------------------------------------------

    const string SchemaPrefix = "metadata:";
    const string MetaPrefix = "meta.";
    const string publishedKey = "published";
    const string publishedDocKey = "time";
    const char Separator = '.';
    const string tailPart = ">";
    const string wildcardPart = "*";
    const string unionSeparatorPart = "|";
    const string subjectPropPrefix = "subject";
    //--------------------------------------------------
    public static string SequenceToDocId(long sequence)
    {
      // Produces 16 uppercase hex digits, zero-padded; for example, 26 becomes "000000000000001A".
      // DocIdToSequence reverses this.
      return sequence.ToString("X16");
    }
    public static long DocIdToSequence(string docId)
    {
      var result = long.Parse(docId, System.Globalization.NumberStyles.HexNumber);
      return result;
    }
    //--------------------------------------------------
    private MutableDocument _ToCBLDocument(string id, IList<string> subjectParts, string rawData, GenericObject meta)
    {
      var doc = new MutableDocument(id);
      doc.SetInt("subjects", subjectParts.Count);
      for (int i = 0; i < subjectParts.Count; i++)
      {
        doc.SetString("subject" + i, subjectParts[i]);
      }
      doc.SetDate("time", DateTime.UtcNow);
      doc.SetString("data", rawData);
      doc.SetGenericObject("meta", meta, CBLConvertContext.Default);
      return doc;
    }

    /// <summary>
    /// Rejoins the subject levels with dots. A message with zero levels gets a null subject rather
    /// than an empty string.
    /// </summary>
    private SubscribeMessage _ToModel(string id, IDictionaryObject dict)
    {
      string subject = null;
      for (int n = dict.GetInt("subjects"), i = 0; i < n; i++)
      {
        if (subject == null)
        {
          subject = string.Empty;
        }
        else
        {
          subject += ".";
        }
        subject += dict.GetString("subject" + i);
      }
      var model = new SubscribeMessage()
      {
        sequence = id,
        subject = subject,
        published = dict.GetDate("time").UtcDateTime,
        metadata = dict.GetGenericObject("meta", CBLConvertContext.Default),
        data = EDIUS.Hub.Models.RawJsonValue.FromString(dict.GetString("data")),
      };
      return model;
    }
  }
}
