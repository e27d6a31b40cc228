namespace Days.ClientApplication
{
    /// <summary>
    /// Debug output of the client: messages of swallowed exceptions go to the debugger's output
    /// (debug builds only).
    /// </summary>
    public static class PluginUtil
    {
        public static void PutDebugLog(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }
    }
}
