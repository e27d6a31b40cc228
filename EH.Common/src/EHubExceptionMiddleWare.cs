/*
 * ASP.NET Core middleware that wraps the rest of the pipeline to log each request and turn
 * exceptions into JSON problem-details responses. For each request it takes a sequence number and
 * picks logging options from the configured filters that match the method and path. It can buffer
 * and capture the body, and save headers and body to files. It then runs the next delegate and
 * logs the outcome. Responses with status 400 or above are logged at Error. An EHubException
 * produces its mapped status and other exceptions produce 500. A static path-prefix list, shared
 * by all instances, limits which requests are handled.
 */
using CYLAREX.EDIUS.Hub;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Net;
using System.Text;

namespace CYLAREX.EDIUS.Hub
{
    public class EHubExceptionMiddleWare
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<HTTPRequest> _logger;

        /// <summary>
        /// Holds the path prefixes set by AddIncludeFilter; when it is empty, every request is
        /// handled.
        /// </summary>
        private static List<string> includeFilter = [];
        /// <summary>
        /// Names of headers whose values are written as '[REDACTED]' when headers are saved to a
        /// file; names are compared without regard to case.
        /// </summary>
        private static HashSet<string> SensitiveHeaders = new(StringComparer.OrdinalIgnoreCase)
        {
            "Authorization",
            "Proxy-Authorization",
            "Cookie",
            "Set-Cookie",
            "X-Api-Key",
            "X-CSRF-Token",
            "X-XSRF-TOKEN",
            "X-Forwarded-For",
            "X-Real-IP"
        };
        public static void AddIncludeFilter(string path)
        {
            // A leading slash is added, so 'api' and '/api' register the same prefix.
            if (!path.StartsWith("/"))
                path = "/" + path;
            includeFilter.Add(path);
        }
        public EHubExceptionMiddleWare(RequestDelegate next, ILogger<HTTPRequest> logger)
        {
            _next = next;
            _logger = logger;
        }

