/*
 * Sets up the web host of an OpenID Connect token server backed by OpenIddict, together with its
 * controllers, Swagger documents, CORS, change-notification services and a Couchbase Lite store.
 * ConfigureServices reads the "IdentityService" settings section and picks either a shared
 * in-memory SQLite database or a file on disk for the OpenIddict entities. It then registers the
 * authorization-code, client-credentials and refresh-token flows. While the server options are
 * being built, broken development certificates are removed from the current user's store, and the
 * outcome is kept in two fields. Configure runs later, reports those removals, and builds the
 * middleware pipeline in an order that routing and authentication depend on.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Authentication.Negotiate;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Server.IISIntegration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using Microsoft.OpenApi;
using OpenIddict.Abstractions;
using OpenIddict.Server;
using Quartz;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using EHServiceUtility;
using static OpenIddict.Abstractions.OpenIddictConstants;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class Startup
    {
        /// <summary>
        /// Set during ConfigureServices by the certificate check and read by Configure, which has a
        /// logger to report the removal; ConfigureServices takes no logger.
        /// </summary>
        bool encryptionCertificateRemoved = false;
        bool signingCertificateRemoved = false;
        /// <summary>
        /// A shared-cache in-memory SQLite database exists only while at least one connection to it
        /// is open, so this field holds one open for the app's lifetime.
        /// </summary>
        SqliteConnection _inMemorySqliteConnection;

        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        /// <summary>
        /// Opens the current user's personal store for writing and finds certificates whose subject
        /// exactly matches the given common name, expired ones included. If at least one is inside
        /// its validity window, every match has its RSA private key read, and any certificate whose
        /// read throws is removed. The method returns true only if something was removed. With no
        /// currently valid match, nothing is touched.
        /// </summary>
        private bool RemoveCertificateIfBroken(string commonName) {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser)) {
                store.Open(OpenFlags.ReadWrite);

                // Builds the distinguished name in the form the subject search compares against.
                var dn = new X500DistinguishedName("CN=" + commonName);

                var certificates = store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, dn.Name, false).OfType<X509Certificate2>().ToList();
                // NotBefore and NotAfter are local times, so they are compared with local
                // DateTime.Now. Example: one expired and one valid certificate means both are
                // probed below.
                if (certificates.Any(x => x.NotBefore < DateTime.Now && x.NotAfter > DateTime.Now)) {
                    var removed = false;

                    certificates.ForEach(c => {
                        try {
                            // The cast result is thrown away; only an exception matters. A key
                            // that is missing or not RSACng gives null without throwing, so that
                            // certificate stays.
                            _ = c.GetRSAPrivateKey() as System.Security.Cryptography.RSACng;
                        } catch {
                            store.Remove(c);
                            removed = true;
                        }
                    });

                    return removed;
                }

                return false;
            }
        }

        // This method gets called by the runtime. Use this method to add services to the container.
        // For more information on how to configure your application, visit https://go.microsoft.com/fwlink/?LinkID=398940
        public void ConfigureServices(IServiceCollection services)
        {
            // Nullable settings that are absent from configuration fall back to the constants
            // below.
            var settings = new IdentityServiceSettings();
            Configuration.GetSection("IdentityService").Bind(settings);
            bool useInMemoryDatabase = settings.UseInMemoryDatabase ?? IdentityServiceConstants.UseInMemoryDatabaseDefault;
            int accessTokenLifetimeSeconds = settings.AccessTokenLifetimeSeconds ?? IdentityServiceConstants.AccessTokenLifetimeSecondsDefault;
            int refreshTokenLifetimeSeconds = settings.RefreshTokenLifetimeSeconds ?? IdentityServiceConstants.RefreshTokenLifetimeSecondsDefault;
            services.AddControllers().AddJsonOptions(options => options.JsonSerializerOptions.SetupForEdius());

            services.Configure<SyncSettings>(Configuration.GetSection("Sync"));
            services.Configure<CouchbaseLiteSettings>(Configuration.GetSection("Couchbase.Lite"));

            services.AddTransient<IJsonPatchService, JsonPatchService>();

            services.AddScoped<IUserService, UserService>();

            services.AddMaintenanceService<IdentityServiceMaintenanceTask>();

            // The non-generic interface is resolved through the generic singleton, so both hand
            // out one shared instance. This works even though that registration comes later,
            // because the factory runs only on first resolve.
            services.AddSingleton<IChangeBuffer>(x => x.GetService<IChangeBuffer<IdentityChangeTag>>());
            services.AddHostedService<ChangeBufferSubscriber<IdentityChangeTag>>();
            services.AddSingleton<IChangeBuffer<IdentityChangeTag>, ChangeBuffer<IdentityChangeTag>>();

            var msgBufferBaseUrl = Configuration.GetValue<string>("MessageServiceBaseUrl");
            // A configured base URL takes precedence over the computed one.
            if (msgBufferBaseUrl == null) msgBufferBaseUrl = EHServiceUtil.GetBaseUrl(serviceEnum.Message, true);
            services.AddMessageServiceClient(msgBufferBaseUrl);
            services.AddChangeNotification<IdentityChangeTag>("eh-identity-change");
            services.AddScoped<ISyncTargetService, SyncTargetService>();
            services.AddSingleton<ISyncContextService, SyncContextService>();
            services.ConfigureServerSettings(Configuration);


            // Two documents are produced, "v1" and "v1internal"; the document filter is registered
            // for both.
            services.AddSwaggerGen(settings =>
            {
                settings.SwaggerDoc("v1", new OpenApiInfo { Title = "Chorus Hub Identity Service API", Description = "Identity Service is a service that manages user informations.", Version = "v1" });
                settings.SwaggerDoc("v1internal", new OpenApiInfo { Title = "Chorus Hub Identity Service API - Internal", Description = "Identity Service is a service that manages user informations.", Version = "v1-internal" });
                settings.EnableAnnotations();
                // Declared as an API key in the Authorization header, so the UI sends the typed
                // text verbatim, which is why the "Bearer " prefix must be typed as in the
                // example.
                settings.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
                {
                    Description = "Example: 'Bearer <access-token>'",
                    Name = "Authorization",
                    In = ParameterLocation.Header,
                    Type = SecuritySchemeType.ApiKey,
                    Scheme = "Bearer"
                });
                settings.AddSecurityRequirement(document => new OpenApiSecurityRequirement
                {
                    [new OpenApiSecuritySchemeReference("Bearer", document)] = new List<string>()
                });
                settings.SchemaFilter<CYLAREX.EDIUS.Hub.Models.SwaggerSchemaFilter>();
                settings.DocumentFilter<CustomDocumentFilter>();

                // The XML files are read from the application base directory, next to the built
                // assembly.
                var xmlFilename = $"{Assembly.GetExecutingAssembly().GetName().Name}.xml";
                settings.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, xmlFilename));
                settings.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Common.xml"));
                settings.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Models.xml"));
            });

            services.AddCors(options => {
                options.AddDefaultPolicy(builder =>
                     {
                         builder.SetIsOriginAllowed(origin => {
                                                        return Uri.TryCreate(origin, UriKind.Absolute, out var url) && url.Host == "localhost";
                                                    })
                                .AllowAnyMethod()
                                .AllowAnyHeader()
                                .AllowCredentials();
                     });
            });
            services.AddCouchbaseLite("Identity Service");
            // Registers into a static converter list, which is process-wide state outside the
            // container.
            CYLAREX.EDIUS.Hub.CBL.CBLConverter.AddFactory(new CYLAREX.EDIUS.Hub.CBL.UserCBLConverterFactory());

            string sqliteConnectionString;
            if (useInMemoryDatabase) {
                // Memory mode with shared cache and a fixed name "db" makes every connection using
                // this string see the same database.
                var connection_string_builder = new SqliteConnectionStringBuilder {
                    DataSource = "db",
                    Mode = SqliteOpenMode.Memory,
                    Cache = SqliteCacheMode.Shared
                };

                sqliteConnectionString = connection_string_builder.ToString();

                _inMemorySqliteConnection = new SqliteConnection(sqliteConnectionString);
                _inMemorySqliteConnection.Open();
            } else {
                var dataServiceFolderName = "data-oidc2";
                // The folder is created when missing, since SQLite creates the file but not its
                // directory.
                var serviceDirectory = Path.Combine(EHServiceUtil.GetProgramDataServiceFolder("Identity Service"), dataServiceFolderName);
                if (!Directory.Exists(serviceDirectory))
                    Directory.CreateDirectory(serviceDirectory);
                var CouchbaseDirectory = Path.Combine(serviceDirectory, "oidc.sqlite3");
                sqliteConnectionString = "Data Source=" + CouchbaseDirectory;
            }

            // Registered as the plain DbContext type; UseOpenIddict adds the OpenIddict entity
            // sets to it.
            services.AddDbContext<DbContext>(options =>
            {
                options.UseSqlite(sqliteConnectionString);
                options.UseOpenIddict();
            });


            // Register the Quartz.NET service and configure it to use the in-memory store.
            services.AddQuartz(options =>
            {
                options.UseSimpleTypeLoader();
                // Scheduled jobs live only in memory and are lost on restart.
                options.UseInMemoryStore();
            });

            // Register the Quartz.NET service and configure it to block shutdown until jobs are complete.
            services.AddQuartzHostedService(options => options.WaitForJobsToComplete = true);
            // Windows Negotiate authentication is added without being set as the default scheme.
            services.AddAuthentication()
                .AddNegotiate();

            services.AddHttpContextAccessor();

            services.AddOpenIddict()

                // Register the OpenIddict core components.
                .AddCore(options =>
                {
                    // Configure OpenIddict to use the Entity Framework Core stores and models.
                    // Note: call ReplaceDefaultEntities() to replace the default OpenIddict entities.
                    options.UseEntityFrameworkCore()
                           .UseDbContext<DbContext>();

                    // Enable Quartz.NET integration.
                    options.UseQuartz()

                           .SetMinimumAuthorizationLifespan(TimeSpan.FromHours(2))
                           .SetMinimumTokenLifespan(TimeSpan.FromHours(2));

                    // The open generic type is closed over the application entity type by
                    // OpenIddict.
                    options.ReplaceApplicationManager(typeof(CustomApplicationManager<>));
                })


                // Register the OpenIddict server components.
                .AddServer(options => {
                    // Enable the authorization, token and userinfo endpoints.
                    options.SetAuthorizationEndpointUris("connect/authorize")
                           .SetTokenEndpointUris("connect/token")
                           .SetIntrospectionEndpointUris("connect/introspect")
                           .SetConfigurationEndpointUris(".well-known/openid-configuration")
                           .SetJsonWebKeySetEndpointUris(".well-known/jwks")
                           .SetUserInfoEndpointUris("connect/userinfo");

                    // Only these scopes can be requested; anything else is rejected by the server.
                    options.RegisterScopes("openid", "profile", "ehub_api");

                    // Enable the authorization code, client credentials and refresh token flows.
                    options
                           .AllowAuthorizationCodeFlow()
                           .AllowClientCredentialsFlow()
                        .AllowRefreshTokenFlow();

                    // For details regarding which Windows registry key is used for Certificates: https://learn.microsoft.com/en-us/dotnet/api/system.security.cryptography.x509certificates.storename?view=net-7.0

                    encryptionCertificateRemoved = RemoveCertificateIfBroken("OpenIddict Server Encryption Certificate");
                    // Runs before the development certificates are registered, so a certificate
                    // with an unreadable key is already gone and a usable one is found or
                    // generated instead.
                    signingCertificateRemoved = RemoveCertificateIfBroken("OpenIddict Server Signing Certificate");

                    options.AddDevelopmentEncryptionCertificate()
                           .AddDevelopmentSigningCertificate();

                    // Register the ASP.NET Core host and configure the ASP.NET Core options.
                    options.UseAspNetCore()
                        .EnableAuthorizationEndpointPassthrough()
                        .EnableTokenEndpointPassthrough()
                        .EnableUserInfoEndpointPassthrough()
                        .EnableStatusCodePagesIntegration();

                    // Access tokens are issued as signed but unencrypted JWTs, so their claims can
                    // be read without the encryption key.
                    options.DisableAccessTokenEncryption();

                    // Lifetimes come from settings in seconds. Example: 3600 yields one-hour
                    // access tokens.
                    options.SetAccessTokenLifetime(TimeSpan.FromSeconds(accessTokenLifetimeSeconds));
                    options.SetRefreshTokenLifetime(TimeSpan.FromSeconds(refreshTokenLifetimeSeconds));
                })


                // Register the OpenIddict validation components.
                .AddValidation(options => {
                    // Import the configuration from the local OpenIddict server instance.
                    options.UseLocalServer();

                    // Register the ASP.NET Core host.
                    options.UseAspNetCore();
                });
            // Added last, after the OpenIddict and database registrations.
            services.AddHostedService<Worker>();
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger)
        {
            // These flags were already set because ConfigureServices finishes before Configure is
            // called.
            if (encryptionCertificateRemoved) {
                logger.LogWarning("Encryption Certificate is broken. It's fixed.");
            }

            if (signingCertificateRemoved) {
                logger.LogWarning("Signing Certificate is broken. It's fixed.");
            }

            Configuration.CorrectUrlSettings(logger);

            if (env.IsDevelopment())
                app.UseDeveloperExceptionPage();
            // Registered before the maintenance middleware, so exceptions thrown there or further
            // down the pipeline reach this handler.
            app.UseMiddleware<EHubExceptionMiddleWare>();

            app.UseMiddleware<MaintenanceMiddleware>();

            // Forwarded host and scheme are applied before HTTPS redirection and routing so that the
            // redirect and URLs built from the request, such as those in the discovery document,
            // reflect the proxy's view.
            app.UseForwardedHeaders(new ForwardedHeadersOptions()
            {
                ForwardedHeaders = ForwardedHeaders.XForwardedHost | ForwardedHeaders.XForwardedProto,
            });
            app.UseHttpsRedirection();

            // A request whose path starts with this prefix has it moved into PathBase before
            // routing, so controller routes match without it. Requests without the prefix pass
            // through unchanged.
            app.UsePathBase("/edius-hub/identity/v1/");
            app.UseRouting();
            // CORS sits between routing and authentication so preflight requests get their headers
            // before any authentication check.
            app.UseCors();
            app.UseAuthentication();
            // Authorization must follow authentication so the user principal exists when policies
            // are evaluated.
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                // Only attribute-routed controllers are exposed; the OpenIddict passthrough
                // endpoints reach these controllers too.
                endpoints.MapControllers();
            });
        }
    }
}
