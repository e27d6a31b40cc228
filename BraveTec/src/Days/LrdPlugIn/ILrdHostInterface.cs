/*
 * Declares name-keyed get and set string delegates, which the host interface exposes as events for
 * exchanging named values.
 */
namespace Days.LrdPlugIn
{
    public delegate string GetServiceInfomationHandler(string Name);
    public delegate void SetServiceInfomationHandler(string Name, string context);

    public interface ILrdHostInterface
    {
        event GetServiceInfomationHandler GetServiceInformation;
        event SetServiceInfomationHandler SetServiceInformation;

    }

}
