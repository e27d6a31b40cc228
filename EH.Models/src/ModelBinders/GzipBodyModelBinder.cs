using global::CYLAREX.EDIUS.Hub;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Options;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.ModelBinders
{
    /// Attribute to bind request body, automatically handling GZip decompression if Content-Encoding is gzip.
    public class FromBodyGzipAttribute : ModelBinderAttribute
    {
        /// <summary>
        /// Routes binding through GzipBodyModelBinder while still marking the parameter as
        /// body-sourced for MVC and Swagger.
        /// </summary>
        public FromBodyGzipAttribute() : base(typeof(GzipBodyModelBinder))
        {
            this.BindingSource = BindingSource.Body;
        }
    }

    /// <summary>
    /// Gzip decompression settings
    /// </summary>
    public class GzipDecompressionSettings
    {
        /// <summary>
        /// Maximum size of decompressed data in bytes.
        /// Default value is 500 MB. Set to 0 to disable the limit.
        /// </summary>
        public long MaxDecompressedSize { get; set; } = 500 * 1024 * 1024;
    }

    /// <summary>
    /// Custom model binder that supports GZip-compressed request bodies
    /// </summary>
    public class GzipBodyModelBinder : IModelBinder
    {
        /// <summary>
        /// An options monitor, so changes to the size limit take effect on the next request without
        /// a restart.
        /// </summary>
        private readonly IOptionsMonitor<GzipDecompressionSettings> _options;

        public GzipBodyModelBinder(
            IOptionsMonitor<GzipDecompressionSettings> options)
        {
            _options = options;
        }

        /// <summary>
        /// Gzip bodies are decompressed and parsed as JSON; other bodies go to the plain readers.
        /// Decompression and JSON errors become EHubException with EHubError.InvalidArg.
        /// </summary>
        public async Task BindModelAsync(ModelBindingContext bindingContext)
        {
            ArgumentNullException.ThrowIfNull(bindingContext);

            var request = bindingContext.HttpContext.Request;
            
            // Check the Content-Encoding header
            var contentEncoding = request.Headers.ContentEncoding.FirstOrDefault();

            // Other exceptions, such as cancellation, pass through unwrapped.
            try
            {
                // Only the first Content-Encoding value is checked, case-insensitively; a stacked
                // encoding such as "gzip, br" falls to the plain path.
                if (string.Equals(contentEncoding, "gzip", StringComparison.OrdinalIgnoreCase))
                {
                    // Fetch maximum decompressed data size
                    var maxSize = _options.CurrentValue.MaxDecompressedSize;
                    
                    // Decompress with GZipStream
                    await using var gzipStream = new GZipStream(request.Body, CompressionMode.Decompress, leaveOpen: true);
                    // A limit of zero or less means no limit, so a negative setting also turns the
                    // cap off.
                    if (maxSize > 0)
                    {
                        // Use size-limited stream
                        await using var limitedStream = new SizeLimitedStream(gzipStream, maxSize);
                        // The limit counts decompressed bytes, not wire bytes: with the default of
                        // 524,288,000, a small compressed body that expands beyond that is cut
                        // off.
                        var result = await limitedStream.DeserializeUsingRawJsonValue(
                            bindingContext.ModelType, bindingContext.HttpContext.RequestAborted);
                        bindingContext.Result = ModelBindingResult.Success(result);
                    }
                    else
                    {
                        // No limit (when set to 0)
                        var result = await gzipStream.DeserializeUsingRawJsonValue(
                            bindingContext.ModelType, bindingContext.HttpContext.RequestAborted);
                        bindingContext.Result = ModelBindingResult.Success(result);
                    }
                }
                else
                {
                    // Non-compressed: use existing standard processing
                    if (bindingContext.ModelType.IsRawJsonValueOrHolder())
                    {
                        // Raw JSON holder types read from the pipe reader; everything else is
                        // deserialized from the stream.
                        var model = await request.BodyReader.DeserializeUsingRawJsonValue(
                            bindingContext.ModelType, bindingContext.HttpContext.RequestAborted);
                        bindingContext.Result = ModelBindingResult.Success(model);
                    }
                    else
                    {
                        var model = await request.Body.DeserializeStreamAsync(
                            bindingContext.ModelType, bindingContext.HttpContext.RequestAborted);
                        bindingContext.Result = ModelBindingResult.Success(model);
                    }
                }
            }
            catch (InvalidDataException ex)
            {
                // Gzip decompression error
                throw new EHubException(EHubError.InvalidArg, 
                    "Failed to decompress request body. Ensure Content-Encoding is correct.", ex);
            }
            catch (JsonException ex)
            {
                // JSON parsing error
                throw new EHubException(EHubError.InvalidArg, 
                    "Failed to parse request body as JSON.", ex);
            }
        }
    }
}
