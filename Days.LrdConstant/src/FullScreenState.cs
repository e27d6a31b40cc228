namespace Days.LrdConstant
{
    /// <summary>
    /// Full screen display states, starting at 0 with no full screen.
    /// </summary>
    public enum FullScreenState
    {	// FullScreen関連ステート管理 //
	    NoFullScreen = 0,			// NO_FULLSCREEN
	    OnlyFullScreen,				// ONLY_FULLSCREEN
	    Intersect,					// INTERSECT
	    Separate					// SEPARATE
    }
}
