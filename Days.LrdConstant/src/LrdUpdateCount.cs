/*
 * Refresh flags with one bit per area, from UpdateAllFiles 0x1 to UpdateStoryboard 0x400, plus two
 * preset combinations.
 */
namespace Days.LrdConstant
{
    using System;

    [Flags]
    public enum LrdUpdateCount
    {
        UpdateAllFiles          = 0x00000001,
        UpdateFavorite          = 0x00000002,
        UpdateTrash             = 0x00000004,
        UpdateDevice            = 0x00000008,
        UpdateAlbum             = 0x00000010,
        UpdateSNS               = 0x00000020,
        UpdateOffline           = 0x00000040,
        UpdateSmartAlbum        = 0x00000080,
        UpdateImportHistory     = 0x00000100,
        UpdateDuplicate         = 0x00000200,
		UpdateStoryboard        = 0x00000400,
        /// <summary>
        /// 0x01|0x02|0x04|0x08|0x10|0x40|0x80 = 0xDF; this leaves out UpdateSNS,
        /// UpdateImportHistory, UpdateDuplicate and UpdateStoryboard.
        /// </summary>
        UpdateAllItem           = UpdateAllFiles | UpdateFavorite | UpdateTrash | UpdateDevice | UpdateAlbum | UpdateOffline | UpdateSmartAlbum,
		/// <summary>
		/// 0x01|0x02|0x10|0x80 = 0x93, a subset of UpdateAllItem without trash, device or offline.
		/// </summary>
		UpdateImport = UpdateAllFiles | UpdateFavorite | UpdateAlbum | UpdateSmartAlbum
    }
}
