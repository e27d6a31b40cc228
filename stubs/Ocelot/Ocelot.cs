// Stand-in for Ocelot's service registration (AddOcelotUsingBuilder, AddDelegatingHandler) and its
// middleware (UseOcelot), written from CYLAREX.EDIUS.Hub.ApiGateway's callers. A request that matches a route of the
// live table is forwarded by Yarp.ReverseProxy's IHttpForwarder to the route's first downstream
// host, through the route's delegating handlers; a request that matches none gets 404.
using System.Diagnostics;
using System.Net;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Ocelot.Configuration.Repository;
using Ocelot.Configuration.Setter;
using Yarp.ReverseProxy.Forwarder;

namespace Ocelot.DependencyInjection
{
    public interface IOcelotBuilder
    {
        IServiceCollection Services { get; }
        IConfiguration Configuration { get; }
        IOcelotBuilder AddDelegatingHandler<THandler>(bool global = false) where THandler : DelegatingHandler;
    }

    /// <summary>The delegating handler types added, each global (every route) or by name (the route's DelegatingHandlers).</summary>
    public class DelegatingHandlerTypes
    {
        public List<(Type type, bool global)> Types { get; } = new();
    }

    internal class OcelotBuilder : IOcelotBuilder
    {
        private readonly DelegatingHandlerTypes handlers;
        public OcelotBuilder(IServiceCollection services, IConfiguration configuration, DelegatingHandlerTypes handlers)
        {
            Services = services;
            Configuration = configuration;
            this.handlers = handlers;
        }
        public IServiceCollection Services { get; }
        public IConfiguration Configuration { get; }
        public IOcelotBuilder AddDelegatingHandler<THandler>(bool global = false) where THandler : DelegatingHandler
        {
            handlers.Types.Add((typeof(THandler), global));
            return this;
        }
    }

    public static class ServiceCollectionExtensions
    {
        public static IOcelotBuilder AddOcelotUsingBuilder(this IServiceCollection services, IConfiguration configuration,
            Func<IMvcCoreBuilder, Assembly, IMvcCoreBuilder> customBuilder)
        {
            var handlers = new DelegatingHandlerTypes();
            services.AddHttpContextAccessor();
            services.AddHttpForwarder();
            services.AddSingleton(handlers);
            services.AddSingleton(_ => new FileConfigurationRepository(configuration));
            services.AddSingleton<IFileConfigurationRepository>(sp => sp.GetRequiredService<FileConfigurationRepository>());
            services.AddSingleton<IFileConfigurationSetter, FileConfigurationSetter>();
            customBuilder?.Invoke(services.AddMvcCore(), typeof(OcelotBuilder).Assembly);
            return new OcelotBuilder(services, configuration, handlers);
        }
    }
}

namespace Ocelot.Middleware
{
    using Ocelot.DependencyInjection;

    public static class OcelotMiddlewareExtensions
    {
        public static Task<IApplicationBuilder> UseOcelot(this IApplicationBuilder app)
        {
            var repository = app.ApplicationServices.GetRequiredService<FileConfigurationRepository>();
            var forwarder = app.ApplicationServices.GetRequiredService<IHttpForwarder>();
            var handlers = app.ApplicationServices.GetRequiredService<DelegatingHandlerTypes>();
            var checkedHandler = CreateHandler(false);
            var acceptAnyHandler = CreateHandler(true);

            app.Run(async context =>
            {
                // Takes the first route that matches, in table order, whereas Ocelot ranks
                // candidate routes by their priority before choosing one.
                foreach (var route in repository.Routes)
                {
                    if (!route.TryMatch(context.Request.Method, context.Request.Path.Value ?? "/", out var downstreamPath))
                        continue;
                    var file = route.File;
                    var hostAndPort = file.DownstreamHostAndPorts[0];
                    var scheme = string.IsNullOrEmpty(file.DownstreamScheme) ? "http" : file.DownstreamScheme;
                    var destinationPrefix = $"{scheme}://{hostAndPort.Host}:{hostAndPort.Port}";

                    HttpMessageHandler handler = file.DangerousAcceptAnyServerCertificateValidator ? acceptAnyHandler : checkedHandler;
                    // Orders handlers by when they were added, global or not: with A added before
                    // B, Reverse yields B then A, so A ends up outermost and sees the request
                    // first. Ocelot instead runs global handlers first and then the route's
                    // handlers in the order its DelegatingHandlers lists them.
                    var chain = handlers.Types.Where(h => h.global || file.DelegatingHandlers.Contains(h.type.Name)).Reverse();
                    foreach (var (type, _) in chain)
                    {
                        // Made outside the container: a container-made handler is disposed with the
                        // request scope, and with it the shared inner handler.
                        var delegating = (DelegatingHandler)ActivatorUtilities.CreateInstance(context.RequestServices, type);
                        delegating.InnerHandler = handler;
                        handler = delegating;
                    }
                    var invoker = new HttpMessageInvoker(handler, disposeHandler: false);
                    await forwarder.SendAsync(context, destinationPrefix, invoker, ForwarderRequestConfig.Empty, new DownstreamTransformer(downstreamPath));
                    return;
                }
                context.Response.StatusCode = StatusCodes.Status404NotFound;
            });
            return Task.FromResult(app);
        }

        private static SocketsHttpHandler CreateHandler(bool acceptAnyServerCertificate)
        {
            var handler = new SocketsHttpHandler
            {
                UseProxy = false,
                AllowAutoRedirect = false,
                AutomaticDecompression = DecompressionMethods.None,
                UseCookies = false,
                ActivityHeadersPropagator = new ReverseProxyPropagator(DistributedContextPropagator.Current),
                ConnectTimeout = TimeSpan.FromSeconds(15),
            };
            if (acceptAnyServerCertificate)
                handler.SslOptions.RemoteCertificateValidationCallback = (_, _, _, _) => true;
            return handler;
        }

        /// <summary>Copies the request, sends it to the route's downstream path (query kept) with the downstream host as Host.</summary>
        private sealed class DownstreamTransformer : HttpTransformer
        {
            private readonly string downstreamPath;
            public DownstreamTransformer(string downstreamPath) => this.downstreamPath = downstreamPath;

            public override async ValueTask TransformRequestAsync(HttpContext httpContext, HttpRequestMessage proxyRequest, string destinationPrefix, CancellationToken cancellationToken)
            {
                await base.TransformRequestAsync(httpContext, proxyRequest, destinationPrefix, cancellationToken);
                proxyRequest.RequestUri = RequestUtilities.MakeDestinationAddress(destinationPrefix, new PathString(downstreamPath), httpContext.Request.QueryString);
                proxyRequest.Headers.Host = null;
            }
        }
    }
}
