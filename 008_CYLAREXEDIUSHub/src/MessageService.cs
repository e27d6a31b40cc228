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
    /// Builds a search Operation to find messages from one originator; originatorId is passed
    /// through as given.
    /// </summary>
    public static Operation GetOriginatorQuery(string originatorId)
    {
        // Both conditions are joined with And, so a message matches only when it passes the Not
        // check on metadata:originatorId and its value equals originatorId.
        return SearchExtensions.ToSearchCombination(Operator.And, new Operation[]
        {
            SearchExtensions.ToSearchCondition(Operator.Not, "metadata:originatorId", false),
            SearchExtensions.ToSearchCondition(Operator.Eq, "metadata:originatorId", originatorId)
        });
    }
}
