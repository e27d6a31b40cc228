/*
 * Events through which an implementer asks its subscriber to get or set a named service value.
 */
namespace Days.LrdPlugIn
{

    public interface ILrdHostInterface
    {
        event GetServiceInfomationHandler GetServiceInformation;
        event SetServiceInfomationHandler SetServiceInformation;

    }

    public delegate void SetServiceInfomationHandler(string Name, string context);

    public delegate string GetServiceInfomationHandler(string Name);


}
