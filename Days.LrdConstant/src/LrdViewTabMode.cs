namespace Days.LrdConstant
{
    /// <summary>
    /// Tab in the main view; unknown means no known tab. The members after it were added later, so
    /// the earlier values stay as they were.
    /// </summary>
    public enum LrdViewTabMode
    {
        import,
        jobmonitor,
        asset,
        settings,
        unknown,
        Media,
        Editor,
        Explore,
        RESTOREOFFLINEASSETS
    }
}
