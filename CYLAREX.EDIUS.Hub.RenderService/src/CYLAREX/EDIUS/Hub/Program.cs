/*
 * Wraps another ISystemIOOperation and logs each call at debug level before forwarding it to the
 * wrapped instance. The caller supplies both the wrapped instance and the logger.
 */
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub
{
    public class SystemIOOperationLogger : ISystemIOOperation
    {
        private ISystemIOOperation _body;
        private Microsoft.Extensions.Logging.ILogger _logger;
        public SystemIOOperationLogger(ISystemIOOperation body, Microsoft.Extensions.Logging.ILogger logger)
        {
            _body = body;
            _logger = logger;
        }

        public void Directory_Delete(string path, bool recursive)
        {
            _logger.LogDebug("Directory_Delete({path}, {recursive})", path, recursive);
            _body.Directory_Delete(path, recursive);
        }
        public bool File_Exists(string path)
        {
            // The scope groups the argument and result log lines of one call, and it ends when the
            // method returns.
            using var logScope = _logger.BeginScope("File_Exists");
            _logger.LogDebug("File_Exists({path})", path);
            var ret = _body.File_Exists(path);
            // The result is logged only after the call, so if the wrapped call throws, only the
            // argument line is logged.
            _logger.LogDebug(" -> {ret}", ret);
            return ret;
        }
    }
}
