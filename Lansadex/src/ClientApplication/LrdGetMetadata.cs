/*
 * Reads metadata from a media asset and turns it either into display name/value rows or into a raw
 * list of metadata objects. GetMeta and GetMetaFromAsset both queue their reading work on one
 * shared single-thread task factory. Each hands that task to the global data object's TaskStart
 * under a label and returns the list from the awaited result. CreateSendData awaits GetMeta and
 * copies file details from the ImageFile into a SendData object together with the rows. It then
 * serializes the object to JSON with Newtonsoft.Json and passes the text to the view model's
 * message service. A static cancellation source is replaced on every call, and a static token is
 * checked inside both workers before each metadata read.
 */
using Days.LrdImageItem;
using Days.LrdUtility;
using JalveRio.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Days.Tools;


namespace Days.ClientApplication
{
    /// <summary>
    /// One display row of the property list; the JsonProperty attributes fix the keys "name" and
    /// "value" in the JSON that CreateSendData produces.
    /// </summary>
    [JsonObject("iProperty")]
    public class iProperty
    {
        [JsonProperty("name")]
        public string name;

        [JsonProperty("value")]
        public string value;


        /// <summary>
        /// Stores both strings exactly as given; callers in this file pass a label or resource text
        /// as n and already formatted text as v.
        /// </summary>
        public iProperty(string n, string v)
        {
            name = n;
            value = v;
        }
    }

    /// <summary>
    /// Payload of the "ImportFileInfo" message; Newtonsoft serializes these public fields under
    /// their own names, so the key for Date keeps its capital letter.
    /// </summary>
    public class SendData
    {
        public string type;
        public string name;
        public string Date;
        public string framesize;
        public string extension;
        public string duration;
        public string framerate;
        public string fieldorder;
        public string path;

        /// <summary>
        /// Holds the list from GetMeta, which can be null, so the JSON can carry null here instead
        /// of an array.
        /// </summary>
        public List<iProperty> prop;
        /// <summary>
        /// Human-readable size text made by LrdFileOperation.SizeToString from the file's detailed
        /// size.
        /// </summary>
        public string filesize;

        /// <summary>
        /// Leaves every field null; CreateSendData fills them after the metadata rows are ready.
        /// </summary>
        public SendData()
        {

        }
    }

    public class LrdGetMetadata
    {
        /// <summary>
        /// One-thread scheduler, so metadata reads from GetMeta and GetMetaFromAsset run one at a
        /// time in the order they were queued.
        /// </summary>
        private static LimitedConcurrencyLevelTaskScheduler proptsche = new LimitedConcurrencyLevelTaskScheduler(1);
        /// <summary>
        /// StartNew on this factory runs the delegate under proptsche, so the two readers never run
        /// at the same time.
        /// </summary>
        private static TaskFactory propfactory = new TaskFactory(proptsche);
        /// <summary>
        /// Replaced by GetMeta and GetMetaFromAsset on each call; its token is passed to StartNew
        /// with the queued delegate.
        /// </summary>
        private static CancellationTokenSource source;
        /// <summary>
        /// Read by both worker delegates before each metadata read; when it reports cancellation,
        /// the worker stops and returns early.
        /// </summary>
        private static CancellationToken ct = new CancellationToken();

        /// <summary>
        /// Fire-and-forget: runs on the caller's context after the metadata task finishes and sends
        /// the result as an "ImportFileInfo" message; exceptions are not returned to the caller.
        /// </summary>
        public static async void CreateSendData(ImageFile ifile, MainWindow_VM vm)
        {
            // Execution resumes here only after the queued read finishes; dat may be null when the
            // asset is missing or the read stopped early.
            var dat = await LrdGetMetadata.GetMeta(ifile);
            SendData s = new SendData();
            s.prop = dat;
            // The media type is sent as its enum name text.
            s.type = ifile.mediaType.ToString();
            s.name = ifile.FileName;
            // The date is taken already formatted from the ImageFile.
            s.Date = ifile.DTimeString;
            // A zero width or height leaves framesize empty; otherwise it reads like "1920 x
            // 1080".
            if (ifile.sFrameSize.Width.ToString() != "0" && ifile.sFrameSize.Height.ToString() != "0")
                s.framesize = ifile.sFrameSize.Width.ToString() + " x " + ifile.sFrameSize.Height.ToString();
            else
                s.framesize = "";
            // Extension, duration, frame rate and path are copied unchanged from the ImageFile.
            s.extension = ifile.Ext;
            s.duration = ifile.Duration;
            s.framerate = ifile.FrameRate;
            s.path = ifile.FilePath;
            s.filesize = LrdFileOperation.SizeToString(ifile.FileSizeDetail);

            // Fields still null at this point appear as null in the JSON.
            string jsonString = JsonConvert.SerializeObject(s);
            vm.msgService.sendMessageService("ImportFileInfo", jsonString);
        }

