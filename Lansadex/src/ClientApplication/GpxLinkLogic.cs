/*
 * Matches photo assets to GPS positions read from one or more GPX files. The constructor stores
 * the file names and an optional asset list, then starts a read on a pool thread that fills a
 * time-keyed point table, a set of dates and flat coordinate arrays for the map. If no assets were
 * given, it then queries the asset database for the dates found. Result rows are created on the UI
 * thread and handed to SetResultListItem, the tracks go to SetTrackData, and DataSync gives each
 * row its nearest point, ticking it when that point is under 30 seconds away. SaveResultToDB later
 * writes ticked rows' coordinates and tags back and reports them through GPXAddMapToPropertyLog.
 */
using Reactive.Bindings;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using Gpx;
using System.Windows.Media.Animation;
namespace Days.ClientApplication
{
  public class GpxLinkLogic
  {
    // 検索結果を表示する呼び出し側のハンドラ
    public delegate void SetResultListHandler(List<GpxLinkResult> list);

    // 検索が完了したことを通知するハンドラ
    public delegate void EndOfSearchHandler();

    // GPXデータリストをマップに送るハンドラ
    public delegate Task SetTrackDataHandler(List<double[]> list);

    /// <summary>
    /// Each handler is read only when ReadGpxFile reaches its step, so one still null at that
    /// moment is skipped; SetTrackData alone is polled until it is assigned.
    /// </summary>
    public SetResultListHandler? SetResultListItem = null;
    public EndOfSearchHandler? EndOfSearch = null;
    public SetTrackDataHandler? SetTrackData = null;
    /// <summary>
    /// Receives the rows SaveResultToDB saved, and is invoked on the UI thread.
    /// </summary>
    public GPXAddMapToPropertyHandler? GPXAddMapToPropertyLog = null;

    private string[]? gpxFiles = null;
    private List<Days.LrdImageItem.ImageFile>? assetList = null;
    private List<GpxLinkResult>? resList = null;

    /// <summary>
    /// Holds whichever deserializer result succeeded for the current file; gpx11 is cleared before
    /// each file, gpx1 only when the fallback is tried.
    /// </summary>
    private Gpx.gpxType? gpx11 = null;
    private gpx? gpx1 = null;
    //GPSデータの辞書
    private Dictionary<DateTime, Tuple<double, double, string, string>> dat
                        = new Dictionary<DateTime, Tuple<double, double, string, string>>();
    //GPSトラックデータ
    private List<double[]> datForTrack = new List<double[]>();
    //日付リスト
    private Dictionary<DateTime, string> includeDate = new Dictionary<DateTime, string>();

    //保存用
    private List<GpxLinkResult> saveList = new List<GpxLinkResult>();

    /// <summary>
    /// Offset added to every GPX time before it is compared with photo times, and to each date
    /// before the asset search; e.g. with 00:02:00 a point logged at 10:00 matches a photo taken at
    /// 10:02.
    /// </summary>
    public TimeSpan adSpan = new TimeSpan(0);

    /// <summary>
    /// Set to true when the assets come from the date search instead of being passed in.
    /// </summary>
    internal bool bSearchClip = false;


