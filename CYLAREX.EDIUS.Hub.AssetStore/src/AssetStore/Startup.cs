/*
 * Sets up the Asset Store web host. The runtime first calls ConfigureServices, which binds
 * settings sections, JWT bearer authentication, two Swagger documents, CouchbaseLite, change
 * notification, the message client, CORS and the service graph. It then calls Configure, which
 * builds the middleware pipeline and optionally serves a static web client. Singletons such as the
 * schema helpers, change buffer and validator live across all requests, while scoped services are
 * created per request. A scoped service therefore must not be injected into a singleton.
 */
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.ModelBinders;
using static CYLAREX.EDIUS.Hub.HTTPRequest;
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Reflection;
using EHServiceUtility;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using System.Net.Http;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.Extensions.FileProviders;
using Microsoft.AspNetCore.ResponseCompression;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            // Makes the current HttpContext readable through IHttpContextAccessor, including from
            // singletons.
            services.AddHttpContextAccessor();

            // Registers the compression providers, by default Brotli and Gzip. It has no effect
            // until UseResponseCompression runs in Configure.
            services.AddResponseCompression();

            services
                .AddControllers(o =>
                {
                    // Query parameters and model members without '?' are optional to the
                    // controllers (they test them for null); only [Required] ones are required.
                    o.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true;
                })
                .AddJsonOptions(t =>
                {
                    // Controllers read and write JSON with the options SetupForEdius applies, so
                    // request and response formats follow them.
                    t.JsonSerializerOptions.SetupForEdius();
                });

            // Each settings class binds to a configuration section by name. A missing section
            // yields options with default values rather than an error.
            services.Configure<SyncSettings>(Configuration.GetSection("Sync"));
            services.Configure<Settings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.HTTPRequest"));
            services.Configure<CouchbaseLiteSettings>(Configuration.GetSection("Couchbase.Lite"));
            services.ConfigureServerSettings(Configuration);
            services.Configure<CBLAssetRepositorySettings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.CBL.CBLAssetRepository"));   // for clip
            services.Configure<GzipDecompressionSettings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.GzipDecompression"));      // for model binder


            services.AddAuthentication().AddJwtBearer("Bearer", options =>
            {
                // Tokens are issued by the Identity service. Its authority is used to fetch the
                // OpenID metadata and signing keys, so it must be reachable when the first token
                // is validated.
                options.Authority = EHServiceUtil.GetBaseUrl(serviceEnum.Identity, true);
                // With audience and issuer checks switched off, validation relies on the token's
                // signature and lifetime checks.
                options.TokenValidationParameters = new Microsoft.IdentityModel.Tokens.TokenValidationParameters()
                {
                    ValidateAudience = false,
                    ValidateIssuer = false,
                    
                };
                // The metadata fetch accepts a certificate that passes normal checks. It also
                // accepts any certificate when the request targets a loopback address, so a
                // self-signed certificate on the local machine still works.
                options.BackchannelHttpHandler = new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) =>
                        errors == SslPolicyErrors.None || (message.RequestUri != null && message.RequestUri.IsLoopback)
                };
                // Replacing the handler with MapInboundClaims off keeps claim types as written in
                // the token. For example, 'sub' stays 'sub' instead of being mapped to the long
                // NameIdentifier claim URI.
                options.TokenHandlers.Clear();
                options.TokenHandlers.Add(new JwtSecurityTokenHandler { MapInboundClaims = false });

            });



            // Register Swagger but SwaggerDocument will be loaded later.
            services.AddSwaggerGen(c =>
            {
                // The names v1 and v1internal are the document keys that appear in the Swagger
                // JSON route. Version is only display text.
                c.SwaggerDoc("v1", new Microsoft.OpenApi.OpenApiInfo { Title = "Chorus Hub Asset Store API", Description = "Asset Store is a service that manages the metadata of asset and project.", Version = "v1" });
                c.SwaggerDoc("v1internal", new Microsoft.OpenApi.OpenApiInfo { Title = "Chorus Hub Asset Store API - Internal", Description = "Asset Store is a service that manages the metadata of asset and project.", Version = "v1-internal" });
                c.EnableAnnotations();
                // Declared as an ApiKey in the Authorization header, so Swagger UI sends the typed
                // value unchanged. The user must therefore include the 'Bearer ' prefix, as the
                // description shows.
                c.AddSecurityDefinition("Bearer", new Microsoft.OpenApi.OpenApiSecurityScheme()
                {
                    Description = "Example: 'Bearer <access-token>'",
                    Name = "Authorization",
                    In = Microsoft.OpenApi.ParameterLocation.Header,
                    Type = Microsoft.OpenApi.SecuritySchemeType.ApiKey,
                    Scheme = "Bearer"
                });

                // Attaches the Bearer requirement to the operations of every generated document.
                c.AddSecurityRequirement((document) => new Microsoft.OpenApi.OpenApiSecurityRequirement()
                {
                    [new Microsoft.OpenApi.OpenApiSecuritySchemeReference("Bearer", document)] = new List<string>()
                });

                c.SchemaFilter<SwaggerSchemaFilter>();
                c.DocumentFilter<CustomDocumentFilter>();

                // All four XML documentation files are expected next to the application binaries.
                // Passing includeControllerXmlComments false keeps controller class summaries in
                // those files from becoming tag descriptions.
                string xmlFile = $"{Assembly.GetExecutingAssembly().GetName().Name}.xml";
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, xmlFile), includeControllerXmlComments: false);
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Common.xml"));
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Models.xml"), includeControllerXmlComments: false);
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "AssetStore.Common.xml"));
            });

            //// Health service
            services.AddMaintenanceService<AssetStoreMaintenanceTask>();

            // Change notification
            services.AddHostedService<ChangeBufferSubscriber<AssetChangeTag>>();
            // The second registration resolves the first, so the generic and the non-generic
            // IChangeBuffer share one instance. Registering ChangeBuffer twice would create two
            // separate buffers.
            services.AddSingleton<IChangeBuffer<AssetChangeTag>, ChangeBuffer<AssetChangeTag>>();
            services.AddSingleton<IChangeBuffer>(x => x.GetService<IChangeBuffer<AssetChangeTag>>());

            // AssetStore
            services.AddSingleton<IDateTimeService, DateTimeService>();
            services.AddSingleton<IAssetSearchDataSchemaHelper, AssetSearchDataSchemaHelper>();
            services.AddSingleton<ISearchDataSchemaHelper, Search.SearchDataSchemaHelper>();
            services.AddSingleton<IMetadataSchemaHelper, MetadataSchemaHelper>();
            services.AddSingleton<IHashService, HashService>();

            // Metadata Schema
            services.AddSingleton<IMetadataLoader, MetadataLoader>();
            // One MetadataValidator instance serves both IMetadataValidator and
            // IMetadataNameResolver, so both views share its state.
            services.AddSingleton<MetadataValidator>();
            services.AddSingleton<IMetadataValidator>(x => x.GetService<MetadataValidator>());
            services.AddSingleton<IMetadataNameResolver>(x => x.GetService<MetadataValidator>());

            // CBL
            services.AddSingleton<IAssetModelService, AssetModelService>();
            services.AddSingleton<IUriService, UriService>();
            services.AddSingleton<IIDService, IDService>();

            // Sync
            services.AddSingleton<ISyncContextService, SyncContextService>();
            // A new instance is created per request scope.
            services.AddScoped<ISyncTargetService, SyncTargetService>();

            // AssetStore Services
            services.AddScoped<IAttachmentService, AttachmentService>();
            services.AddScoped<IProjectService, ProjectService>();
            services.AddScoped<IProjectOperator, ProjectOperator>();
            services.AddSingleton<IProjectUtil, ProjectUtil>();
            services.AddScoped<IMarkerService, MarkerService>();
            services.AddScoped<IClipService, ClipService>();
            services.AddScoped<IAssociationService, AssociationService>();
            services.AddScoped<IAssetService, AssetService>();
            services.AddScoped<IMetadataService, MetadataService>();
            // Transient means a new instance on every resolution.
            services.AddTransient<IJsonPatchService, JsonPatchService>();


            //// CouchbaseLite
            services.AddCouchbaseLite("Asset Store");

            // nameof gives the configuration key "messageServiceBaseUrl". When that key is absent,
            // the value is null and the Message service base URL is used instead.
            string messageServiceBaseUrl = Configuration.GetValue<string>(nameof(messageServiceBaseUrl));
            messageServiceBaseUrl ??= EHServiceUtil.GetBaseUrl(serviceEnum.Message, true);
            services.AddMessageServiceClient(messageServiceBaseUrl);
            MessageServiceClient.Configure(Configuration);

            services.AddChangeNotification<AssetChangeTag>("eh-asset-change");

            // Registered on a static converter rather than through dependency injection, so it
            // applies process-wide.
            CBLConverter.AddFactory(new CBLAssetConverterFactory());


            services.AddCors(options =>
            {
                options.AddDefaultPolicy(builder =>
                {
                    builder
                        .SetIsOriginAllowed(origin => Uri.TryCreate(origin, UriKind.Absolute, out Uri originUri) && originUri.Host == "localhost")
                        .AllowAnyMethod()
                        .AllowAnyHeader()
                        .AllowCredentials();
                }
                    );
            });
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger, ILoggerFactory loggerFactory)
        {
            CYLAREX.EDIUS.Hub.CBL.CBLExtensions.Configure(loggerFactory);

            this.Configuration.CorrectUrlSettings(logger);

            if (env.IsDevelopment())
            {
                // Only in the Development environment, and placed first so it catches errors from
                // everything after it.
                app.UseDeveloperExceptionPage();
            }
            // Middleware order matters: compression wraps every later component. The exception
            // middleware sits ahead of maintenance and routing, so it sees errors thrown by either
            // and by the endpoints.
            app.UseResponseCompression();

            app.UseMiddleware<EHubExceptionMiddleWare>();
            app.UseMiddleware<MaintenanceMiddleware>();

            app.UseRouting();

            // Must run after UseRouting and before UseAuthorization and UseEndpoints so CORS
            // metadata on the matched endpoint applies.
            app.UseCors();

            // Sits between routing and endpoints so that authorization metadata on the matched
            // endpoint is enforced.
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });
            
            string fileServerRoot = Configuration.GetValue<string>("FileServerRoot");

            string webClientPath = null;

            if (!string.IsNullOrEmpty(fileServerRoot))
            {
                // A fully qualified path is used as given, and a relative one is joined to the
                // executable's directory. For example, "ui" with the process in /opt/app gives
                // /opt/app/ui. A rooted but not fully qualified path, such as a drive-relative
                // one, matches neither branch and falls through to the default. The configured
                // path is not checked for existence.
                if (Path.IsPathFullyQualified(fileServerRoot))
                {
                    webClientPath = fileServerRoot;
                }
                else if (!Path.IsPathRooted(fileServerRoot)) // Relative Path
                {
                    webClientPath = Path.Combine(Path.GetDirectoryName(Environment.ProcessPath), fileServerRoot);
                }
            }

            if (string.IsNullOrEmpty(webClientPath))
            {
                // Fallback order is a "webclient" folder beside the executable, then one under the
                // current directory. If neither exists, the empty result turns the file server
                // off.
                webClientPath = Path.Combine(Path.GetDirectoryName(Environment.ProcessPath), "webclient");

                if (!Directory.Exists(webClientPath))
                {
                    webClientPath = Path.Combine(Directory.GetCurrentDirectory(), "webclient");

                    if (!Directory.Exists(webClientPath))
                    {
                        webClientPath = string.Empty;
                    }
                }
            }

            if (!string.IsNullOrEmpty(webClientPath))
            {
                // Added after UseEndpoints, so it receives only requests no controller matched.
                // Default files let a request for the folder itself return its index page, and
                // directory listings stay hidden.
                app.UseFileServer(new FileServerOptions() {
                    EnableDefaultFiles = true,
                    EnableDirectoryBrowsing = false,
                    FileProvider = new PhysicalFileProvider(webClientPath),
                    RequestPath = new PathString("/edius-hub/asset/v1/webclient"),
                });
            }
        }
    }
}
