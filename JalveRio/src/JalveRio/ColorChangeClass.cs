namespace Days.JalveRio
{
    /// <summary>
    /// Colour-change broadcast, kept in LrdGlobalData under LrdGlobalConst.ColorChangeDelegate:
    /// controls add their refresh handler to ChangeColorDelegate, the owner invokes it when the
    /// theme colours change.
    /// </summary>
    public class ColorChangeClass
    {
        public delegate void ChangeColorHandler(object sender);

        public ChangeColorHandler ChangeColorDelegate;
    }
}
