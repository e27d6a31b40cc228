using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace CYLAREX.EDIUS.Hub;

public static class ControllerExtension
{
    // some ASP.NET Controller implementation will return this path as "(controller url)##id##/something"
    //   to force adding id to the url make this.
    public static string GetCreatedUrl(this ControllerBase self, string requet_id)
    {
        // Appends the id only when the path doesn't already end with it. EndsWith is a plain
        // suffix test, so an id of "5" matches a path ending in "15".
        var path = self.Request.Path.Value!.EndsWith(requet_id) ? self.Request.Path.Value : self.Request.Path + "/" + requet_id;
        return path;
    }

    // WORKAROUND: for some abnormal Post request cases that string type query params become null. if Post request query params are empty, this mehod converts the params to empty string again.
    public static string? CorrectNull(this string? s, HttpContext context, string queryKey)
    {
        // The key being present in the query, even with no value, turns null back into an empty
        // string.
        if ((s is null) && context.Request.Query.ContainsKey(queryKey))
        {
            return string.Empty;
        }
        return s;
    }
}
