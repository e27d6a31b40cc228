/*
 * Sets up the queue service's web host. ConfigureServices binds two settings sections, describes
 * the API in Swagger with a Bearer scheme, allows CORS only from localhost origins, and registers
 * the queue, repository and change-tracking singletons with their background observers. It also
 * sets JWT bearer authentication against the identity service's base URL. Configure then corrects
 * URL settings and builds the request pipeline. CustomDocumentFilter removes the route prefix from
 * each Swagger path and puts it into the server URL instead.
 */
using Couchbase.Lite;
using EHServiceUtility;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Tokens;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.QueueService {
    public class Startup {
        public Startup(IConfiguration configuration) {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services) {
            services.AddHttpContextAccessor();
            services.AddControllers(options => {
                // A request with an empty body binds the body parameter to null instead of failing
                // model validation.
                options.AllowEmptyInputInBodyModelBinding = true;
            }).
            AddJsonOptions(options => {
                options.JsonSerializerOptions.SetupForEdius();
            });
            services
                .Configure<HTTPRequest.Settings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.HTTPRequest"))
                .Configure<CouchbaseLiteSettings>(Configuration.GetSection("Couchbase.Lite"));

            services.AddSwaggerGen(c => {
                c.SwaggerDoc("v1", new OpenApiInfo {
                    Title = "Chorus Hub Queue Service API",
                    Description = "Queue Service is a service that manages queue and jobs.",
                    Version = "v1"
                });

                c.EnableAnnotations();

                // Docs to Docs JWT Token authentication
                c.AddSecurityDefinition(
                    "Bearer",
                    new OpenApiSecurityScheme() {
                        Description = "Example: 'Bearer <access-token>'",
                        Name = "Authorization",
                        In = ParameterLocation.Header,
                        Type = SecuritySchemeType.ApiKey,
                        Scheme = "Bearer"
                    }
                );

                // The requirement is attached at document level, so every operation in the Swagger
                // UI sends the Bearer header once a token is entered.
                c.AddSecurityRequirement(document => new OpenApiSecurityRequirement {
                        [new OpenApiSecuritySchemeReference("Bearer", document)] = [ ]
                });

                c.SchemaFilter<SwaggerSchemaFilter>();
                c.DocumentFilter<SwaggerDocumentFilter>();
                c.DocumentFilter<CustomDocumentFilter>();

                // The XML file is expected to be named after the executing assembly and placed
                // next to it in the base directory.
                var xmlFilename = $"{Assembly.GetExecutingAssembly().GetName().Name}.xml";
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, xmlFilename));
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Common.xml"));
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Models.xml"));
                // Enum schemas are written inline on each property instead of as shared referenced
                // definitions.
                c.UseInlineDefinitionsForEnums();
            });

            // CORSを有効化
            services.AddCors(options => {
                options.AddDefaultPolicy(
                    builder => {
                        builder
                            .SetIsOriginAllowed(origin => (new Uri(origin)).Host == "localhost")
                            .AllowAnyMethod()
                            .AllowAnyHeader()
                            .AllowCredentials();
                    });
            });

            // Maintenance
            services.AddMaintenanceService<QueueServiceMaintenanceTask>();

            // Each registration is a singleton, so one instance is shared by all requests and both
            // hosted observers for the lifetime of the app.
            services.AddSingleton<IJobArrangeService, JobArrangeService>()
            .AddSingleton<IQueueJobService, QueueJobService>()
            .AddSingleton<IDateTimeService, DateTimeService>()
            .AddSingleton<IQueueDocumentLocationResolver, QueueDocumentLocationResolver>()
            .AddSingleton<IQueueRepository, CBLQueueRepository>()
            .AddSingleton<IRepositoryProvider, CBLRepositoryProvider>()
            .AddSingleton<IQueueService, QueueService>()
            .AddSingleton<IEngineHolder, EngineHolder>()
            .AddHostedService<BackgroundEngineObserverService>() // EngineObserverServiceを起動する
            .AddHostedService<BackgroundJobObserverService>(); // BackgroundJobObserverServiceを起動する

            services.AddSingleton<IHashService, HashService>()
            .AddCouchbaseLite("Queue Service");


            services.AddSingleton<IChangeBuffer<QueueChangeTag>, ChangeBuffer<QueueChangeTag>>()
            .AddHostedService<ChangeBufferSubscriber<QueueChangeTag>>()
            .AddSingleton<IChangeBuffer>(x => x.GetService<IChangeBuffer<QueueChangeTag>>()!);

            services.AddAuthentication()
                    .AddJwtBearer("Bearer", options => {
                        // The authority is the base from which the handler fetches the identity
                        // provider's metadata and signing keys.
                        options.Authority = EHServiceUtil.GetBaseUrl(serviceEnum.Identity, true);
                        // Issuer and audience are not checked, so a token is accepted whatever its
                        // iss and aud claims hold.
                        options.TokenValidationParameters = new TokenValidationParameters {
                            ValidateAudience = false,
                            ValidateIssuer = false
                        };

                        /* =============================================================
                        Certificate errors are accepted only for a loopback address; any other
                        host must present a certificate that passes verification.
                        ループバックアドレスの場合のみ証明書エラーを許容し、それ以外のホストには
                        検証に成功した証明書を求める。

                        See./CurrentWork/Misc/NotInstalledCACertificateIssue.md for more details.
                        もっと詳しいことは、./CurrentWork/Misc/NotInstalledCACertificateIssue.md　を参照してください。
                        ============================================================== */
                        options.BackchannelHttpHandler = new HttpClientHandler {
                            ServerCertificateCustomValidationCallback = (a, c, x, e) => {
                                return e == System.Net.Security.SslPolicyErrors.None || a.RequestUri is { IsLoopback: true };
                            }
                        };

                        // using an other system's token, so use all claim(original key).
                        options.TokenHandlers.Clear();
                        // With mapping off, claim names stay as sent, so "sub" stays "sub" instead
                        // of becoming the long NameIdentifier claim type.
                        options.TokenHandlers.Add(new JwtSecurityTokenHandler {
                            MapInboundClaims = false
                        });
                    });

            // A MessageServiceBaseUrl setting takes priority; when it is missing or null, the
            // message service's computed base URL is used.
            services.AddMessageServiceClient(Configuration.GetValue<string>("MessageServiceBaseUrl") ?? EHServiceUtil.GetBaseUrl(serviceEnum.Message, true));


            services.AddSingleton<IChangeChannelProvider<QueueChangeTag>, QueueJobChangeChannelProvider<QueueChangeTag>>()
            .AddSingleton<IChangeSink<QueueChangeTag>, ChangeSink<QueueChangeTag>>();

            // The factory is added to a static registry here, once at start-up, before any request
            // can use the converters.
            CBL.CBLConverter.AddFactory(new QueueCBLConverterFactory());
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env,
            ILogger<Startup> logger) {
            // URL settings are corrected before any middleware is added, so later components read
            // the corrected values.
            Configuration.CorrectUrlSettings(logger);
            if (env.IsDevelopment()) {
                app.UseDeveloperExceptionPage();
            }

            // Added first, so this middleware wraps the maintenance middleware and everything that
            // follows it.
            app.UseMiddleware<EHubExceptionMiddleWare>();
            app.UseMiddleware<MaintenanceMiddleware>();

            app.UseRouting();

            // CORS sits between routing and endpoints, so it can see the chosen endpoint and
            // answers preflight requests before they reach controllers.
            app.UseCors();

            app.UseAuthorization();

            app.UseEndpoints(endpoints => {
                endpoints.MapControllers();
            });
        }
    }

    public class CustomDocumentFilter : IDocumentFilter {
        private readonly string _host;
        private readonly string _scheme;

        public CustomDocumentFilter() {
            // Host and scheme are fixed values, so the Swagger server URL stays the same whatever
            // host serves the document.
            _host = "localhost:1233";
            _scheme = "https";
        }

        public void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context) {
            // URLに付属しているコントローラ名部分の削除
            var basePath = "/" + "edius-hub/queue/v1/".TrimEnd('/');

            // A new path collection is built because the keys of the existing one cannot be
            // renamed in place.
            var paths = new OpenApiPaths();
            foreach (var path in swaggerDoc.Paths) {
                if (path.Key.StartsWith(basePath)) {
                    // For example "/edius-hub/queue/v1/jobs" becomes "/jobs".
                    paths.Add(path.Key.Substring(basePath.Length), path.Value);
                } else {
                    // Paths outside the prefix are copied through unchanged.
                    paths.Add(path.Key, path.Value);
                }
            }

            swaggerDoc.Paths = paths;

            swaggerDoc.Servers = new List<OpenApiServer>()
            {
                    new OpenApiServer {
                        Url = $"{_scheme}://{_host}{basePath}"
                    }
            };
        }
    }
}
