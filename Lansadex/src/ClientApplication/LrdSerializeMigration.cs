/*
 * Adds the Videos, Pictures and Desktop folders to the favourites list when the global data marks
 * the config store as newly created. All the work happens in the constructor, and Result reports
 * whether that flag was found true.
 */
using Days.LrdConstant;
using System.Collections.Generic;
using System;

namespace Days.ClientApplication
{
  /// <summary>
  /// 旧バージョンで配布したデフォルトお気に入りを、現在のバージョンで配布したデフォルトお気に入りに更新
  /// </summary>
  public class LrdSerializeMigration
  {
    // 応急処置（１度でもお気に入りを使用していたら、現在のバージョンと判断する）
    Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();

    /// <summary>
    /// True whenever the flag was true, even if no layout setting or favourites list exists. It
    /// stays false if the flag is missing, false or not a bool, or if any earlier step throws.
    /// </summary>
    public bool Result = false;

    public LrdSerializeMigration()
    {
      try
      {
        if (GD[LrdGlobalConst.FirstCreateConfigStore] != null)
        {
          bool first = (bool)GD[LrdGlobalConst.FirstCreateConfigStore];
          if (first == true)
          {
            // お気に入り
            var confdata = GD[LrdGlobalConst.LayoutSetting] as Days.LrdGlobalDataName.LayoutSetting;
            var FavoriteFolderItems = (confdata == null) ? null : confdata.FavoriteFolderItems;

            if (FavoriteFolderItems != null)
            {
              List<Tuple<string, string>> defaultimports = new List<Tuple<string, string>>();
              defaultimports.Add(new Tuple<string, string>("Videos", DaysCore.ConvertFilePathToURI(Days.LrdUtility.LrdFileOperation.GetMyVideosPath())));
              defaultimports.Add(new Tuple<string, string>("Pictures", DaysCore.ConvertFilePathToURI(Days.LrdUtility.LrdFileOperation.GetMyPicturesPath())));
              defaultimports.Add(new Tuple<string, string>("Desktop", DaysCore.ConvertFilePathToURI(Days.LrdUtility.LrdFileOperation.GetMyDesktopPath())));

              // Each name and URI pair is added only when Contains reports it absent, so existing
              // favourites are left as they are.
              foreach (var info in defaultimports)
              {
                if (FavoriteFolderItems.Contains(info) == false)
                  FavoriteFolderItems.Add(info);
              }
            }

            Result = true;
          }
        }
      }
      catch
      { }
    }
  }
}
