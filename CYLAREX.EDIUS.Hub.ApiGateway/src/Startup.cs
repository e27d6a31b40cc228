/*
 * Sets up the gateway's services and request pipeline. Controllers, including Ocelot's own, use
 * the Edius JSON settings, and two Swagger documents are built. JWT bearer tokens from the
 * Identity service are accepted only when their audience contains "ehub_service". CORS admits only
 * origins on localhost or on one of this machine's addresses, which are collected while services
 * are configured and then read for each request. Requests that match no controller route fall
 * through to Ocelot, which is added last in Configure.
 */
using CYLAREX.EDIUS.Hub.Models;
using EHServiceUtility;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Ocelot.DependencyInjection;
using Ocelot.Middleware;
using Swashbuckle.AspNetCore.SwaggerGen;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public class Startup
    {
        /// <summary>
        /// Filled once in ConfigureServices and never reassigned, so addresses gained after startup
        /// are not admitted as origins.
        /// </summary>
        static string[] selfIpAddress;
        public IConfiguration Configuration { get; }
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddControllers()
                .AddJsonOptions(options =>
                {
                    options.JsonSerializerOptions.SetupForEdius();
                });
            services.AddSwaggerGen(c =>
            {
                c.SwaggerDoc("v1", new()
                {
                    Title = "Chorus Hub API Gateway Service API",
                    Description = "",
                    Version = "v1"
                });
                // The "v1internal" group holds actions marked with that GroupName, such as the
                // health check, apart from the public "v1" document.
                c.SwaggerDoc("v1internal", new()
                {
                    Title = "Chorus Hub API Gateway Service API - Internal",
                    Description = "",
                    Version = "v1-internal"
                });
                c.EnableAnnotations();
                c.SchemaFilter<CustomSchemaFilter>();
                c.DocumentFilter<CustomDocumentFilter>();

                // The file name comes from the assembly name, so an assembly named "Gateway" reads
                // Gateway.xml from the output folder.
                var xmlFilePath = Assembly.GetExecutingAssembly().GetName().Name + ".xml";
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, xmlFilePath));
            });
            selfIpAddress = ServiceDiscoveryHelper.GetIPAddress().Select(p => p.ToString()).ToArray();
            // Ocelot's own controllers get the same JSON setup as the app's controllers, plus
            // authorization, and ForwardedHandler is registered as an Ocelot delegating handler.
            services.AddOcelotUsingBuilder(Configuration, (builder, assembly) =>
            {
                return builder.AddApplicationPart(assembly).AddControllersAsServices().AddAuthorization()
                    .AddJsonOptions(options =>
                    {
                        options.JsonSerializerOptions.SetupForEdius();
                    });
            }).AddDelegatingHandler<ForwardedHandler>();
            services.AddCors(options =>
            {
                options.AddDefaultPolicy(builder =>
                {
                    builder.SetIsOriginAllowed(origin =>
                    {
                        var originHost = new System.Uri(origin).Host;
                        if (originHost == "localhost")
                        {
                            return true;
                        }
                        return selfIpAddress.Contains(originHost);
                    })
                       .AllowAnyMethod()
                       .AllowAnyHeader()
                       .AllowCredentials();
                });
            });
            services.AddAuthentication("Bearer")
                .AddJwtBearer("Bearer", options =>
                {
                    // The Identity service's HTTPS base URL is the authority, so signing keys are
                    // fetched from it through the backchannel handler.
                    options.Authority = EHServiceUtility.EHServiceUtil.GetBaseUrl(EHServiceUtility.serviceEnum.Identity, true);
                    options.TokenValidationParameters = new TokenValidationParameters
                    {
                        AudienceValidator = AudienceValidatorDelegate,
                        ValidateAudience = true,
                        ValidateIssuer = false,
                    };
                    options.BackchannelHttpHandler = new HttpClientHandler();
                    options.TokenHandlers.Clear();
                    // With inbound mapping off, claim types stay as the token names them, for
                    // example "sub" instead of a long claim-type URI.
                    options.TokenHandlers.Add(new JwtSecurityTokenHandler() { MapInboundClaims = false });
                });
            services.AddAuthorization(options =>
            {
            });
            services.Configure<HTTPRequest.Settings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.HTTPRequest"));
            services.Configure<ApiGatewaySettings>(Configuration.GetSection("ApiGateway")).ConfigureServerSettings(Configuration);
            ApiGatewayUtil.AddApiGatewayServices(services);
        }
        /// <summary>
        /// The Identity Service names "ehub_service" as the resource of its API scopes (ehub_api,
        /// ehub_service), so a token requested for the hub's API carries it as its audience.
        /// </summary>
        public bool AudienceValidatorDelegate(IEnumerable<string> audiences, SecurityToken securityToken, TokenValidationParameters validationParameters)
        {
            return audiences.Contains("ehub_service");
        }
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, IHostApplicationLifetime appLifetime, ILogger<Startup> logger)
        {
            Configuration.CorrectUrlSettings(logger);
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseHsts();
            }
            // Added before routing, so it wraps everything after it, including Ocelot.
            app.UseMiddleware<EHubExceptionMiddleWare>();
            EHubExceptionMiddleWare.AddIncludeFilter("edius-hub/apigw/");
            app.UseRouting();
            app.UseCors();
            app.UseAuthentication();
            app.UseAuthorization();
            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });
            env.EnvironmentName = string.Empty;
            // UseOcelot is asynchronous but Configure is not, so it is awaited by blocking.
            // Because it comes after UseEndpoints, only requests that no controller endpoint
            // handled reach it.
            app.UseOcelot().GetAwaiter().GetResult();
        }
    }
}
