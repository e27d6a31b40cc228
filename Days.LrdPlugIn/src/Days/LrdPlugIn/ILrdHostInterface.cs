/*
 * Declares a host contract with two events whose handlers get or set a string value keyed by a
 * name.
 */
using System;

namespace Days.LrdPlugIn
{
    public delegate string GetServiceInfomationHandler(String Name);
    public delegate void SetServiceInfomationHandler(String Name, String context);

    public interface ILrdHostInterface
    {
        event GetServiceInfomationHandler GetServiceInformation;
        event SetServiceInfomationHandler SetServiceInformation;
    }
}
