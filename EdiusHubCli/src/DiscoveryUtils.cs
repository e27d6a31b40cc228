/*
 * Finds one service over multicast DNS and returns its SRV record, or null if none matches within
 * five seconds. With a full instance name it queries that SRV record directly. Otherwise it
 * queries PTR records for the name, lets ServiceDiscovery report each instance found, and queries
 * each instance's SRV record. AnswerReceived filters every answer, and the first match completes a
 * TaskCompletionSource that the calling thread blocks on.
 */
using Makaretu.Dns;

namespace EdiusHubCli;

public class DiscoveryUtils
{
    public static SRVRecord? DiscoverService(string name, bool isFullInstanceName)
    {
        MulticastService mdns = new MulticastService();
        ServiceDiscovery sd = new ServiceDiscovery(mdns);

        TaskCompletionSource<SRVRecord> task = new TaskCompletionSource<SRVRecord>();
        if (isFullInstanceName)
        {
            mdns.NetworkInterfaceDiscovered += (s, e) =>
            {
                mdns.SendQuery(name, type: DnsType.SRV);
            };
        }
        else
        {
            mdns.NetworkInterfaceDiscovered += (s, e) =>
            {
                mdns.SendQuery(name, type: DnsType.PTR);
            };
            sd.ServiceInstanceDiscovered += (s, e) =>
            {
                mdns.SendQuery(e.ServiceInstanceName, type: DnsType.SRV);
            };
        }
        mdns.AnswerReceived += (s, e) =>
        {
            var services = e.Message.Answers.OfType<SRVRecord>();
            try
            {
                var rr = services.First(x =>
                {
                    return isFullInstanceName ? string.Compare(x.Name.ToString(), name, true) == 0 : x.Name.ToString().EndsWith(name);
                });
                // TrySetResult lets later matching answers arrive without throwing; only the first
                // match is kept.
                task.TrySetResult(rr);
            }
            catch (InvalidOperationException)
            {
            }
        };

        try
        {
            mdns.Start();

            if (!task.Task.Wait(TimeSpan.FromSeconds(5)))
            {
                return null;
            }
            return task.Task.Result;
        }
        finally
        {
            sd.Dispose();
            mdns.Stop();
        }
    }
}
