/*
 * Manages queue definitions. Each public method does its work inside the lambda it passes to
 * _queueRepository.InBatchItem, which supplies the batch context, and finds queues by name through
 * a single-result search. Create, update and delete push change records to the change buffer.
 * Create and delete also create or remove the per-queue repository, and delete removes the queue
 * from the engine holder. A queue's id is the lowercase hex MD5 of its name, so the same name
 * always maps to the same id, and creation uses this to detect duplicates.
 */
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.QueueService {
    public class QueueService : IQueueService {
        private readonly IQueueRepository _queueRepository;
        private readonly ILogger<QueueService> _logger;
        private readonly IChangeBuffer _changeBuffer;
        private readonly IRepositoryProvider _repositoryProvider;
        private readonly IEngineHolder _engineHolder;

        public QueueService(
            IQueueRepository queueRepository,
            ILogger<QueueService> logger,
            IChangeBuffer changeBuffer,
            IRepositoryProvider repoProvider,
            IEngineHolder engineHolder) {
            _queueRepository = queueRepository;
            _logger = logger;
            _changeBuffer = changeBuffer;
            _repositoryProvider = repoProvider;
            _engineHolder = engineHolder;
        }

        /// <summary>
        /// 指定した名前のキューを取得する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        private (IDbDocument?, Queue?) GetQueueByName(IBatchContext context, string queueName)
        {
            // Exact match on the "name" field, limited to one result, so if several documents
            // share a name only the first one found is used.
            var condition = new ParameterSet {
                query = new Condition {
                    ope = Operator.Eq,
                    name = "name",
                    value = queueName.CBLObjectToJsonElement()
                },
                startAt = 0,
                maxResults = 1
            };

            // Item1 is the sequence of pairs and the total count is discarded. With no match,
            // FirstOrDefault yields the default tuple (null, null), which callers test for.
            return context.SearchDocument<Queue>(condition).Item1.FirstOrDefault();
        }

        /// <summary>
        /// 指定した名前のキューを削除する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        /// <exception cref="EHubException">キューが見つからない場合</exception>
        public async Task DeleteQueue(string queueName) {
            // The whole lookup-delete-notify sequence runs in one batch action, so any exception
            // thrown here leaves the InBatchItem call through the rethrow below.
            await _queueRepository.InBatchItem((context) => {
                try {
                    var (_, queue) = GetQueueByName(context, queueName);
                    if (queue == null) {
                        throw new EHubException(EHubError.NotFound, "Failed to delete queue. Because there is no specified queue.\r\n" +
                            $"Queue name: {queueName}");
                    }

                    (var opResult, var queueReturn) = context.DeleteDocument<Queue>(queue.id);
                    // Change records are built from the delete result and pushed only after the
                    // repository and engine holder have been updated.
                    var changes = queueReturn.MakeRemoveChangeFrom(opResult);

                    // Teardown is keyed by queue name rather than id, the same key PostQueue uses
                    // when creating the repository.
                    _repositoryProvider.RemoveRepository(queue.name);
                    _engineHolder.UpdateQueue(UpdateOperation.Remove, queue.name);
                    _changeBuffer?.Push(changes);
                }
                catch (Exception e) {
                    // The log payload is a single entry whose key is the message and whose value
                    // is the queue name. The NotFound error thrown above is also logged here
                    // before it propagates.
                    Dictionary<string, object> errLogJson = new()
                    {
                        {
                            "Failed to Delete Queue.", queueName
                        }
                    };
                    string message = JsonSerializer.Serialize(errLogJson, GetLoggingJsonSerializerOption());

                    _logger.LogError(e, message);
                    // A bare throw keeps the original exception and its stack trace for the
                    // caller.
                    throw;
                }
            });
        }

        /// <summary>
        /// キュー名を指定してキューを取得する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        public async Task<Queue?> GetQueue(string queueName) {
            // Filled in by the lambda. Unlike DeleteQueue and UpdateQueue, an unknown name returns
            // null here instead of throwing.
            Queue? queue = default;

            await _queueRepository.InBatchItem((context) => {
                (_, queue) = GetQueueByName(context, queueName);
            });

            return queue;
        }

        /// <summary>
        /// キュー一覧を取得する
        /// </summary>
        public async Task<List<Queue>?> GetQueues() {
            List<Queue>? queues = default;

            await _queueRepository.InBatchItem((context) => {
                // Only the first 100 queues are read, so any queues beyond that are left out of
                // the list.
                var searchCondition = new ParameterSet {
                    startAt = 0,
                    maxResults = 100
                };

                (var docs, _) = context.SearchDocument<Queue>(searchCondition);
                queues = docs
                    .Select(x => x.Item2)
                    .ToList();
            });

            return queues;
        }

        /// <summary>
        /// 指定した名前のキューを更新する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        /// <param name="updateQueue">キュー更新情報</param>
        /// <returns>キュー</returns>
        /// <exception cref="EHubException">指定した名前のキューが存在しない</exception>
        public async Task<Queue?> UpdateQueue(string queueName, UpdateQueue updateQueue) {
            Queue? retQueue = default;

            await _queueRepository.InBatchItem((context) => {
                (var dbdoc, var queue) = GetQueueByName(context, queueName);

                // Both parts are needed because UpdateDocument takes the stored document together
                // with the modified model.
                if(dbdoc == null || queue == null) {
                    throw new EHubException(EHubError.NotFound, "Failed to update queue. Because there is no specified queue.\r\n" +
                        $"Queue id: {queueName}");
                }

                // daysKeepHistory is the only field taken from the request, and every other queue
                // property keeps its stored value.
                queue.daysKeepHistory = updateQueue.daysKeepHistory;
                (var opResult, var outQueue) = context.UpdateDocument(dbdoc, queue);

                // A null change list is replaced with an empty list, so Push always receives a
                // list.
                var changes = queue.MakeChangeFrom(outQueue, opResult) ?? new List<Change>();
                _changeBuffer?.Push(changes);
                // The caller gets the locally modified queue, not the model returned by
                // UpdateDocument.
                retQueue = queue;
            });

            return retQueue;
        }

        /// <summary>
        /// キューを作成する
        /// </summary>
        /// <param name="queue">キュー</param>
        /// <returns>作成したキューのId情報が設定されたQueue</returns>
        public async Task<Queue?> PostQueue(Queue queue) {
            // Names are checked before any batch work starts, so a rejected name never reaches the
            // repository.
            if (!Validation(queue.name)) {
                throw new EHubException(EHubError.InvalidArg, "Failed to create queue. Because queue name is contained characters that cannot be used. : " +
                                        queue.name);
            }

            await _queueRepository.InBatchItem((context) => {
                // Because the id is derived from the name, this lookup with allowNotFound set to
                // true returns nulls exactly when no queue with this id exists yet. An existing
                // queue with this id leads to the Conflict error below.
                queue.id = GenerateIdFromQueue(queue.name);
                (var dbDoc, var declinedIdQueue) = context.GetDocument<Queue>(queue.id, true);
                if (dbDoc == null || declinedIdQueue == null) {
                    (var opResult, var resDoc) = context.CreateDocument<Queue>(queue);
                    // The queue returned to the caller is the model that CreateDocument returned,
                    // not the request object.
                    queue = resDoc;

                    // The per-queue repository is created from the stored model, and DeleteQueue
                    // later removes it by the same name.
                    _repositoryProvider.CreateRepository(resDoc);
                    // Passing null as the earlier state builds the change records for a newly
                    // created queue.
                    var changes = resDoc.MakeChangeFrom(null, opResult) ?? new List<Change>();
                    _changeBuffer?.Push(changes);
                }
                else {
                    throw new EHubException(EHubError.Conflict, "Failed to create queue. Because same queue exists." +
                        $"Queue id: {queue.id}");
                }
            });
            return queue;
        }

        /// <summary>
        /// Returns a fresh options object on each call, set up for indented log output.
        /// </summary>
        private JsonSerializerOptions GetLoggingJsonSerializerOption() {
            return new JsonSerializerOptions { }
            .AddLoggingJobConverter();
        }

        /// <summary>
        /// キュー名からId情報を生成する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        /// <returns>キューのId</returns>
        private string GenerateIdFromQueue(string queueName) {
            // The name is hashed as UTF-8 bytes, and each of the 16 hash bytes becomes two
            // lowercase hex digits, giving a 32-character id. For example, a byte of 0x0A becomes
            // "0a".
            byte[] inputData = Encoding.UTF8.GetBytes(queueName);
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(inputData);

            StringBuilder hashBuilder = new StringBuilder();
            foreach (byte b in hash) {
                hashBuilder.Append(b.ToString("x2"));
            }

            return hashBuilder.ToString();
        }

        /// <summary>
        /// バリデーションを行う
        /// </summary>
        /// <param name="queueName">キュー名</param>
        /// <returns>使用できない文字が含まれていない場合true</returns>
        private bool Validation(string queueName) {
            // Each entry is tested as a substring anywhere in the name. For example,
            // "render-queue" and "render.queue" pass because neither "-" nor "." is listed, while
            // "render_queue" fails on "_". An empty name contains none of these and passes.
            string[] invalidCharacters = {
                " ",
                "_",
                "\\",
                "'",
                "|",
                "`",
                "^",
                "\"",
                "<",
                ">",
                ")",
                "(",
                "}",
                "{",
                "]",
                "[",
                ";",
                "/",
                "?",
                ":",
                "@",
                "&",
                "=",
                "+",
                "$",
                ",",
                "%",
                "#"
            };

            // Returns false at the first banned character found and true only after every entry
            // has been checked.
            foreach (var invalidChar in invalidCharacters) {
                if (queueName.Contains(invalidChar)) {
                    return false;
                }
            }

            return true;
        }
    }
}