    /// <summary>
    /// ReadGpxFile is async void, so the constructor returns at its first await and does not wait
    /// for the read; only exceptions thrown before that point reach this catch.
    /// </summary>
    public GpxLinkLogic(string[] fname, List<Days.LrdImageItem.ImageFile>? list)
    {
      try
      {
        gpxFiles = fname;
        if (list != null)
          assetList = list;
        ReadGpxFile();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Builds one empty row per asset inside a dispatcher call, because GpxLinkResult is a
    /// DependencyObject and belongs to the thread that creates it, which lets the UI bind to it and
    /// DataSync write to it later. A null asset list throws here and null is returned.
    /// </summary>
    public async Task<List<GpxLinkResult>> CreateLinkResList()
    {
      try
      {
        var slist = new List<GpxLinkResult>();
        foreach (Days.LrdImageItem.ImageFile itm in assetList)
        {
          // Awaiting each BeginInvoke keeps the rows in asset order and ensures all are added
          // before the list is returned.
          await Application.Current.Dispatcher.BeginInvoke(
            (Days.LrdImageItem.ImageFile ifile) =>
            {
              var lnk = new GpxLinkResult();
              lnk.imageAsset = ifile;
              slist.Add(lnk);
            },
            itm);

        }
        return slist;
      }
      catch
      {
        return null;
      }

    }

    /// <summary>
    /// 読み込んだgpxファイルをコレクションに追加
    /// </summary>
    private async void ReadGpxFile()
    {
      // Parses every file on a pool thread; the result is false when a file fits neither schema or
      // an IO, access, null or format error occurs, and then no handler is called.
      bool r = await Task.Factory.StartNew(() =>
      {
        try
        {
          foreach (string fname in gpxFiles)
          {
            var coord = new List<double>();
            // Each file contributes its own track array, so coord starts empty for every file.
            using (var reader = new FileStream(fname, FileMode.Open, FileAccess.Read))
            {
              bool bRes = false;


              try
              {
                gpx11 = null;
                // The GPX 1.1 layout is tried first; on failure the stream is rewound and the gpx
                // type is tried.
                var xs = new XmlSerializer(typeof(Gpx.gpxType));
                gpx11 = (Gpx.gpxType?)xs.Deserialize(reader);
                bRes = true;
              }
              catch
              {
              }

              if (!bRes)
              {
                try
                {
                  // Rewinding is needed because the failed attempt has already consumed part of
                  // the stream.
                  reader.Position = 0;
                  gpx1 = null;
                  var xs = new XmlSerializer(typeof(gpx));
                  gpx1 = (gpx?)xs.Deserialize(reader);
                  bRes = true;
                }

                catch
                {
                }
              }
              // One file that matches neither type makes the whole batch return false, even when
              // earlier files were read.
              if (!bRes) return false;


              reader.Close();

              if (gpx11 != null)
              {
                //wpt要素を追加する
                try
                {
                  if (gpx11.wpt != null)
                  {
                    foreach (var wpt11 in gpx11.wpt)
                    {
                      // Times become local time so keys are comparable with photo times; on a
                      // duplicate time the first point read is kept. An error on any waypoint ends
                      // this waypoint loop only, and track points are still read.
                      var tim = System.Convert.ToDateTime(wpt11.time);
                      tim = tim.ToLocalTime();
                      if (!dat.ContainsKey(tim))
                        dat.Add(tim, new Tuple<double, double, string, string>(
                          (double)wpt11.lat, (double)wpt11.lon, wpt11.name, fname));
                      // GetAssetItems reads only the keys; the value records which kind of element
                      // first added that date.
                      if (!includeDate.ContainsKey(tim.Date))
                        includeDate.Add(tim.Date, "wpt11");
                    }
                  }
                }
                catch
                {
                }



                if (gpx11.trk != null)
                {
                  foreach (var trkel in gpx11.trk)
                  {
                    if (trkel.trkseg != null)
                    {
                      foreach (var trkseg in trkel.trkseg)
                      {
                        if (trkseg.trkpt == null) continue;
                        foreach (var wpt in trkseg.trkpt)
                        {

                          //gpxから取得した9時間差の時間を日本時間に変換 
                          var tim = System.Convert.ToDateTime(wpt.time);
                          tim = tim.ToLocalTime();
                          if (!dat.ContainsKey(tim))
                            dat.Add(tim, new Tuple<double, double, string, string>(
                              (double)wpt.lat, (double)wpt.lon, wpt.name, fname));

                          if (!includeDate.ContainsKey(tim.Date))
                            includeDate.Add(tim.Date, "kpt11");

                          // Coordinates are stored flat, latitude then longitude, so two points
                          // give e.g. [35.10, 139.20, 35.11, 139.21].
                          coord.Add((double)wpt.lat);
                          coord.Add((double)wpt.lon);
                        }
                      }
                    }
                  }
                }

                // Each file adds one array even when it has no track points, so the map list holds
                // one entry per file read.
                datForTrack.Add(coord.ToArray());
                continue;

              }
              else if (gpx1 != null)
              {
                //wpt要素を追加する
                try
                {
                  if (gpx1.wpt != null)
                  {
                    foreach (var wptali in gpx1.wpt)
                    {
                      var tim = System.Convert.ToDateTime(wptali.time);
                      tim = tim.ToLocalTime();
                      if (!dat.ContainsKey(tim))
                        dat.Add(tim, new Tuple<double, double, string, string>(
                          (double)wptali.lat, (double)wptali.lon, wptali.name, fname));

                      if (!includeDate.ContainsKey(tim.Date))
                        includeDate.Add(tim.Date, "wpt10");
                    }
                  }
                }
                catch
                {
                }


                if (gpx1.trk != null)
                {
                  foreach (var trkel in gpx1.trk)
                  {
                    if (trkel.trkseg != null)
                    {
                      // In this schema each trkseg item carries its own time, position and name
                      // and is handled as one point.
                      foreach (var trkseg in trkel.trkseg)
                      {
                        //gpxから取得した9時間差の時間を日本時間に変換 
                        var tim = System.Convert.ToDateTime(trkseg.time);
                        tim = tim.ToLocalTime();
                        //重複登録エラー修正
                        if (!dat.ContainsKey(tim))
                          dat.Add(tim,
                            new Tuple<double, double, string, string>(
                              (double)trkseg.lat, (double)trkseg.lon,
                              trkseg.name, fname));

                        if (!includeDate.ContainsKey(tim.Date))
                          includeDate.Add(tim.Date, "trk10");

                        coord.Add((double)trkseg.lat);
                        coord.Add((double)trkseg.lon);
                      }
                    }
                    //Trk要素ではlinelocation要素が無く地図へトラック表示をするための情報が無い＞＞計算で割り出すしか無い
                  }
                }
                datForTrack.Add(coord.ToArray());
                continue;
              }
              else
                return false;


            }//end :using

          }


          return true;

        }
        catch (IOException ex)
        { return false; }
        catch (UnauthorizedAccessException ex)
        { return false; }
        catch (NullReferenceException ex)
        { return false; }
        catch (FileFormatException ex)
        { return false; }

      });
      // After a failed read nothing further happens: no rows, no tracks and no end notice.
      if (!r) return;

      // Without caller assets, the candidates are photos dated on any day seen in the GPX data;
      // this must follow the read because it uses includeDate.
      if (assetList == null)
      {
        bSearchClip = true;
        await GetAssetItems();
      }
      await CreateLinkResListAndSet();

      // The map handler may be assigned after construction, so it is polled every 100 ms. Awaiting
      // StartNew here returns once the async lambda first yields, so the polling continues in the
      // background and DataSync does not wait for the map.
      await Task.Factory.StartNew(async () =>
      {
        while (true)
        {
          if (SetTrackData != null)
          {
            await SetTrackData(datForTrack);
            break;
          }
          await Task.Delay(100);
        }
      });

      // The rows must exist first, because DataSync fills them in place from dat.
      await DataSync(resList);

      // EndOfSearch is raised only after DataSync's dispatcher work has completed.
      if (EndOfSearch != null)
        EndOfSearch();
    }

    /// <summary>
    /// 引数の日本時間から9時間引いたDateTimeに一致する要素を抽出する
    /// </summary>
    /// <param name="bt"></param>
    /// <returns></returns>
    internal async Task<Tuple<double, double, string, string>>
      getGPXData(DateTime _bt, TimeSpan _ts)
    {
      // Returns the point whose time, shifted by ts, is closest to bt in absolute seconds, however
      // far away it is; e.g. points at 10:00:00 and 10:05:00 with ts zero and bt 10:03:00 give 180
      // s and 120 s, so the 10:05 point wins.
      var ret = await Task.Factory.StartNew((arg) =>
      {
        var buf = arg as Tuple<DateTime, TimeSpan>;

        var bt = buf.Item1;
        var ts = buf.Item2;

        // The projection is lazy and runs twice, once for the minimum and once to locate it; index
        // is the dictionary enumeration position, which ElementAt on Values reads back in the same
        // order while dat is unchanged. On a tie the first in that order wins, and an empty dat
        // makes Min throw.
        var def = dat.Select((p, index) =>
        {
          var sp = (p.Key + ts) - bt;
          var dif = sp.TotalSeconds;
          dif = Math.Abs(dif);
          return new
          {
            dif = dif,
            index = index
          };
        });

        var mindif = def.Min(p2 => p2.dif);

        var item = def.FirstOrDefault(p => p.dif == mindif);

        var val = dat.Values.ElementAt(item.index);

        return val;
      },
      new Tuple<DateTime, TimeSpan>(_bt, _ts));

      return ret;

    }

    /// <summary>
    /// Publishes the rows before DataSync fills them, so the handler first sees default values that
    /// are then updated in place.
    /// </summary>
    internal async Task CreateLinkResListAndSet()
    {
      resList = await CreateLinkResList();
      if (SetResultListItem != null)
        SetResultListItem(resList);
    }

    /// <summary>
    /// Lets the caller rerun the matching on the existing rows, e.g. after changing adSpan.
    /// </summary>
    public async Task DataSync()
    {
      await DataSync(resList);
    }

    /// <summary>
    /// メインと同期を取る
    /// </summary>
    /// <param name="ResList"></param>
    /// <returns></returns>
    private async Task DataSync(List<GpxLinkResult> ResList)
    {
      // Runs wholly on the UI thread because the rows are DependencyObjects created there. Rows
      // whose asset has a null Guid keep their previous values, and any exception, such as from an
      // empty dat, stops the loop and leaves later rows untouched.
      await Application.Current.Dispatcher.BeginInvoke(() =>
      {
        try
        {
          foreach (GpxLinkResult gpxResult in ResList)
          {
            var item = gpxResult.imageAsset;
            if (item.Guid == null)
            {
              continue;
            }

            //リストちゃんと収まっているか調べる
            var def = dat.Select((p, index) =>
            {
              // Same nearest-time search as getGPXData, with adSpan as the shift and the photo
              // time as the target.
              var sp = (p.Key + adSpan) - item.DTime;
              var dif = sp.TotalSeconds;
              dif = Math.Abs(dif);
              return new
              {
                dif = dif,
                index = index
              };
            });

            var mindif = def.Min(p2 => p2.dif);

            var itm = def.FirstOrDefault(p => p.dif == mindif);

            var ret = dat.Values.ElementAt(itm.index);

            gpxResult.latitude = ret.Item1;
            gpxResult.longitude = ret.Item2;
            gpxResult.name = ret.Item3;
            var gpxdt = dat.Keys.ElementAt(itm.index);
            gpxResult.gpxDate = gpxdt;
            gpxResult.IsCheckBox = false;
            gpxResult.filePath = string.Empty;
            gpxResult.filePath=ret.Item4;

            // A row is ticked only when the nearest point is under 30 seconds away; e.g. point
            // 10:00:00, adSpan 00:01:00 and photo 10:01:20 give 20 s and a tick, while 10:01:40
            // gives 40 s and the row is filled but left unticked.
            if (mindif < 30)
            {
              
              
              gpxResult.IsCheckBox = true;
            }

          }
        }
        catch
        {

        }
      });
    }

    /// <summary>
    /// The UI scheduler is handed to the worker as its state, so getObject reads the dependency
    /// properties on the UI thread; the loop itself, the tag creation too, runs on a pool thread.
    /// Only checked rows with an asset get coordinates.
    /// </summary>
    internal async Task SaveResultToDB()
    {
      // With an async lambda StartNew yields a task of a task; awaiting it gives the inner task,
      // res, which may still be running the loop.
      var res = await Task.Factory.StartNew(async (object ts) =>
       {
         try
         {
           var GD = LrdGlobalDataName.LrdGlobalData.GetInstance();
           foreach (GpxLinkResult itm in resList)
           {
             // Each dependency-property read goes through getObject so it runs on the owning UI
             // thread, whereas filePath and newTagID are plain fields and are used here directly.
             var bObj = await itm.getObject(GpxLinkResult.IsCheckBoxProperty, ts as TaskScheduler);

             if ((bool)bObj)
             {
               var ifile = await itm.getObject(GpxLinkResult.imageAssetProperty, ts as TaskScheduler);
               ILrdAsset? asset = (ifile as Days.LrdImageItem.ImageFile).GetAsset();
               if (asset != null)
               {
                 var lat = await itm.getObject(GpxLinkResult.latitudeProperty, ts as TaskScheduler);
                 var lon = await itm.getObject(GpxLinkResult.longitudeProperty, ts as TaskScheduler);

                 asset.SetGpxCoordinate((double)lat, (double)lon);

                 GarsavelTagID? tag = null;
                 var fipath = itm.filePath;
                 if(!string.IsNullOrEmpty(fipath))
                 {
                   FileInfo info = new FileInfo(fipath);
                   // One tag per row, named from the GPX file name only, e.g. "GPX - walk.gpx",
                   // holding just this asset's ID.
                   var tagName = "GPX - " + info.Name;
                   using (var vec = new ILrdAssetIDVector())
                   {
                     vec.Add(asset.GetID());
                     tag = GD.DB.CreateTag("GPX", tagName, vec);
                     itm.newTagID = tag;
                   }
                 }

                 // Only rows that actually received coordinates are kept for the
                 // GPXAddMapToPropertyLog report.
                 saveList.Add(itm);
                 tag = null;
               }
             }
           }

           return true;
         }
         catch
         {
           // Any failure ends the loop; assets already written stay written and no report is sent.
           return false;
         }

       },
       TaskScheduler.FromCurrentSynchronizationContext());

      // Blocks a pool thread on res until the save loop completes, then, on success, posts the
      // report to the UI thread without waiting for it.
      await Task.Factory.StartNew(
       (object res2) =>
       {
         try
         {
           var saveResult = (res2 as Task<bool>).Result;
           if (!saveResult)
             return;
           if (GPXAddMapToPropertyLog != null)
           {
             Application.Current.Dispatcher.BeginInvoke(
               () =>
               {
                 GPXAddMapToPropertyLog(saveList);
               });
           }

         }
         catch (InvalidCastException ex) { }
         catch (NullReferenceException ex) { }
         catch (ApplicationException ex) { }
       }, res
      );

    }

    /// <summary>
    /// Collects assets dated on any day present in the GPX data, each day first shifted by adSpan,
    /// by OR-ing one single-day criterion per day; e.g. points on 3 and 4 March select assets dated
    /// on either day. An error inside the query keeps whatever was already added; an error around
    /// it leaves assetList unchanged.
    /// </summary>
    internal async Task GetAssetItems()
    {

      try
      {

        var GD = LrdGlobalDataName.LrdGlobalData.GetInstance();
        var res2 = await GD.TaskStart(Task.Factory.StartNew(() =>
        {
          var retList = new List<Days.LrdImageItem.ImageFile>();

          using (ILrdAssetCriteriaCreator creator = GD.DB.GetAssetCriteriaCreator())
          {
            ILrdAssetCriteria? orList = null;
            try
            {
              foreach (var date in includeDate.Keys)
              {
                var tt = date + adSpan;
                using (ILrdAssetCriteria crit = creator.BetweenDate(tt.Year, tt.Month, tt.Day, tt.Year, tt.Month, tt.Day))
                {
                  // The first day seeds the OR chain with a copy because crit is disposed at the
                  // end of each pass; every later criterion is combined with the chain built so
                  // far.
                  if (orList == null)
                    orList = crit.CreateCopy();
                  orList = creator.Or(crit, orList);
                }

              }


              using (ILrdAssetIDVector vec = GD.DB.GetAssetIDs(orList, ILrdContentDB.AssetStateFilter.Normal))
              {


                foreach (LrdAssetID id in vec)
                {
                  retList.Add(new Days.LrdImageItem.ImageFile(id, GD.DB));
                }

              }

            }
            catch { }
            finally
            {
              // The combined criterion is disposed whether or not the query succeeded.
              if (orList != null)
                orList.Dispose();
            }
          }
          return retList;
        }), "");

        assetList = res2.Item2;
      }
      catch
      {

      }
    }
  }
}
