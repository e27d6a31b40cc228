/*
 * Import source kinds numbered 0 to 3: folder, subfolder, bulk and files.
 */
namespace Days.LrdConstant
{
    public enum ImportType
    {
	    folder = 0,
	    subfolder,
	    bulk,
	    files
    }
}
