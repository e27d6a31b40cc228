using System;

namespace Days.Tools
{
    /// <summary>
    /// Joins an upload plug-in to the client object that hosts it (UploaderClass, SnsAlbumPage):
    /// the plug-in's GetServiceInformation / SetServiceInformation events (ILrdHostInterface), by
    /// which it reads and stores its account settings and token, go to the host's methods of the
    /// same names. The hosts join the upload events (UpdateParameter, Upload_*) themselves.
    /// </summary>
    public static class LrdUploaderHelper
    {
        private static readonly string[] HostEvents = { "GetServiceInformation", "SetServiceInformation" };

        public static void SetEventHandlerToUploader(Type type, object plugIn, object host)
        {
            foreach (string name in HostEvents)
            {
                // Like the hosts' own joins, the plug-in type must declare the event and the host
                // the method; CreateDelegate binds the method by its name.
                var eventInfo = type.GetEvent(name)!;
                var handler = Delegate.CreateDelegate(eventInfo.EventHandlerType!, host, name);
                eventInfo.AddEventHandler(plugIn, handler);
            }
        }
    }
}
