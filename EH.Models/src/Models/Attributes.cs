namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Declares the render service document type of a class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class RenderServiceDocTypeAttribute : Attribute
    {
        /// <summary>
        /// The document type
        /// </summary>
        public RenderServiceDocType DocType { get; }

        /// <summary>
        /// Creates the attribute for the given document type.
        /// </summary>
        /// <param name="type">The document type</param>
        public RenderServiceDocTypeAttribute(RenderServiceDocType type)
        {
            // AllowMultiple is false, so a class carries at most one document type.
            DocType = type;
        }
    }

    /// <summary>
    /// Marks a type or property to be excluded from logging.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Interface)]
    public class IgnoreLoggingTypeAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a type or property as internal for the API documentation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Interface)]
    public class SwaggerInternalAttribute : Attribute
    {
    }
}
