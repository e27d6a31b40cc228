namespace Days.LrdConstant
{
    /// <summary>
    /// Tab in the main view; unknown is last and means no known tab.
    /// </summary>
    public enum LrdViewTabMode
    {
        import,
        jobmonitor,
        asset,
        settings,
        unknown
    }
}