        /// <summary>
        /// Returns the raw CtsMetaData object for each readable id, in id-list order and without
        /// filtering or formatting. A null asset gives an empty list rather than null.
        /// </summary>
        public static async System.Threading.Tasks.Task<List<CtsMetaData>> GetMetaFromAsset(ILrdAsset asset)
        {
            // The process-wide global data object whose TaskStart wraps the queued task.
            Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();

            // Every call replaces the shared source, so its token only reaches the task started
            // most recently.
            source = new CancellationTokenSource();
            // The asset goes in as the task state and comes back as arg. TaskStart receives the
            // started task and the label "Prop_CtsMeta", and the await yields its result pair.
            var res = await GD.TaskStart<List<CtsMetaData>>(propfactory.StartNew<List<CtsMetaData>>(arg =>
            {
                List<CtsMetaData> ret = new List<CtsMetaData>();
                ILrdAsset asset = arg as ILrdAsset;
                if (asset is null) return ret;
                // Both the media object and its id list are disposed when the loop ends or returns
                // early.
                using (var media = DaysCore.CreateMedia(asset))
                {
                    using (var idVec = media.GetMetadataIdList())
                    {
                        foreach (var id in idVec)
                        {
                            // A metadata id that fails to read is skipped so the rest of the list
                            // is still collected.
                            try
                            {
                                //コンシューマからキャンセル要求が出ていたら
                                if (ct.IsCancellationRequested)
                                {
                                    // Returns the entries collected so far, not null, so a stopped
                                    // read still yields a partial list.
                                    return ret;
                                }

                                CtsMetaData metaData = media.GetMetadata(id);
                                ret.Add(metaData);
                            }
                            catch { }
                        }
                    }
                }
                // Reached after every id has been tried.
                return ret;
            },
            asset, source.Token), "Prop_CtsMeta");

            // Item2 of the TaskStart result holds the list the task produced.
            return res.Item2;
        }

