/*
 * A standard problem-details response body with an optional attached exception snapshot.
 */
using Microsoft.AspNetCore.Mvc;

namespace CYLAREX.EDIUS.Hub
{
    public class EHubProblemDetails : ProblemDetails
    {
        public EHubExceptionResponse? exception { get; set; }
    }
}
