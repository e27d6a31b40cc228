/*
 * Defines single and multi copy contracts as both interfaces and delegates with matching
 * signatures, so one implementation can be called either way. Each returns a Boolean and hands
 * back a string list through an out parameter.
 */
using System;
using System.Collections.Generic;

namespace Days.LrdPlugIn
{
    /// <summary>
    /// Unlike the single form, this takes a source root and a progress handler whose ref flag can
    /// signal cancellation.
    /// </summary>
    public delegate Boolean LrdMediaCopyMultiDelegate(String srcUri, String srcRoot, String destUri,
                                        String name, out List<String> reuslt, Upload_ProgressChangedDescHandler handler);
    public delegate Boolean LrdMediaCopySingleDelegate(String srcUri, String destUri, String name, out List<String> reuslt);

    public interface ILrdMediaCopyMulti
    {
        Boolean LrdMediaCopy(String srcUri, String srcRoot, String destUri,
                                        String name, out List<String> reuslt, Upload_ProgressChangedDescHandler handler);
    }
    public interface ILrdMediaCopySingle
    {
        Boolean LrdMediaCopy(String srcUri, String destUri, String name, out List<String> reuslt);
    }
}
