/*
 * Configures the web service in two steps, ConfigureServices and then Configure, both called by
 * the runtime in that order. ConfigureServices registers controllers with the customized JSON
 * options and binds two settings sections plus the server settings. It also sets up Swagger docs,
 * maintenance handling, clients for the message and asset store services, a hosted conflict
 * resolver and a CORS policy. Configure first calls CorrectUrlSettings on the configuration, then
 * builds the request pipeline from exception and maintenance middleware through routing, CORS and
 * authorization to the controllers.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;

namespace CYLAREX.EDIUS.Hub.AssetAdminEngine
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
			services.AddControllers()
				.AddJsonOptions(options =>
				{
					options.JsonSerializerOptions.SetupForEdius();
				});

			// Each settings class is bound from the configuration section with that exact name; a
			// missing section leaves its settings at their defaults.
			services
				.Configure<HTTPRequest.Settings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.HTTPRequest"))
				.Configure<AssetUriConflictResolver.Settings>(Configuration.GetSection("CYLAREX.EDIUS.Hub.AssetUriConflictResolver"))
				.ConfigureServerSettings(Configuration)
				;

			services.AddSwaggerGen(c =>
			{
				c.SwaggerDoc("v1", new OpenApiInfo
				{
					Title = "Chorus Hub Asset Admin Engine API",
					Description = "",
					Version = "v1"
				});
				c.EnableAnnotations();
				c.SchemaFilter<SwaggerSchemaFilter>();
				c.DocumentFilter<SwaggerDocumentFilter>();

				//Set the comments path for the Swagger JSON and UI.
				var xmlFileName = $"{Assembly.GetExecutingAssembly().GetName().Name}.xml";
				// The XML documentation files are read from AppContext.BaseDirectory, so they must
				// be deployed next to the assembly for their descriptions to show in Swagger.
				var xmlPath = Path.Combine(AppContext.BaseDirectory, xmlFileName);
				c.IncludeXmlComments(xmlPath);
				var commonPath = Path.Combine(AppContext.BaseDirectory, "EH.Common.xml");
				c.IncludeXmlComments(commonPath);
				var dataModelPath = Path.Combine(AppContext.BaseDirectory, "EH.Models.xml");
				c.IncludeXmlComments(dataModelPath);

			});

			services.AddMaintenanceService<AssetAdminMaintenanceTask>();

			// A configured MessageServiceBaseUrl wins; GetValue returns null only when the key is
			// absent, and only then is the URL derived for the message service.
			services.AddMessageServiceClient(Configuration.GetValue<string>("MessageServiceBaseUrl") ?? EHServiceUtility.EHServiceUtil.GetBaseUrl(EHServiceUtility.serviceEnum.Message, true));

			var assetStoreBaseUrl = Configuration.GetValue<string>("AssetStoreBaseUrl") ?? EHServiceUtility.EHServiceUtil.GetBaseUrl(EHServiceUtility.serviceEnum.Asset, true);

			// The factory below captures this single handler; a singleton factory runs once, so
			// exactly one HttpClient wraps it.
			HttpClientHandler clientHandler = new HttpClientHandler();

			// Asset store requests pass through AuthorizationDelegatingHandler, which gets the
			// identity service base URL, before reaching clientHandler.
			services.AddSingleton<IAssetStoreClient>(_ => new AssetStoreClient(
				assetStoreBaseUrl,
				new HttpClient(
					new EHServiceUtility.AuthorizationDelegatingHandler(
						clientHandler,
						EHServiceUtility.EHServiceUtil.GetBaseUrl(EHServiceUtility.serviceEnum.Identity, false),
						null,
						true)
				)));

			services.AddSingleton<IAssetStoreClientStartup, AssetStoreClientStartup>();
			services.AddSingleton<IUriService, UriService>();
			services.AddSingleton<IApiGatewayClientFactory, ApiGatewayClientFactory>();
			services.AddHostedService<AssetUriConflictResolver>();

			services.AddCors(options => options.AddDefaultPolicy(
				builder => builder.SetIsOriginAllowed(
					origin => new Uri(origin).Host == "localhost")
					.AllowAnyMethod()
					.AllowAnyHeader()
					.AllowCredentials()));
		}

		// This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
		public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger)
		{
			// Runs before any middleware is added, so the pipeline is built after the URL settings
			// have been processed.
			Configuration.CorrectUrlSettings(logger);
			if (env.IsDevelopment())
			{
				app.UseDeveloperExceptionPage();
			}

			// Registered first so it wraps the maintenance middleware, routing and every later
			// stage.
			app.UseMiddleware<EHubExceptionMiddleWare>();
			app.UseMiddleware<MaintenanceMiddleware>();

			app.UseRouting();
			// UseCors must sit between UseRouting and UseEndpoints, and before UseAuthorization,
			// for the default policy to apply to endpoint requests.
			app.UseCors();
			app.UseAuthorization();

			app.UseEndpoints(endpoints => { endpoints.MapControllers(); });
		}
	}
}
