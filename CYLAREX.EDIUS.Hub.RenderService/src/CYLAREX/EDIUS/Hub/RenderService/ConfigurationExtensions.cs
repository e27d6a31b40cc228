/*
 * Registers the services and configuration sources the render service needs at startup. These are
 * the watch-folder file-type list with a combined change notifier, the job arrange service exposed
 * under two interfaces, a certification service, and an in-memory configuration entry taken from
 * the command line. Each method only adds registrations; the factory lambdas run later, when a
 * service is first resolved.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.AspNetCore.Diagnostics;

using Microsoft.Extensions.Configuration;
using EH.Common;
using EH.EncryptKey;
using EHServiceUtility;
using Microsoft.Extensions.Primitives;
using System.Security.Cryptography;
using CYLAREX.EDIUS.Hub.RenderService.Services;
using CYLAREX.EDIUS.Hub.RenderService.Services.JobArranger;
using CYLAREX.Ps.Components.Observer;
using CYLAREX.PS.Components.PP;
using Microsoft.AspNetCore.Mvc;
using CYLAREX.EDIUS.Hub.RenderService.Controllers;
using CYLAREX.Render;
using System.Net.NetworkInformation;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Net.Http;
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.DependencyInjection;
using System.Linq;
using XREService;
using XREService.Models;
using CYLAREX.PS.Components;
using XREService.Logging;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    /// <summary>
    /// configuration extesion class
    /// </summary>
    public static partial class ConfigurationExtensions
    {
        public static void AddWatchFolderReceiver(this IServiceCollection services, EH.Common.FileItemExtension fileItemExtension)
        {
            List<XREFileItemExtension> fileItemExtensions;
            // A null fileType means no filter, so every known file-item extension is used;
            // otherwise only the extensions for fileType.value are used.
            if (fileItemExtension.fileType is null)
            {
                fileItemExtensions = EHServerSideUtil.GetFileItemExtension();
            }
            else
            {
                fileItemExtensions = EHServerSideUtil.GetFileItemExtension(fileItemExtension.fileType.value);
            }
            // The list is computed once, at registration time, and wrapped in a singleton.
            services.AddSingleton<FileItemExtensions>(provider => new FileItemExtensions(fileItemExtensions));
            services.AddSingleton<IObservableNotifier<IObservableItem<EH.Common.TemplateEntry>>>(provider =>
            {
                // Builds a composite notifier with a two-minute interval that combines
                // notifications from the file-extension list and the template manager, both
                // resolved from the same container.
                var notifier = new DitoryChecker<EH.Common.TemplateEntry>(TimeSpan.FromMinutes(2));
                notifier.Add(new ObservableNotifier<IObservableItem<EH.Common.TemplateEntry>>(provider.GetService<FileItemExtensions>()));
                notifier.Add(new ObservableNotifier<IObservableItem<EH.Common.TemplateEntry>>(provider.GetService<TemplateInfoManager>()));
                return notifier;
            });
        }

        public static void ConfigureJobService(this IServiceCollection services)
        {
            services.AddSingleton<XREService.Services.IJobArrangeService>(provider =>
            {
                // Builds JobArrangeService once and adds the hub arranger to AvailableArrangers.
                // The database context and render-service context given to that arranger are
                // resolved when this singleton is first requested.
                var arrangeService = new JobArrangeService(provider.GetRequiredService<ILogger<JobArrangeService>>());
                arrangeService.AvailableArrangers.Add(new JobArrangersForHub(provider.GetRequiredService<ServerDBContext>(), provider.GetRequiredService<IRenderServiceContext>()));
                return arrangeService;
            });
            // Resolves the local IJobArrangeService to the same singleton, so both interfaces
            // share one instance. The explicit cast requires that instance to implement the local
            // interface as well.
            services.AddSingleton<IJobArrangeService>(provider => (IJobArrangeService)provider.GetService<XREService.Services.IJobArrangeService>());
        }
        public static void ConfigureCertificationService(this IServiceCollection services)
        {
            services.AddSingleton<CertificationService>();
        }

        public static void AddHubServerConfig(this IConfigurationBuilder builder, string[] args)
        {
            // Stores the first command-line argument under the hub manager connection server key,
            // or null when there are no arguments. Program adds this source last, so it takes
            // precedence over the earlier files for that key.
            builder.AddInMemoryCollection(new Dictionary<string, string?>
            {
                {ConstList.HUB_MANAGER_CONFIG_CONNECTION_SERVER_NAME, args.FirstOrDefault()}
            });
        }
    }
}
