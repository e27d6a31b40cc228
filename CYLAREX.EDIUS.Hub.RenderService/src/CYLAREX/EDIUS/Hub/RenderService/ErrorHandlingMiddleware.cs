/*
 * ASP.NET Core middleware that wraps the rest of the pipeline in a try/catch. It turns any
 * exception that escapes into a JSON body, with a status code chosen from the exception type. The
 * body carries the exception's type name, message and HResult, plus one nested inner object when
 * an inner exception exists.
 */
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public class ErrorHandlingMiddleware
    {
        private readonly RequestDelegate next;

        public ErrorHandlingMiddleware(RequestDelegate next) {
            this.next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            try {
                await next(context);
            }
            catch (Exception ex) {
                await HandleExceptionAsync(context, ex);
            }
        }

        private static object ExceptionToObject(Exception exception)
        {
            // For a chain A -> B -> C, inner describes C, the innermost exception returned by
            // GetBaseException, and skips B. Since C has no InnerException, the recursion ends
            // after one level.
            if (exception.InnerException != null) {
                return new
                {
                    type = exception.GetType().FullName,
                    message = exception.Message,
                    code = exception.HResult,
                    inner = ExceptionToObject(exception.GetBaseException())
                };
            }

            return new {
                type = exception.GetType().FullName,
                code = exception.HResult,
                message = exception.Message
            };
        }

        private static Task HandleExceptionAsync(HttpContext context, Exception exception)
        {
            var code = HttpStatusCode.InternalServerError;

            // The is checks also match subclasses. For example, ObjectDisposedException derives
            // from InvalidOperationException, so it maps to 400 as well.
            if (exception is System.Collections.Generic.KeyNotFoundException)
            {
                code = HttpStatusCode.NotFound;
            }
            else if (exception is UnauthorizedAccessException)
            {
                code = HttpStatusCode.Unauthorized;
            }
            else if (exception is InvalidOperationException)
            {
                code = HttpStatusCode.BadRequest;
            }

            // This check runs after the type mapping, so an inner SQLite unique-constraint failure
            // replaces any code chosen above with 409.
            if (exception.InnerException != null && exception.InnerException.Message.StartsWith("SQLite Error 19: 'UNIQUE constraint failed:"))
                code = HttpStatusCode.Conflict;

            var result = JsonConvert.SerializeObject(ExceptionToObject(exception));
            context.Response.ContentType = "application/json";
            context.Response.StatusCode = (int)code;
            return context.Response.WriteAsync(result);
        }
    }
}
