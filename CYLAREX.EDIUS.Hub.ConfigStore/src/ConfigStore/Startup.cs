/*
 * Wires up the config store web service. ConfigureServices registers settings sections and the
 * config, model, ID and JSON patch services. It also registers a change buffer with its hosted
 * subscriber and change notification, JWT bearer authentication, Swagger generation, a CORS policy
 * limited to localhost and Couchbase Lite storage. The hosting runtime calls ConfigureServices
 * before Configure, which builds the request pipeline. In that pipeline, the exception and
 * maintenance middleware come ahead of routing, and authentication runs before authorization.
 */
using CYLAREX.EDIUS.Hub.Models;


namespace CYLAREX.EDIUS.Hub.ConfigStore;

using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using EHServiceUtility;
using CYLAREX.EDIUS.Hub.CBL;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

public class Startup
{
    public Startup(IConfiguration configuration)
    {
        Configuration = configuration;
    }

    public IConfiguration Configuration { get; }

    public void ConfigureServices(IServiceCollection services)
    {
        services.AddHttpContextAccessor();
        services.AddControllers(options => 
        {
        })
        .AddJsonOptions(options =>
        {
            // These serializer settings apply to the request and response bodies of every
            // controller.
            options.JsonSerializerOptions.SetupForEdius();
        });

        // Configuration of Settings class for JSON files.
        services.Configure<SyncSettings>(Configuration.GetSection("Sync"));
        services.Configure<CYLAREX.EDIUS.Hub.HTTPRequest.Settings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.HTTPRequest"));
        services.Configure<CouchbaseLiteSettings>(Configuration.GetSection("Couchbase.Lite"));
        services.ConfigureServerSettings(Configuration);

        // ConfigService is scoped, so each request gets its own instance, while the model and ID
        // services are singletons shared across requests; a singleton must not take the scoped
        // ConfigService as a dependency.
        services.AddScoped<IConfigService, ConfigService>();
        services.AddSingleton<IModelService, ModelService>();
        services.AddSingleton<IIDService, IDService>();
        services.AddTransient<IJsonPatchService, JsonPatchService>();
        services.AddMaintenanceService<ConfigStoreMaintenanceTask>();

        // ChangeBuffer
        services.AddSingleton<IChangeBuffer<ConfigChangeTag>, ChangeBuffer<ConfigChangeTag>>();
        services.AddHostedService<ChangeBufferSubscriber<ConfigChangeTag>>();
        // Forwards the non-generic IChangeBuffer to the same singleton, so SyncContextService and
        // anything asking for the generic interface share one buffer instance.
        services.AddSingleton<IChangeBuffer>(x => x.GetService<IChangeBuffer<ConfigChangeTag>>());

        // MessageServiceClient
        var messageServiceBaseUrl = Configuration.GetValue<string>("MessageServiceBaseUrl") ?? EHServiceUtil.GetBaseUrl(serviceEnum.Message, true);
        // A configured MessageServiceBaseUrl wins; only when that value is missing does the URL
        // come from EHServiceUtil.
        services.AddMessageServiceClient(messageServiceBaseUrl);
        // ChangeNotifier
        services.AddChangeNotification<ConfigChangeTag>("eh-config-change");

        services.AddScoped<ISyncTargetService, SyncTargetService>();
        services.AddSingleton<ISyncContextService, SyncContextService>();
        services
            .AddAuthentication()

            // This authentication method is for receiving SSO Tokens
            .AddJwtBearer("Bearer", options =>
            {
                // The authority is the identity service's base URL. Because audience and issuer
                // checks are off, tokens are accepted whatever their aud and iss claims say.
                options.Authority = EHServiceUtil.GetBaseUrl(serviceEnum.Identity, true);
                options.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateAudience = false,
                    ValidateIssuer = false,
                };
                options.BackchannelHttpHandler = new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || request.RequestUri is { IsLoopback: true };
                    },
                };
                // The default handlers are replaced by a single JwtSecurityTokenHandler with
                // MapInboundClaims off. Claim types such as sub therefore keep their JWT names
                // instead of being mapped to long schema URIs.
                options.TokenHandlers.Clear();
                options.TokenHandlers.Add(new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler()
                {
                    MapInboundClaims = false,
                });
            });


        services.AddAuthorization(options =>
        {
        });

        // Register the Swagger generator.
        services.AddSwaggerGen(c =>
        {
            // Two separate documents are generated, each registered under its own name: v1 and
            // v1internal.
            c.SwaggerDoc("v1", new OpenApiInfo { Title = "Chorus Hub Config Store API", Description = "Config Store is a service that manages the configuration data.", Version = "v1" });
            c.SwaggerDoc("v1internal", new OpenApiInfo { Title = "Chorus Hub Config Store API - Internal", Description = "Config Store is a service that manages the configuration data.", Version = "v1-internal" });
            c.EnableAnnotations();

            // Declares the Authorization header as an apiKey-style scheme, so the Swagger UI takes
            // the full 'Bearer <token>' value as typed.
            c.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
            {
                Description = "Example: 'Bearer <access-token>'",
                Name = "Authorization",
                In = ParameterLocation.Header,
                Type = SecuritySchemeType.ApiKey,
                Scheme = "Bearer",
            });

            // Applies the Bearer scheme, with no scopes, to every operation in each generated
            // document.
            c.AddSecurityRequirement(document => new OpenApiSecurityRequirement
            {
                [new OpenApiSecuritySchemeReference("Bearer", document)] = new List<string>()
            });

            c.SchemaFilter<SwaggerSchemaFilter>();
            // CustomDocumentFilter receives each finished document after generation.
            c.DocumentFilter<CustomDocumentFilter>();


            // Include the XML comments on the controllers into the Swagger docs
            string xmlFile = Assembly.GetExecutingAssembly().GetName().Name + ".xml";
            // The XML documentation files are expected next to the binaries in
            // AppContext.BaseDirectory, since each path is built from there.
            c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, xmlFile));
            c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Common.xml"));
            c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "EH.Models.xml"));
            c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, "ConfigStore.Common.xml"));
        });

        services.AddCors(options =>
        {
            options.AddDefaultPolicy(
                builder =>
                {
                    // Only origins whose host is localhost pass, on any port or scheme; new Uri
                    // throws on an origin string that is not an absolute URI. Credentials are
                    // allowed, and ASP.NET Core forbids combining that with any-origin, which is
                    // why a predicate is used instead.
                    builder
                        .SetIsOriginAllowed(origin => new Uri(origin).Host == "localhost")
                        .AllowAnyMethod()
                        .AllowAnyHeader()
                        .AllowCredentials();
                });
        });

        // Storage is set up under this name, and the ConfigurationResource converter factory is
        // added to CBLConverter once, during service registration.
        services.AddCouchbaseLite("Config Store");
        CBLConverter.AddFactory(new ConfigurationResourceCBLConverterFactory());
    }

    public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger)
    {
        Configuration.CorrectUrlSettings(logger);
        if (env.IsDevelopment())
        {
            // The developer exception page is added first, so in Development it sits outside the
            // custom exception middleware.
            app.UseDeveloperExceptionPage();
        }

        // Registered before routing, so both middlewares see every request, including requests
        // that match no endpoint.
        app.UseMiddleware<EHubExceptionMiddleWare>();
        app.UseMiddleware<MaintenanceMiddleware>();

        app.UseRouting();
        // UseCors sits between UseRouting and UseAuthentication/UseAuthorization. Preflight
        // requests therefore get their CORS handling before authorization can reject them.
        app.UseCors();

        // Add authorization middleware
        app.UseAuthentication();
        app.UseAuthorization();

        app.UseEndpoints(endpoints =>
        {
            // Add support for attribute routing
            endpoints.MapControllers();
        });

    }
}
