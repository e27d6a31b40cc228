/*
 * Registers client-side messaging services and per-tag change notification services as singletons
 * in the dependency injection container.
 */
using System.Net.Http;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddMessageServiceClient(this IServiceCollection services, string baseUrl)
    {
        // The client is built once from baseUrl. The bridge is created by the container, which
        // supplies its constructor dependencies.
        services
            .AddSingleton<IMessageServiceClient>(_ => new MessageServiceClient(baseUrl))
            .AddSingleton<IMessageService, MessageServiceClientBridge>();
        return services;
    }

    public static IServiceCollection AddChangeNotification<T>(this IServiceCollection services, string channel) where T : ChangeTag
    {
        // Each ChangeTag type T gets its own provider bound to the given channel name, plus its
        // own sink.
        services.AddSingleton<IChangeChannelProvider<T>>(_ => new ChangeChannelProvider<T>(channel));
        services.AddSingleton<IChangeSink<T>, ChangeSink<T>>();
        return services;
    }
}
