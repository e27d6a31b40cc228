/*
 * Declares an internal class whose only member is an empty parameterless constructor.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;

namespace Days.ClientApplication;

internal class LrdMainWindow_SearchBarCommand
{
    public LrdMainWindow_SearchBarCommand()
    {
    }
}
