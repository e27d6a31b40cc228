namespace Days.LrdImageItem
{
    /// <summary>
    /// The rating (count of stars) handed to the register commands under LrdCopyParamType.Favorite.
    /// </summary>
    public class FavoriteItem
    {
        public int count;

        public FavoriteItem(int count)
        {
            this.count = count;
        }
    }
}