        /// <summary>
        /// Builds the display rows for one ImageFile. Each metadata type has its own formatting
        /// rule, some ids are dropped, and the video format and GPS position rows are appended at
        /// the end. It may return null.
        /// </summary>
        public static async System.Threading.Tasks.Task<List<iProperty>> GetMeta(ImageFile ifile)
        {
            Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();

            // The asset is fetched on the calling thread before the work is queued, then passed
            // into the worker as state.
            ILrdAsset asset = ifile.GetAsset();
            source = new CancellationTokenSource();
            var res = await GD.TaskStart<List<iProperty>>(propfactory.StartNew<List<iProperty>>(arg =>
            {
                ILrdAsset asset = arg as ILrdAsset;
                // A null list is returned when there is no asset or when the read is cancelled, so
                // callers must allow for null.
                if (asset is null) return null;
                //コンシューマからキャンセル要求が出ていたら
                if (ct.IsCancellationRequested)
                {
                    return null;
                }
                // Stays all zeros when the file has no GPS location, and the zero test below then
                // leaves latitude and longitude out.
                double[] dLocation = new double[3];
                // Rows are appended in id-list order; the video format and position rows always
                // come after the metadata rows.
                List<iProperty> ret = new List<iProperty>();
                bool haveGpx = asset.HaveGpxLocation();
                using (var media = DaysCore.CreateMedia(asset))
                {
                    using (var idVec = media.GetMetadataIdList())
                    {
                        // The GPS location is read before the loop so dLocation is ready for the
                        // position rows at the end. Only its first two elements are used, as
                        // latitude and longitude.
                        var gpsLocationData = media.GetMetadata(CtsMetaDataId.CtsMetaDataId_GPSLocation);
                        if (gpsLocationData is not null)
                        {
                            dLocation = gpsLocationData.GetArrayDouble();
                        }

                        var gpsLocationDeg = media.GetMetadata(CtsMetaDataId.CtsMetaDataId_GpsLocationDeg);
                        if (gpsLocationDeg is not null)
                        {
                            var degreesArray = gpsLocationDeg.GetArrayDouble();
                        }

                        // Each id is read and formatted by type; entries without a name are
                        // dropped in most branches.
                        foreach (var id in idVec)
                        {
                            // Only ApplicationException and ArgumentException are swallowed for a
                            // single id; any other exception leaves the worker delegate.
                            try
                            {
                                //コンシューマからキャンセル要求が出ていたら
                                if (ct.IsCancellationRequested)
                                {
                                    return null;
                                }

                                CtsMetaData metaData = media.GetMetadata(id);
                                // An id that yields no metadata object adds no row.
                                if (metaData is null) continue;
                                switch (metaData.type)
                                {
                                    case CtsMetaDataType.CtsMetaDataType_String:
                                        // These string ids are left out of the property list.
                                        if (id == CtsMetaDataId.CtsMetaDataId_ISO8601UTCTime || id == CtsMetaDataId.CtsMetaDataId_HasAudio)
                                            continue;

                                        // The text is stored with trailing carriage returns
                                        // removed, for example "Sony\r" becomes "Sony".
                                        if (!string.IsNullOrEmpty(metaData.pszName))
                                        {
                                            ret.Add(new iProperty(metaData.pszName, metaData.GetString().TrimEnd('\r')));
                                        }
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_UInt16:
                                        // These GPS values are left out even when they have a
                                        // name.
                                        if (id == CtsMetaDataId.CtsMetaDataId_Altitude ||
                                            id == CtsMetaDataId.CtsMetaDataId_GpsLocationAge ||
                                            id == CtsMetaDataId.CtsMetaDataId_GpsSpeed)
                                            continue;

                                        if (!string.IsNullOrEmpty(metaData.pszName))
                                        {
                                            // The 16-bit value is read through GetInt32 and
                                            // written as plain decimal text.
                                            ret.Add(new iProperty(metaData.pszName, metaData.GetInt32().ToString()));
                                        }
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_Int32:
                                        // Any other named Int32 entry is read as unsigned and
                                        // written in decimal, for example 1234 stays "1234".
                                        if (!string.IsNullOrEmpty(metaData.pszName))
                                        {
                                            // The camera model is written in hex, for example 1234
                                            // becomes "4D2".
                                            if ((int)id == (int)CtsMetaDataId.CtsMetaDataId_DeviceModelName)
                                            {
                                                ret.Add(new iProperty(metaData.pszName, metaData.GetUInt32().ToString("X")));

                                            }
                                            else
                                                ret.Add(new iProperty(metaData.pszName, metaData.GetUInt32().ToString()));
                                        }
                                        break;

                                    // Fraction entries other than the two frame-rate ids and the
                                    // pixel aspect id add no row.
                                    case CtsMetaDataType.CtsMetaDataType_Fraction:

                                        //フレームレート
                                        if (CtsMetaDataId.CtsMetaDataId_CaptureFrameRate == id ||  //リアルタイム動画フレームレート
                                            CtsMetaDataId.CtsMetaDataId_FrameRate == id)     //動画フレームレート
                                        {
                                            if (!string.IsNullOrEmpty(metaData.pszName))
                                            {
                                                var var = metaData.GetFraction();
                                                // Frame rate with three decimals, for example
                                                // 30000/1001 gives "29.970".
                                                ret.Add(new iProperty(metaData.pszName, ((double)var.nNumerator / (double)var.nDenominator).ToString("0.000")));
                                            }
                                        }
                                        else if (CtsMetaDataId.CtsMetaDataId_PixelAspect == id)
                                        {
                                            if (!string.IsNullOrEmpty(metaData.pszName))
                                            {
                                                var var = metaData.GetFraction();
                                                // Pixel aspect ratio is kept as a ratio, for example
                                                // 10/11 gives "10:11".
                                                ret.Add(new iProperty(metaData.pszName, string.Format("{0}:{1}", var.nNumerator, var.nDenominator)));
                                            }
                                        }
                                        break;

                                    // This type, like the duration, colour space, metering, flash,
                                    // binary and SaiVul types below, adds no row.
                                    case CtsMetaDataType.CtsMetaDataType_UFraction:
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_Int16:
                                        if (!string.IsNullOrEmpty(metaData.pszName))
                                        {
                                            // Signed 16-bit values are written in decimal, so -5
                                            // gives "-5".
                                            ret.Add(new iProperty(metaData.pszName, metaData.GetInt16().ToString()));
                                        }
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_UInt64:
                                        if (!string.IsNullOrEmpty(metaData.pszName))
                                        {
                                            // A 64-bit value is written in full decimal, for
                                            // example 4294967296 stays "4294967296".
                                            ret.Add(new iProperty(metaData.pszName, metaData.GetUInt64().ToString()));
                                        }
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_SignedFraction:
                                        if (!string.IsNullOrEmpty(metaData.pszName))
                                        {
                                            var var = metaData.GetFraction();
                                            // Up to three decimals with trailing zeros dropped,
                                            // for example 1/2 gives "0.5".
                                            ret.Add(new iProperty(metaData.pszName, ((double)var.nNumerator / (double)var.nDenominator).ToString("0.###")));
                                        }

                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_SIZE:
                                        // Only an unnamed size entry for the image width is shown,
                                        // under the frame-size resource label.
                                        if (string.IsNullOrEmpty(metaData.pszName))
                                        {
                                            //解像度
                                            if (metaData.id == CtsMetaDataId.CtsMetaDataId_FrameSize)
                                            {
                                                // cx and cy give the row text, so a 3840 by 2160
                                                // frame reads "3840 x 2160".
                                                var var = metaData.GetSIZE();
                                                ret.Add(new iProperty(global::JalveRio.Properties.Resources.RES_strFrameSize, var.cx.ToString() + " x " + var.cy.ToString()));
                                            }
                                        }
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_TimeCode:
                                        // Timecode text is built from the media's frame rate; only
                                        // start and end timecodes get a label, and others are
                                        // dropped.
                                        string sttc = DaysCore.ConvertTimeCodeToString(metaData.GetTimeCode(), media.GetFrameRate());
                                        // Timecode values that convert to empty text add no row.
                                        if (!string.IsNullOrEmpty(sttc))
                                        {
                                            string name = null;
                                            if ((int)id == (int)CtsMetaDataId.CtsMetaDataId_StartTimeCode) name = global::JalveRio.Properties.Resources.RES_strStartTimeCode;
                                            else if ((int)id == (int)CtsMetaDataId.CtsMetaDataId_EndTimeCode) name = global::JalveRio.Properties.Resources.RES_strEndTimeCode;
                                            if (!string.IsNullOrEmpty(name))
                                            {
                                                ret.Add(new iProperty(name, sttc));
                                            }
                                        }
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_IsoDuration:
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_ColorSpace:
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_NumericMeteringMode:
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_FlashMode:
                                        //フラッシュ使用状況
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_Binary:
                                        //画像(-転送フレームなど)
                                        break;

                                    case CtsMetaDataType.CtsMetaDataType_SaiVul:
                                        //VUL
                                        break;
                                }
                            }
                            catch (ApplicationException) { }
                            catch (ArgumentException) { }
                        }
                    }
                    // A failure while reading video info is swallowed here, so the rows already
                    // collected are still returned.
                    try
                    {
                        // The video stream format is added only for movie assets.
                        if (asset.GetAssetType() == LrdAssetType.Movie)
                        {
                            // The video info object is disposed as soon as the format text has
                            // been read.
                            using (var vInfo = media.GetVideoInfo())
                            {
                                if (vInfo is not null)
                                {
                                    string format = vInfo.GetVideoFormat();
                                    if (!string.IsNullOrEmpty(format))
                                    {
                                        string name = global::JalveRio.Properties.Resources.RES_v07_strVideoStreamType;
                                        // トリミング(シーケンス書き出し)したデータに対してVIDEO_FORMATを求めると最後に0x0Dがつくので除外する
                                        format = format.TrimEnd('\r');
                                        ret.Add(new iProperty(name, format));
                                    }
                                }

                            }
                        }
                    }
                    catch (ApplicationException) { }
                    catch (ArgumentException) { }

                    // With no GPS data both values stay 0, which the later check treats as no
                    // position.
                    double latitude = dLocation[0];
                    double longitude = dLocation[1];

                    // Position lines are added only for voice and movie assets.
                    if (asset.GetAssetType() == LrdAssetType.Audio || asset.GetAssetType() == LrdAssetType.Movie)
                    {
                        // Resource labels for the two rows; despite the variable names, key labels
                        // latitude and val labels longitude.
                        string key = global::JalveRio.Properties.Resources.RES_strLatitude;
                        string val = global::JalveRio.Properties.Resources.RES_strLongitude;

                        //AM 095対応で追加(緯度と経度情報)
                        if (latitude != 0 && longitude != 0)
                        {
                            // Both coordinates are converted with the current culture, so 35.5 may
                            // appear as "35.5" or "35,5".
                            ret.Add(new iProperty(key, latitude.ToString()));
                            ret.Add(new iProperty(val, longitude.ToString()));
                        }
                    }
                    // The list is returned from inside the using block, so the media is disposed
                    // after ret is already built.
                    return ret;
                }


            },
            asset, source.Token), "Prop_Meta");

            // The awaited result is a pair whose second item is the worker's list, which may be
            // null.
            return res.Item2;
        }


    }

}
