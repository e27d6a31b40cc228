/*
 * Connects the gateway to service discovery. Discovery subscribes to address updates, applies the
 * JSON changes once, and then looks up the server gateway. Register announces this gateway's
 * configured address and port, using the server or client service name. Every exception is
 * swallowed.
 */
using EHServiceUtility;
using Microsoft.Extensions.Hosting;
using System;
namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public static class ServiceDiscovery
    {
        public static void Discovery()
        {
            try
            {
                // An update is acted on only when it reports true and the host has already
                // registered its configuration sources; earlier updates are ignored.
                ServiceDiscoveryHelper.UpdatePortAddress.Subscribe(p =>
                {
                    if (!p)
                    {
                        return;
                    }
                    if (Program.readSettingFile)
                    {
                        ModifyJson.Modify(Program.readSettingFile);
                    }
                });
                // The first rewrite runs with false, because the settings files have not been read
                // yet at this point.
                ModifyJson.Modify(false);
                ServiceDiscoveryHelper.GetServerAPIGatewayService();
            }
            catch
            {

            }
        }

        public static void Register(IHostApplicationLifetime appLifetime)
        {
            try
            {
                var port = EHServiceUtil.GetServicePortSetting(
                    serviceEnum.Gateway,
                    true);
                var addressInt = EHServiceUtil.GetServiceAddressSetting(serviceEnum.Gateway);
                // Server mode registers under ApiGatewayServer and client mode under ApiGateway,
                // with the same address and port lookup for both.
                ServiceDiscoveryHelper.RegisterDNSService(ModifyJson.isServer ? ServiceNameEnum.ApiGatewayServer : ServiceNameEnum.ApiGateway,
                    addressInt, port, appLifetime);
            }
            catch
            {

            }
        }
    }
}
