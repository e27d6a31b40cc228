/*
 * Registers CBLMessageService as the single shared IMessageService and returns the collection for
 * chaining.
 */
using Microsoft.Extensions.DependencyInjection;

namespace CYLAREX.EDIUS.Hub.CBL;

public static class CBLModelsExtensions
{
	public static IServiceCollection AddEmbeddedCBLMessageService(this IServiceCollection services)
	{
		services.AddSingleton<IMessageService, CBLMessageService>();
		return services;
	}
}
