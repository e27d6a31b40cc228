/*
 * ASP.NET Core middleware that wraps the rest of the pipeline and turns any exception thrown
 * further down into a JSON error response. Invoke awaits the next delegate and, on an exception,
 * passes it to HandleExceptionAsync. That method picks a status code from the exception type and
 * may override it with 409 for a SQLite unique-constraint message. It then serializes the summary
 * built by ExceptionToObject and writes it with that status.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Common;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace CYLAREX.EDIUS.Hub.Controllers
{
    public class ErrorHandlingMiddleware
    {
        private readonly RequestDelegate next;

        public ErrorHandlingMiddleware(RequestDelegate next)
        {
            this.next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await next(context);
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(context, ex);
            }
        }

        /// <summary>
        /// Builds an anonymous object with the type name, message and HResult. When an inner
        /// exception exists, it nests the innermost base exception, not the direct inner one. That
        /// base has no inner exception, so the result is at most two levels deep.
        /// </summary>
        static object? ExceptionToObject(Exception exception)
        {
            if (exception.InnerException != null)
            {
                return new
                {
                    Type = exception.GetType().FullName,
                    Message = exception.Message,
                    HR = exception.HResult,
                    Inner = ExceptionToObject(exception.GetBaseException())
                };
            }
            else
            {
                return new
                {
                    Type = exception.GetType().FullName,
                    HR = exception.HResult,
                    Message = exception.Message
                };
            }
        }

        private static Task HandleExceptionAsync(HttpContext context, Exception exception)
        {
            var code = HttpStatusCode.InternalServerError;

            // Checks are type tests, so subclasses match too; for example, ObjectDisposedException
            // derives from InvalidOperationException and becomes 400. Any type not listed stays at
            // 500.
            if (exception is System.Collections.Generic.KeyNotFoundException)
                code = HttpStatusCode.NotFound;
            else if (exception is System.UnauthorizedAccessException)
                code = HttpStatusCode.Unauthorized;
            else if (exception is System.InvalidOperationException)
                code = HttpStatusCode.BadRequest;

            // Only the direct inner exception's message is checked, and a match replaces whatever
            // code was chosen above.
            if (exception.InnerException != null &&
                exception.InnerException.Message.StartsWith("SQLite Error 19: 'UNIQUE constraint failed:"))
            {
                code = HttpStatusCode.Conflict;
            }

            var result = JsonConvert.SerializeObject(ExceptionToObject(exception));
            context.Response.ContentType = "application/json";
            context.Response.StatusCode = (int)code;

            return context.Response.WriteAsync(result);
        }
    }
}
