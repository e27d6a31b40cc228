/*
 * Which imported metadata a setting refers to: Tags 0, Favorites 1 and Comment 2.
 */
namespace Days.LrdConstant
{
	public enum LrdImportTag
	{
		Tags = 0,
		Favorites,
		Comment
	}
}
