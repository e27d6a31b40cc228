/*
 * Configures the web app's services and request pipeline. Controllers are registered with
 * automatic invalid-model rejection turned off, and Swagger is set up from the assembly's XML
 * comments. Requests pass through Serilog request logging, static files, routing, authorization
 * and controller endpoints. After those comes a file server for a webroot folder, found next to
 * the executable or in the current directory and served under /edius/v1.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.AspNetCore.Http;
using Serilog;
using Microsoft.Extensions.Hosting;
using Microsoft.OpenApi;
using System.Reflection;

namespace CYLAREX.EDIUS.Hub.ApplicationHost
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
            // Set ApiControoler SuppressModelStateInvalidFilter property to true ...
            services.AddControllers()
                    .ConfigureApiBehaviorOptions(options =>
                    {
                        // With this off, a request whose body fails to bind still reaches the
                        // action instead of getting an automatic 400, so actions such as
                        // loggingController.log must handle a null argument.
                        options.SuppressModelStateInvalidFilter = true;
                    });

            // Register the Swagger generator, defining 1 or more Swagger documents
            services.AddSwaggerGen(c =>
            {
                c.SwaggerDoc("v1", new OpenApiInfo
                {
                    Title = "EH Applicaiton Hosting Service",
                    Description = "EH Applicaiton Hosting Service",
                    Version = "v1"
                });

                // The XML file is named after the assembly and read from the application base
                // directory, so the build needs to produce it there for the summaries to appear in
                // Swagger.
                var xmlFilename = $"{Assembly.GetExecutingAssembly().GetName().Name}.xml";
                c.IncludeXmlComments(Path.Combine(AppContext.BaseDirectory, xmlFilename));
            });


        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, IHostApplicationLifetime appLifetime, ILogger<Startup> logger)
        {
            Configuration.CorrectUrlSettings(logger);

            // Development shows full exception pages; other environments send the HSTS header
            // instead.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseHsts();
            }

            // Record Request log by Serilog
            app.UseSerilogRequestLogging(options =>
            {
                // Attach additional properties to the request completion event
                options.EnrichDiagnosticContext = (diagnosticContext, httpContext) =>
                {
                    // These values are added to the single completion event that Serilog writes
                    // for each request. EndpointName is null when no endpoint matched.
                    diagnosticContext.Set("RequestHost", httpContext.Request.Host.Value);
                    diagnosticContext.Set("RequestScheme", httpContext.Request.Scheme);
                    diagnosticContext.Set("EndpointName", httpContext.GetEndpoint()?.DisplayName);
                };
            }
            );

            /*
             * Set the server cache-Control Header as no-cache ...
             */
            app.UseStaticFiles(new StaticFileOptions
            {
                OnPrepareResponse = context =>
                {
                    // Applies to files from the default web root; "no-cache" makes browsers
                    // revalidate before reusing a cached copy.
                    context.Context.Response.Headers.Add("Cache-Control", "private, no-cache");
                }
            });


            // Order matters: routing picks the endpoint, authorization checks it, and UseEndpoints
            // runs it. Requests with no matching endpoint continue to the file server added below.
            app.UseRouting();

            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });

            string exePath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            string webrootPath = System.IO.Path.Combine(exePath, "webroot");
            // Falls back from the executable's folder to the current directory. When neither has a
            // webroot, the path is empty and no file server is added.
            if (!System.IO.Directory.Exists(webrootPath))
            {
                webrootPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "webroot");

                if (!System.IO.Directory.Exists(webrootPath))
                {
                    webrootPath = string.Empty;
                }
            }

            if (String.IsNullOrEmpty(webrootPath) == false)
            {
                app.UseFileServer(new FileServerOptions
                {
                    EnableDefaultFiles = true,
                    EnableDirectoryBrowsing = false,
                    FileProvider = new PhysicalFileProvider(webrootPath),
                    RequestPath = new PathString("/" + ApiParam.UrlBase.TrimEnd('/')),
                    StaticFileOptions =
                    {
                        OnPrepareResponse = context =>
                        {
                            context.Context.Response.Headers.Add("Cache-Control", "private, no-cache");
                        }
                    }
                });
            }

            // Reads the server feature that lists the addresses the server is bound to.
            var addresses = app.ServerFeatures.Get<Microsoft.AspNetCore.Hosting.Server.Features.IServerAddressesFeature>();
        }
    }
}
