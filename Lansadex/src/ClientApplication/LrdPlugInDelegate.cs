/*
 * Lets a plug-in copy media from a source URI into a destination folder and get back the list of
 * resulting paths, with progress reported to the plug-in's handler. LrdMediaCopy_FromPlugin runs
 * the copy executer with an UploadNotify attached and treats any failed file or cancellation as
 * failure. It then walks the destination with GetFiles to fill the result list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Days;

namespace Days.ClientApplication
{
  public class LrdPlugInDelegate
  {
    /// <summary>
    /// プラグインからの呼び出し
    /// </summary>
    public static bool LrdMediaCopy_FromPlugin(string srcUri, string srcRoot, string destUri, string name, out List<string> result, Days.LrdPlugIn.Upload_ProgressChangedDescHandler hander)
    {
      result = new List<string>();

      try
      {
        var cil = Days.LrdGlobalDataName.LrdGlobalData.GetInstance()[LrdConstant.LrdGlobalConst.DeviceManager] as ILrdMediaDeviceManager;
        // The device manager is only checked for presence; without it no copy is attempted and
        // result stays empty.
        if (cil == null) return false;

        using (var srcobject = LrdMediaSourceResolver.CreateSource(srcUri))
        using (var excuter = DaysCore.GetMediaAssetCopyExecuter(srcobject, destUri))
        using (var notify = new UploadNotify(excuter, hander))
        {
          excuter.SetProgressUpdater(notify);
          var r = excuter.Execute();
          // A null result, any failed file or a cancel from the handler returns false before the
          // destination is listed.
          if (r == null || r.GetNumberOfFailedFile() > 0 || notify.IsCancel) return false;
        }

        var info = new System.IO.DirectoryInfo(destUri);
        GetFiles(info, ref result);

        return true;
      }
      catch (ApplicationException)
      {
      }

      return false;
    }

    /// <summary>
    /// Walks depth-first, adding a folder's files before descending into its subfolders, and
    /// records a folder with no files as its path plus a trailing backslash. Example: a destination
    /// holding a.mp4 and an empty folder x yields dest\a.mp4, then dest\x\.
    /// </summary>
    private static void GetFiles(System.IO.DirectoryInfo dir, ref List<string>result)
    {
      var file = dir.GetFiles();
      if (file.Count() == 0)
        result.Add(dir.FullName + "\\");

      foreach (var f in file)
        result.Add(f.FullName);

      var dirs = dir.GetDirectories();
      foreach (var d in dirs)
      {
        GetFiles(d, ref result);
      }
    }

    class UploadNotify : ILrdCopyNotifier
    {
      Days.LrdPlugIn.Upload_ProgressChangedDescHandler handle = null;
      /// <summary>
      /// Held weakly so the notifier does not keep the executer alive; Update just returns once the
      /// executer has been collected.
      /// </summary>
      System.WeakReference<ILrdCopyExecuter> exe = null;

      internal bool IsCancel = false;

      public UploadNotify(ILrdCopyExecuter _exe, Days.LrdPlugIn.Upload_ProgressChangedDescHandler _hander)
      {
        exe = new System.WeakReference<ILrdCopyExecuter>(_exe);
        handle = _hander;
      }

      /// <summary>
      /// The handler can set IsCancel through its ref argument, which then cancels the executer;
      /// any exception here is swallowed so a failing handler does not propagate into the copy.
      /// </summary>
      public override void Update()
      {
        try
        {
          ILrdCopyExecuter trueexe = null;
          if (!exe.TryGetTarget(out trueexe)) return;

          if (handle != null)
            handle(Days.Properties.Resources.RES_strProgress, trueexe.GetCopiedFileSize(), trueexe.GetFileSize(), ref IsCancel);

          if (IsCancel == true)
          {
            trueexe.Cancel();
          }
        }
        catch 
        { }
      }

      public override void CopyFinished(string uri)
      {
      }
    }
  }
}