        public async Task InvokeAsync(HttpContext context, IOptionsMonitor<HTTPRequest.Settings> options)
        {
            // When prefixes are set, a path that matches none of them skips logging and exception
            // handling entirely. The test is a plain prefix check, so '/api' also covers '/apiv2'.
            if (includeFilter.Count > 0 && includeFilter.All(x => !context.Request.Path.Value!.StartsWith(x)))
            {
                await _next(context);
                return;
            }
            // A number is taken from the shared counter for every handled request, whether or not
            // anything ends up being logged.
            var seqNo = Interlocked.Increment(ref HTTPRequest.SeqNo);
            var logFilters = options.CurrentValue.LogFilters;
            HTTPRequest.LogFilter[]? match = null;
            if (logFilters != null && logFilters.Count > 0)
            {
                if (context.Request.Path.HasValue)
                {
                    match = logFilters.Where(x => x.Match(context.Request.Method, context.Request.Path.Value!)).ToArray();
                }
            }
            // The highest level among the matching filters wins, so Information and Warning give
            // Warning. With no match, or with matches that set no level, the level falls back to
            // Trace. Max ignores filters that leave the level or the limit unset.
            var logLv = match?.Max(x => x.LogLevel) ?? LogLevel.Trace;
            bool logBody = match != null ? match.Any(x => x.IncludeBody == true) : false;
            // Uses the largest BodyLimit among the matches, or 2048 characters when none is set.
            int logBodyLimit = match?.Max(x => x.BodyLimit) ?? 2048;
            // The first matching filter with a non-empty SaveDestination picks the folder for
            // saved requests.
            var dest = match != null ? match.Select(x => x.SaveDestination).FirstOrDefault(x => !string.IsNullOrEmpty(x)) : null;
            bool logEnabled = logLv != LogLevel.None && _logger.IsEnabled(logLv);
            // A filter level of None silences the success log and the exception logs, but not the
            // Error log for a 400+ status returned by the pipeline.
            bool logDisabled = logLv == LogLevel.None;
            string? reqBody = null;
            if (logBody && context.Request.Body != null)
            {
                // Only requests with a positive Content-Length are read; a body sent without that
                // header is left alone.
                if (context.Request.ContentLength.GetValueOrDefault() > 0)
                {
                    var req = context.Request;
                    // Buffering lets this code read the body and rewind it, so later handlers
                    // still read it from the start.
                    req.EnableBuffering();
                    string? logPath = null;
                    StringBuilder? sb = null;
                    if (dest != null)
                    {
                        var outbox = dest;
                        // The file base name is the local timestamp, the sequence number and the
                        // method, for example ending in '-#7-POST'. '.log' or '.gz' is appended
                        // below.
                        logPath = Path.Combine(
                            outbox,
                            $"{DateTime.Now:yyyyMMddHHmmss}-#{seqNo}-{req.Method}");
                        sb = AppendHeadLine(new(), req).AppendLine();
                        foreach (var header in req.Headers)
                        {
                            sb.AppendLine(
                                SensitiveHeaders.Contains(header.Key) ?
                                $"{header.Key}: [REDACTED]" :
                                $"{header.Key}: {header.Value}");
                        }
                    }
                    var acceptEncoding = req.Headers.ContentEncoding;
                    // Only the first Content-Encoding value is checked, and only an exact 'gzip'
                    // counts. A compressed body is never decoded: its raw bytes go to the .gz file
                    // when a destination is set, and reqBody stays null, so no part of the body is
                    // logged.
                    if (acceptEncoding.Count > 0 && acceptEncoding[0] == "gzip")
                    {
                        if (logPath != null)
                        {
                            try
                            {
                                File.WriteAllText(logPath + ".log", sb!.ToString(), Encoding.UTF8);
                                using var ms = new MemoryStream();
                                await req.Body.CopyToAsync(ms);
                                File.WriteAllBytes(logPath + ".gz", ms.ToArray());
                                req.Body.Position = 0;
                            }
                            catch (Exception) { }
                        }
                    }
                    else
                    {
                        // leaveOpen keeps the request stream usable after the reader is disposed,
                        // and resetting the position rewinds the stream for the next handler.
                        using var reader = new StreamReader(req.Body, Encoding.UTF8, detectEncodingFromByteOrderMarks: true, bufferSize: 1024, leaveOpen: true);
                        reqBody = await reader.ReadToEndAsync();
                        reader.BaseStream.Position = 0;
                        // The saved file gets the whole body; the truncation below affects only
                        // the logged copy.
                        if (logPath != null)
                        {
                            try
                            {
                                sb!.AppendLine();
                                sb.AppendLine(reqBody);
                                File.WriteAllText(logPath + ".log", sb.ToString(), Encoding.UTF8);
                            }
                            catch (Exception) { }
                        }
                        // For example, a 5000-character body with a limit of 2048 is logged as its
                        // first 2048 characters.
                        if (reqBody.Length > logBodyLimit)
                        {
                            reqBody = reqBody.Substring(0, logBodyLimit);
                        }
                    }
                }
            }

            // The elapsed time covers only the downstream pipeline, not the body capture above.
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                try
                {
                    await _next.Invoke(context);
                    if (context.Response.StatusCode >= 400)
                    {
                        // A HEAD request answered with 404 is not treated as an error; it falls
                        // through to the normal log at the filter's level.
                        if (context.Request.Method != HttpMethods.Head || context.Response.StatusCode != (int)HttpStatusCode.NotFound)
                        {
                            LogRequest(LogLevel.Error, seqNo, null, context, reqBody, sw.ElapsedMilliseconds);
                            // Returning here keeps the request from being logged a second time.
                            return;
                        }
                    }
                    if (logEnabled)
                    {
                        LogRequest(logLv, seqNo, null, context, reqBody, sw.ElapsedMilliseconds);
                    }
                }
                catch (EHubException ex)
                {
                    await ResponseError(ex.HttpStatusCode, ex, context);
                    if (logDisabled) return;
                    LogRequest(LogLevel.Error, seqNo, ex, context, reqBody, sw.ElapsedMilliseconds);
                    return;
                }
                catch (Exception ex)
                {

                    await ResponseError(HttpStatusCode.InternalServerError, ex, context);
                    // A request the client aborted is not logged as an error; it is logged at the
                    // filter's level, and only when that level is enabled.
                    if (context.RequestAborted.IsCancellationRequested)
                    {
                        if (logEnabled)
                            LogRequest(logLv, seqNo, ex, context, reqBody, sw.ElapsedMilliseconds);
                        return;
                    }
                    else if (logDisabled) return;
                    LogRequest(LogLevel.Error, seqNo, ex, context, reqBody, sw.ElapsedMilliseconds);
                }
            }
            finally
            {
                sw.Stop();
            }

        }
        /// <summary>
        /// Builds a problem-details body. For an EHubException the title is 'Chorus Hub Error:
        /// &lt;code&gt;' and the detail is its prefixed message. For any other exception the title
        /// is the type name and the exception details are attached with stack traces cleared.
        /// </summary>
        private async Task ResponseError(HttpStatusCode statusCode, Exception ex, HttpContext context)
        {
            context.Response.StatusCode = (int)statusCode;
            context.Response.ContentType = "application/json";

            EHubProblemDetails problemDetails;
            if (ex is EHubException imex)
            {
                string problemsType = "Chorus Hub" + " Error: " + imex.Error;
                problemDetails = new EHubProblemDetails
                {
                    Title = problemsType,
                    Status = (int)imex.HttpStatusCode,
                    Detail = imex.Message
                };
            }
            else
            {
                problemDetails = new EHubProblemDetails
                {
                    Title = ex.GetType().FullName,
                    Status = (int)statusCode,
                    Detail = ex.Message,
                    exception = WithoutStackTrace(new EHubExceptionResponse(ex))
                };
            }
            var response = problemDetails.SerializeToJsonString();
            await context.Response.WriteAsync(response);
        }
        private static EHubExceptionResponse WithoutStackTrace(EHubExceptionResponse response)
        {
            // Clears StackTrace on the response and on each BaseException below it, so the
            // serialized body carries no stack trace.
            for (var current = response; current != null; current = current.BaseException)
            {
                current.StackTrace = null;
            }
            return response;
        }
        /// <summary>
        /// Writes one entry: '#seq: [remote ip] METHOD path?query status elapsedms'. It then adds
        /// User-Agent, Content-Type, Content-Length, Content-Encoding and X-Originator-Id when
        /// present, followed by the captured body if there is one. No other headers appear in this
        /// entry.
        /// </summary>
        private void LogRequest(
            LogLevel logLv,
            long seqNo,
            Exception? ex,
            HttpContext context,
            string? body,
            long elapsed)
        {
            var req = context.Request;
            var resp = context.Response;
            var sb = new StringBuilder($"#{seqNo}: [{context.Connection.RemoteIpAddress!.ToString()}] ");
            AppendHeadLine(sb, req);
            sb.Append($" {resp.StatusCode} {elapsed}ms");
            sb.AppendLine();
            if (req.Headers.TryGetValue("User-Agent", out var userAgent))
            {
                sb.AppendLine($"User-Agent: {userAgent}");
            }
            if (req.ContentType != null)
            {
                sb.AppendLine($"Content-Type: {req.ContentType}");
            }
            if (req.ContentLength != null)
            {
                sb.AppendLine($"Content-Length: {req.ContentLength.Value}");
            }
            var acceptEncoding = req.Headers.ContentEncoding;
            if (acceptEncoding.Count > 0)
            {
                string value = acceptEncoding[0]!;
                sb.AppendLine($"Content-Encoding: {value}");
            }
            if (req.Headers.TryGetValue("X-Originator-Id", out var appid))
            {
                sb.AppendLine($"{"X-Originator-Id"}: {appid}");
            }
            if (!string.IsNullOrEmpty(body))
            {
                sb.AppendLine(body);
            }
            _logger.Log(logLv, ex, sb.ToString());
        }
        /// <summary>
        /// Appends 'METHOD path' and the query string, which already starts with '?', for example
        /// 'GET /items?id=3'.
        /// </summary>
        private static StringBuilder AppendHeadLine(StringBuilder sb, HttpRequest req)
        {
            sb.Append($"{req.Method}" + " ");
            if (req.Path.HasValue)
                sb.Append(req.Path.Value);
            if (req.QueryString.HasValue)
                sb.Append(req.QueryString.Value);
            return sb;
        }
    }
}
