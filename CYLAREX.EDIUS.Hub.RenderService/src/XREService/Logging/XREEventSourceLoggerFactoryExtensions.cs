using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;

namespace XREService.Logging
{
    public static class XREEventSourceLoggerFactoryExtensions
    {
        /// <summary>
        /// Adds the XRE event source logger to the logging builder.
        /// </summary>
        /// <param name="builder">The extension method argument.</param>
        public static ILoggingBuilder AddXREEventSourceLogger(this ILoggingBuilder builder)
        {
            // Null checks come first so the provider is never created for a null builder.
            if (builder == null)
            {
                throw new ArgumentNullException(nameof(builder));
            }
            var provider = new XREEventSourceLoggerProvider(XREEventSource.Instance);
            // TryAddEnumerable skips registering when a provider of this same implementation type
            // is already present.
            builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<ILoggerProvider>(provider));
            return builder;
        }


        /// <summary>
        /// Adds the XRE event source logger to the factory.
        /// </summary>
        /// <param name="factory">The extension method argument.</param>
        public static ILoggerFactory AddXREEventSourceLogger(this ILoggerFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }
            var provider = new XREEventSourceLoggerProvider(XREEventSource.Instance);
            // Unlike the builder overload, this adds the provider again on every call.
            factory.AddProvider(provider);
            return factory;
        }
    }
}
