using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using System.Text.Json;
using Swashbuckle.AspNetCore.Annotations;

#pragma warning disable IDE1006 // Naming Styles
namespace CYLAREX.EDIUS.Hub.Models
{
	/// <summary>
	/// Represents a request message that requests publishing.
	/// </summary>
	[RawJsonValueHolder]
	public class PublishMessage : System.IDisposable
	{
        public void Dispose()
        {
			// The null-conditional call lets a message with no data be disposed, and disposing it
			// more than once depends on RawJsonValue.Dispose.
			data?.Dispose();
        }
        /// <summary>
        /// Subject to which to publish
        /// </summary>
        public string subject { get; set; }
		
		/// <summary>
		/// Data to be sent
		/// </summary>
        public RawJsonValue data { get; set; }
		
		/// <summary>
		/// Additional data for the publisher to be given to the subscriber
		/// </summary>
        public GenericObject metadata { get; set; }
    }

    /// <summary>
    /// <seealso cref="PublishRequest"/> request-body.
    /// </summary>
    [SwaggerSchemaFilter(typeof(PublishRequestFilter))]
    [RawJsonValueHolder]
    public class PublishRequest : List<PublishMessage>, IDisposable
	{
		public void Dispose()
		{
			// Disposing the list disposes each message's data; the messages stay in the list
			// afterwards.
			foreach (var message in this)
			{
				message.Dispose();
			}
		}
	}

    /// <summary>
    /// <seealso cref="SubscribeRequest"/> request-body.
    /// </summary>
    public class SubscribeRequest
	{
		/// <summary>
		/// Subject from which to subscribe
		/// </summary>
        public string subject { get; set; }
		
		/// <summary>
		/// Exclude messages prior to and including this sequence number
		/// </summary>
        public string sequence { get; set; }
		
		/// <summary>
		/// Receive messages for the specified number of seconds
		/// </summary>
        public int? timeout { get; set; }

        /// <summary>
        /// Maximum number of messages to be received
        /// </summary>
        public int? maxResults { get; set; }
		
		/// <summary>
		/// JSON-based query for filtering messages
		/// </summary>
        public JsonElement? query { get; set; }

        public int GetTimeout()
        {
            // A missing timeout is treated as 0 seconds.
            return timeout ?? 0;
        }
    }

    /// <summary>
    /// Represents a result message as an element of the subscribe <see cref="System.Collections.Generic.List{SubscribeMessage}"/>.
    /// </summary>
    /// <remarks>
    /// <see cref="DataType" /> attribute value will be used for overwriting the response content MIME type.
    /// </remarks>
    [RawJsonValueHolder]
    public class SubscribeMessage : System.IDisposable
	{
        public void Dispose()
        {
			// Releases the raw payload held by this message; data may be null.
			data?.Dispose();
        }
		
		/// <summary>
		/// Sequence number of the message
		/// </summary>
        public string sequence { get; set; }

        /// <summary>
        /// The subject
        /// </summary>
        public string subject { get; set; }

        /// <summary>
        /// When this message has been published
        /// </summary>
        public System.DateTime published { get; set; }
		
		/// <summary>
		/// The metadata
		/// </summary>
        public GenericObject metadata { get; set; }
		
		/// <summary>
		/// The payload
		/// </summary>
        public RawJsonValue data { get; set; }

    }
}
