using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub;

public class MessageServiceUtil
{
    /// <summary>
    /// Builds a search Operation that leaves out the messages of one originator (a client's own
    /// changes); messages without an originator pass.
    /// </summary>
    public static Operation GetOriginatorQuery(string originatorId)
    {
        return SearchExtensions.ToSearchCombination(Operator.Or, new Operation[]
        {
            SearchExtensions.ToSearchCondition(Operator.Exists, "metadata:originatorId", false),
            SearchExtensions.ToSearchCondition(Operator.Ne, "metadata:originatorId", originatorId)
        });
    }
}
