// Stand-in for System.ServiceProcess.ServiceController (the Windows service control manager),
// written for this tree: the port configuration tool (ChorusHubPortConfig) stops and starts the Hub's
// Windows services. This machine has no service control manager, so every service is reported as
// one that can't be controlled here, with the InvalidOperationException the real class throws for
// a service it can't open; the tool prints it and goes on.
namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
    }

    public class ServiceController
    {
        private readonly string serviceName;

        public ServiceController(string name)
        {
            serviceName = name;
        }

        public ServiceControllerStatus Status => throw NotControllable();

        public void Start() => throw NotControllable();

        public void Stop() => throw NotControllable();

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout) => throw NotControllable();

        private InvalidOperationException NotControllable()
            => new InvalidOperationException($"Cannot open {serviceName} service: Windows services can't be controlled on this machine.");
    }
}
