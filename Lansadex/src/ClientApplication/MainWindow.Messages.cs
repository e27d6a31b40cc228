/*
 * Registers the main window's handlers on the NotificationMessage singleton, each under a
 * NotifyMessageEnum name or a plain string key, so other parts of the program can drive the window
 * by sending a named message with one object argument. Each handler casts that argument to the
 * type it expects. It then either updates the view model MWVM and global data GD directly, or
 * queues the work on the WPF dispatcher with BeginInvoke before touching preview controls, web
 * pages or dialogs. Several handlers pass results outward as JSON through LrdMessgeService. Two
 * captured locals carry the selected project's frame rate and drop-frame flag from the sort-menu
 * message to the property-ID message, and none of these messages is handled until RegisterMessage
 * has run.
 */
using System;
using System.Windows;
using Days.LrdImageItem;
using System.Linq;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.QueuedCommand;
using System.Collections.Generic;
using System.Windows.Controls;
using Days.Properties;
using System.Web;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows.Input;
using System.Text.Encodings.Web;
using System.Security.Cryptography;
using Microsoft.Win32;
using JalveRio;
using System.Windows.Threading;
using System.Timers;
using System.Media;
using System.Threading;
using Newtonsoft.Json;
using System.Security.AccessControl;
using EdiusHubCli.AssetStore;
using EvnoTo;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;
using Newtonsoft.Json.Linq;
using Vanara.PInvoke;
namespace Days.ClientApplication
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Adds every handler in one pass. The lambdas close over this window, so they act on this
        /// instance whenever their message is later sent.
        /// </summary>
        private void RegisterMessage()
        {
            // The single catch covers only the registration calls. An exception from any
            // addRegister skips every later registration without notice, while exceptions thrown
            // later inside a synchronous handler are not caught here.
            try
            {
                // These two locals are captured by the lambdas below and outlive this call.
                // Notify_SortMenuDisable writes them and Notify_SetPropertyID copies them into the
                // data it sends, so both stay null until a sort-menu message arrives.
                EdiusHubCli.AssetStore.Fraction _projectFrameRate = null;
                bool? _projectDropFrame = null;
                // クリック時に受け取るメッセージの登録
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_NodeSelected.ToString(), ( arg ) =>
                {
                    // This handler and the restore-related ones run inside an LrdStopWatch
                    // labelled with the message name, which is disposed when the body ends.
                    using( new LrdStopWatch( "Notify_NodeSelected" ) )
                    {
                        // An argument of any other type becomes null. The ?. checks then make both
                        // tests false, so restore is disabled and view-mode change is enabled.
                        SelectedNodeType selectNode = arg as SelectedNodeType;
                        MWVM.selectedNode = selectNode;
                        LrdViewTabMode tabMode = (LrdViewTabMode)GD[LrdGlobalConst.CurrentTabMode];
                        // Restore is offered only when the current tab is RESTOREOFFLINEASSETS and
                        // the node type is "0" or "3". For example, type "3" on any other tab
                        // still gives false.
                        bool isEnable = tabMode == LrdViewTabMode.RESTOREOFFLINEASSETS && ( selectNode?.nodeType == "0" || selectNode?.nodeType == "3" );
                        MWVM.RestoreOfflineAssetEnabled.Value = isEnable;
                        // 「Restore Offline Assets」画面のタブを含める場合動作不具合になる
                        bool isChangeViewModeEnabled = selectNode?.nodeType == "6";
                        // The local is named for the blocked case and is negated here: node type
                        // "6" disables view-mode change, and every other type, including a null
                        // node, enables it.
                        MWVM.ChangeViewModeEnabled.Value = !isChangeViewModeEnabled;
                    }
                } );
                // Restore Offline Assets  リストア処理受信時
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_RequestStartRestoreAssets.ToString(), ( arg ) =>
                {
                    using( new LrdStopWatch( "Notify_RequestStartRestoreAssets" ) )
                    {
                        offlineRestore.ExecuteRestoreAsync();
                    }
                } );
                // Restore Offline Assets  移動先取得処理リストア処理受信時
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_RequestChangeTargetPath.ToString(), ( arg ) =>
                {
                    using( new LrdStopWatch( "Notify_RequestChangeTargetPath" ) )
                    {
                        var tmp = arg as keyValue;
                        RestoreAssetId trgDataList = new RestoreAssetId();
                        // A missing or empty payload keeps a default RestoreAssetId instead of
                        // null. Otherwise the value string is parsed as JSON.
                        if( !String.IsNullOrEmpty( tmp?.value ) ) trgDataList = JsonConvert.DeserializeObject<RestoreAssetId>( tmp.value );
                        offlineRestore.ChangeTargetPathAsync( this, trgDataList );
                    }
                } );
                // Restore Offline Assets  移動先取得処理リストア処理受信時
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_RequestChangeRestoreOfflineAssetsTarget.ToString(), ( arg ) =>
                {
                    using( new LrdStopWatch( "Notify_RequestChangeRestoreOfflineAssetsTarget" ) )
                    {
                        var tmp = arg as keyValue;
                        RestoreOfflineAssetsTarget param = new RestoreOfflineAssetsTarget();
                        // The same rule applies here: no payload gives a default
                        // RestoreOfflineAssetsTarget as the search parameter.
                        if( !String.IsNullOrEmpty( tmp?.value ) ) param = JsonConvert.DeserializeObject<RestoreOfflineAssetsTarget>( tmp.value );
                        offlineRestore.SearchOfflineAssetsAsync( param );
                    }
                } );
                // A sender attaches its own CommandBinding to this window by sending the plain
                // string key "BindCommand" rather than an enum name.
                NotificationMessage.Instance.addRegister( "BindCommand", ( arg ) => CommandBindings.Add( arg as CommandBinding ) );
                // The page number travels as a nullable uint. An argument of any other type
                // arrives as null.
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_UpdateThumbnailViewForPageUpdate.ToString(), ( arg ) => MWVM.up.UpdateThumbnailViewForPageUpdate( arg as uint? ) );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_UpdateThumbnailViewFromChange.ToString(), ( arg ) =>
                {
                    // The scroll position is reset before the thumbnail view reloads. The tuple
                    // pairs the new criteria with a flag that is passed through unchanged.
                    ResetViewScrollPosition();
                    Tuple<ILrdAssetCriteria, bool> tmp = arg as Tuple<ILrdAssetCriteria, bool>;
                    MWVM.up.UpdateThumbnailViewFromChange( tmp.Item1, tmp.Item2 );
                } );
                // Loading marker calls are queued on the dispatcher, so the message may be sent
                // from a worker thread. Begin and Finish run in the order they were queued.
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_LoadingBegin.ToString(), ( arg ) => Application.Current.Dispatcher.BeginInvoke( new Action( () => LoadingMarker.Begin( 70 ) ) ) );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_LoadingEnd.ToString(), ( arg ) => Application.Current.Dispatcher.BeginInvoke( new Action( () => LoadingMarker.Finish() ) ) );
                // A null argument is treated as false. A non-bool argument throws on the unboxing
                // cast.
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_ClearPreview.ToString(), ( arg ) => ClearPreview( (bool)( arg ?? false ) ) );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_SetPreviewImage.ToString(), ( arg ) =>
                {
                    // The argument is handed to the dispatcher as the delegate's parameter, so it
                    // is cast to ImageFile only when the queued call runs.
                    Application.Current.Dispatcher.BeginInvoke( new Action<ImageFile>( ( arg2 ) =>
                    {
                        SetPreviewImage( arg2, true, true );
                    } ), arg );
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_MarginSetting.ToString(), ( arg ) => MarginSetting() );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_SetSpecifiedAsset.ToString(), ( arg ) => SetSpecifiedAsset( (CancellationToken)arg ) );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_SystemFolder_ThreadEnd.ToString(), ( arg ) =>
                {
                    Tuple<CancellationToken, bool> tmp = arg as Tuple<CancellationToken, bool>;
                    SystemFolder_ThreadEnd( tmp.Item1, tmp.Item2 );
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_ResetViewScrollPosition.ToString(), ( _ ) => ResetViewScrollPosition() );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_ResetDetailThumbnailCache.ToString(), ( _ ) => ResetDetailThumbnailCache() );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_ChangeSortButton.ToString(), ( e ) => ChangeSortButton( (LrdDetailColumnID)e ) );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_SetSelectedImageFile.ToString(), ( e ) =>
                {
                    ImageFile hoverItem = e as ImageFile;
                    // An ImageFile argument selects that item directly. A boxed ulong or null is
                    // treated as an item number and recorded in HoverItemForFull2, with null
                    // stored as 0. Any other type is ignored.
                    if( hoverItem is not null ) SetSelectionItemToList( hoverItem );
                    else if( e is ulong? || e == null )
                    {
                        MWVM.HoverItemForFull2 = (ulong?)e ?? 0;
                        // A NullReferenceException from selecting by number is swallowed here;
                        // HoverItemForFull2 has already been set by then.
                        try { SetSelectionItemToList( (ulong?)e ); }
                        catch( NullReferenceException ) { }
                    }
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_ChangeRegisteredItemDisplay.ToString(), ( e ) => SetImportedItemVisible( (bool)e ) );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_SettingMenu.ToString(), ( e ) => MenuSetting( (PageType)e, true ) );
                // The register, import and bulk-import messages reuse the button click handlers,
                // passing the message argument as sender and null as the event args.
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_RegisterClips.ToString(), ( e ) => RegisterButtonClicked( e, null ) );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_ImportClips.ToString(), ( e ) => ImportButtonClicked( e, null ) );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_BulkImport.ToString(), ( e ) => BulkImportButtonClicked( e, null ) );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_SetPropertyID.ToString(), ( e ) =>
                {
                    // sendAssetIds is cleared before the null check, so a null argument leaves it
                    // null and sends nothing outward.
                    MWVM.sendAssetIds = null;
                    ViewPageDlg dlg = GD[LrdGlobalConst.ViewPage] as ViewPageDlg;
                    if( e == null ) return;
                    // The first element supplies the asset and project ids used for the type
                    // decision. A null id falls back to "0".
                    string assetId = ( e as selectAssetItem[] )[0].id ?? "0";
                    string projectId = ( e as selectAssetItem[] )[0].projectId;
                    string ids = "";
                    ( e as selectAssetItem[] ).ForEach( item =>
                    {
                        ids = ids + item.id + ",";
                    } );
                    LrdMessgeService sender = new LrdMessgeService();
                    // Any id of at least one character makes ids longer than one. ClearProperty is
                    // therefore sent only when ids is a lone comma, such as one element whose id
                    // is null or empty.
                    if( ids.Length > 1 )
                    {
                        MWVM.sendAssetIds = ids;
                        // The type is chosen in order. Project id "0000" gives "project".
                        // Otherwise an asset id with exactly one underscore, such as "12_3", gives
                        // "clip". Anything else, such as "12" or "12_3_4", stays "asset".
                        String[] strAry = assetId.Split( '_' );
                        string type = "asset";
                        if( projectId == "0000" )
                        {
                            type = "project";
                        }
                        else if( strAry.Count() == 2 )
                        {
                            type = "clip";
                        }
                        ProepertyID sendData = new ProepertyID();
                        sendData.type = type;
                        sendData.id = assetId;
                        sendData.projectId = projectId;
                        // The frame rate and drop-frame flag come from the latest
                        // Notify_SortMenuDisable message, not from the selected items.
                        sendData.projectFrameRate = _projectFrameRate;
                        sendData.projectDropFrame = _projectDropFrame;
                        // With more than one element, only the joined ids and the type are sent as
                        // SelectedMultiAssets. sendData is sent only in the single-item branch.
                        if(e is selectAssetItem[] && (e as selectAssetItem[]).Count() > 1)
                        {
                            SelectedMultiAssets multiAsset = new SelectedMultiAssets();
                            multiAsset.ids = ids;
                            multiAsset.type = type;
                            sender.sendMessageService( "SelectedMultiAssets", JsonConvert.SerializeObject( multiAsset ) );
                        }
                        else
                        {
                            sender.sendMessageService( "SetPropertyId", JsonConvert.SerializeObject( sendData ) );
                        }
                    }
                    else
                    {
                        sender.sendMessageService( "ClearProperty", "" );
                    }
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_SetMarker.ToString(), ( e ) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action<markerInfos>((arg2) =>
                    {
                        if (PreviewPane.Content is LrdPreviewForVideo preview)
                        {
                            // アセットIDでマーカーの付与がアセットかチェック
                            String[] strAry = arg2.id.Split('_');
                            // The asset id is the part of the marker id before the first
                            // underscore; for example, "12_3" gives "12". Markers for any asset
                            // other than the one being previewed are dropped.
                            string assetID = strAry[0];
                            ImageFile item = preview.DataContext as ImageFile;
                            if (item?.AssetId == assetID)
                            {
                                LrdMultiRangePreviewSliderVm vm=preview.GetPlayerControlVm();
                                if (vm == null) return;
                                // markerWebInit is cleared before setMarkerList runs, in the same
                                // order as in the deferred path below.
                                vm.markerWebInit.Value = string.Empty;
                                preview.GetPlayerControlVm()?.setMarkerList(arg2);
                            }
                        }
                        else
                        {
                            // プレビュー未ロード時は完了後に自動送信
                            PreviewPane.LoadCompleted -= _pendingMarkerLoadHandler;
                            // Unsubscribing the earlier pending handler first keeps at most one
                            // waiting. Each new SetMarker message replaces the field, so only the
                            // latest marker set is applied when loading finishes.
                            _pendingMarkerLoadHandler = ( s, le ) =>
                            {
                                // On load, the same asset-id check runs against the newly loaded
                                // preview. If the loaded content is not a video preview, the
                                // markers are discarded.
                                if( PreviewPane.Content is LrdPreviewForVideo loaded ) {
                                    string[] strAry = arg2.id.Split('_');
                                    string assetID = strAry[0];
                                    ImageFile item = loaded.DataContext as ImageFile;
                                    if (item?.AssetId == assetID)
                                    { 
                                    LrdMultiRangePreviewSliderVm vm=loaded.GetPlayerControlVm();
                                    if (vm == null) return;
                                    vm.markerWebInit.Value = string.Empty;
                                    vm.setMarkerList(arg2);
                                    }
                                }
                                // Once execution reaches this point, the handler unsubscribes
                                // itself and clears the field, so it does not run on later loads.
                                PreviewPane.LoadCompleted -= _pendingMarkerLoadHandler;
                                _pendingMarkerLoadHandler = null;
                            };
                            PreviewPane.LoadCompleted += _pendingMarkerLoadHandler;
                        }
                    }), e);
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_SelectionMarker.ToString(), ( e ) =>
                {
                    Application.Current.Dispatcher.BeginInvoke( new Action<markerInfo>( ( arg ) =>
                    {
                        // The marker is focused by id and the player position moves to the in
                        // point of its range. Without a video preview, the message is dropped.
                        if( PreviewPane.Content is LrdPreviewForVideo preview )
                        {
                            var vm = preview.GetPlayerControlVm();
                            vm?.SetFocusMarker( arg.id );
                            preview.GetPlayerControl()?.SetCurrentPosition( arg.range.inPoint );
                        }
                    } ), e );
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_UpdateMarker.ToString(), ( e ) =>
                {
                    Application.Current.Dispatcher.BeginInvoke( new Action<markerInfo>( ( arg ) =>
                    {
                        if( PreviewPane.Content is LrdPreviewForVideo preview )
                        {
                            // マーカー処理中のslider情報更新を防止
                            var flag = preview?.GetPlayerControl()?.getCurrentSliderUpdateFlag( arg );
                            // Only an explicit true applies the update. False, or null when there
                            // is no player control, drops it.
                            if( flag == true )
                            {
                                var vm = preview?.GetPlayerControlVm();
                                vm?.updateMarkerInfo( arg );
                            }
                        }
                    } ), e );
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_UpdateMarkerId.ToString(), ( e ) =>
                {
                    Application.Current.Dispatcher.BeginInvoke( new Action<markerIdChange>( ( arg ) =>
                    {
                        if( PreviewPane.Content is LrdPreviewForVideo preview )
                        {
                            // マーカー処理中のslider情報更新を防止
                            var flag = preview?.GetPlayerControl()?.getCurrentSliderUpdateFlag( null );
                            // The same gate applies to id changes, except the flag check here is
                            // given null instead of a marker.
                            if( flag == true )
                            {
                                preview?.GetPlayerControlVm()?.updateMarkerIdInfo( arg );
                            }
                        }
                    } ), e );
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.RequestProp.ToString(), ( e ) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action<markerInfo>((arg) =>
                    {
                        LrdGlobalData lrdGlobal = LrdGlobalData.GetInstance();
                        // The view fragment starts from the global CurrentView setting: thumbnail
                        // mode gives "thumb", and every other mode gives "detail".
                        LrdViewMode currentViewMode = (LrdViewMode)lrdGlobal[LrdGlobalConst.CurrentView];
                        string viewModeFragment = currentViewMode == LrdViewMode.modeThumbnail ? "thumb" : "detail";

                        string fragmentUrl = webPage?.getSourceFragment();
                        // The page's current fragment overrides that when it contains "main/thumb"
                        // or "main/detail", checked in that order. For example, a fragment with
                        // "main/detail" gives "detail" even in thumbnail mode.
                        if (!String.IsNullOrEmpty(fragmentUrl))
                        {
                            if (fragmentUrl.Contains("main/thumb"))
                                viewModeFragment = "thumb";
                            else if (fragmentUrl.Contains("main/detail"))
                                viewModeFragment = "detail";
                        }

                        // The asset browser reloads with removeProp=true and the chosen
                        // thumbnailView, and the job monitor reloads with the shared base query.
                        // NaviUri is set to the browser address with type=prop. A null page is
                        // skipped.
                        string url = $"{MWVM.BaseHost}{MWVM.BaseUrl}assetbrowser/#/?{MWVM.queryParamsBase}&removeProp=true&thumbnailView={viewModeFragment}";
                        string jobUrl = MWVM.BaseHost+MWVM.BaseUrl + "GVJobMonitorWeb/#/?" + MWVM.queryParamsBase;

                        webPage?.navitation( url );
                        jobPage?.navitation( jobUrl );
                        MWVM.NaviUri.Value = $"{MWVM.BaseHost}{MWVM.BaseUrl}assetbrowser/#/?{MWVM.queryParamsBase}&type=prop";
                    }), e);
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_DblClickFromBrowser.ToString(), ( e ) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action<string>((arg) =>
                    {
                        MoveToPreviewMode(arg);
                    }), e);
                });
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_Preview.ToString(), ( e ) =>
                {
                    Application.Current.Dispatcher.BeginInvoke( new Action<string>( ( arg ) =>
                    {
                        // Notify_Preview is ignored while a full-screen window exists.
                        // Notify_DblClickFromBrowser above enters preview mode without that check.
                        if( FullScreenWindow == null )
                        {
                            MoveToPreviewMode( arg );
                        }
                        else { }
                    } ), e );
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_RegisterFile.ToString(), ( e ) =>
                {
                    // The string argument is passed unchanged to Registered on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke( new Action<string>( Registered ), e );
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_FullScreenHTML.ToString(), ( e ) =>
                {
                    Application.Current.Dispatcher.BeginInvoke( new Action<List<ImageFile>>( ( arg ) =>
                    {
                        try
                        {
                            // GD.PL is emptied and refilled with the sent list, then preview mode
                            // flips to the opposite of the current full-screen state. Any
                            // exception is swallowed, even after GD.PL has been replaced.
                            GD.PL.Clear();
                            GD.PL.AddRange( arg, false );
                            ChangePreviewMode( !MWVM.IsFullScreenMode() );
                        }
                        catch { }
                    } ), e );
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_ChangeSort.ToString(), ( e ) =>
                {
                    // The argument is read dynamically. It must support string indexing by "sort"
                    // and "order", and the results must expose Value. An order of -1 passes true
                    // as the last argument of CheckOrderParameter.
                    dynamic sortParam = e;
                    var sortValue = sortParam["sort"].Value;
                    var orderValue = sortParam["order"].Value;
                    // CheckIDFromNumber maps the sort number to a pair: Item2 becomes Asset_Order,
                    // and Item1 is passed on to CheckOrderParameter.
                    var sortId = MWVM.CheckIDFromNumber( sortValue );
                    MWVM.Asset_Order = sortId.Item2;
                    MWVM.CheckOrderParameter( sortId.Item1, false, orderValue == -1 );
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.CheckForDuplicates.ToString(), ( e ) =>
                {
                    Application.Current.Dispatcher.BeginInvoke( new Action<string>(  (string arg) =>
                    {
                        try
                        {                    
                        // The single path is wrapped in a one-element array under
                        // LrdCopyParamType.Files. If there is no RegisterQueue the operation is
                        // dropped, and any exception is swallowed.
                        List<string> filesArr = new List<string>();
                        filesArr.Add( arg );
                        Dictionary<LrdCopyParamType, object> param = new Dictionary<LrdCopyParamType, object>();
                        param.Add( LrdCopyParamType.Files, filesArr.ToArray() );
                        LrddbRegisterFile op = new LrddbRegisterFile( Properties.Resources.RES_v03_strRegister, param );;
                        tMange[LrdGlobalConst.RegisterQueue]?.addOperation( op );
                        }
                        catch { }
                    } ), e );
                } );
                // The handler is async, so the sender gets control back at the first await that
                // does not finish at once. Errors from RegisteredTempMemoryDB or from the
                // continuation are caught below.
                NotificationMessage.Instance.addRegister(NotifyMessageEnum.Notify_UploadFiles.ToString(), async ( e ) =>
                {
                    try
                    {
                    var module = e as AssetIds;
                    // The result is awaited twice, first for the returned task and then through
                    // ContinueWith, so the continuation reads Result only after that task has
                    // finished.
                    var response = await RegisteredTempMemoryDB(module);
                    await response.ContinueWith( response =>
                    {
                        Dictionary<string, LrdAssetID> list = new Dictionary<string, LrdAssetID>();
                        // Only pairs with a non-zero Item2 are kept, keyed by "-" plus Item1. For
                        // example, ("abc", 42) maps to "-abc" with asset 42, and ("def", 0) is
                        // skipped. A repeated Item1 makes Add throw, and the catch ends the
                        // upload.
                        response.Result.ForEach( p => {
                            if( p.Item2 != 0 ) list.Add( "-"+p.Item1, new LrdAssetID( p.Item2 ) );});
                        // If every pair had a zero Item2, nothing is uploaded and GD.PL is left as
                        // it was.
                        if( list.Count() <= 0 ) return;
                        Application.Current.Dispatcher.BeginInvoke( new Action<Dictionary<string, LrdAssetID>>(  ( _list ) =>
                        {
                            //ドロップ時に選択されているクリップが原因で取り込みができないので削除。
                            GD.PL.Clear();
                            // GD.PL is rebuilt from only the uploaded assets, each wrapped in an
                            // ImageFile from the current database, before UploadClicked receives
                            // the same dictionary.
                            _list.Keys.ForEach( ( a ) => GD.PL.Add( new ImageFile( _list[a], CurrentDataBase.GetCurrentDB().get ) ) );
                            LrdMenuCommand command = new LrdMenuCommand();
                            command.UploadClicked( null, _list );
                        } ), list );
                    } );
                    }
                    catch { }
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_UploadMetaUpdate.ToString(), ( e ) =>
                {
                    // The tuple's three strings become key, value and id, in that order, and are
                    // sent as JSON under "UploadedFileMetadataUpdate". An argument of any other
                    // type becomes null and fails at the first field.
                    var tmp = e as Tuple<string, string, string>;
                    LrdMessgeService sender = new LrdMessgeService();
                    keyValueId value = new keyValueId();
                    value.key = tmp.Item1;
                    value.value = tmp.Item2;
                    value.id = tmp.Item3;
                    sender.sendMessageService( "UploadedFileMetadataUpdate", JsonConvert.SerializeObject( value ) );
                } );
                NotificationMessage.Instance.addRegister(NotifyMessageEnum.Notify_CopyToFolder.ToString(), async ( e ) =>
                {
                    try
                    {
                    var module = e as AssetIds;
                    var response = await RegisteredTempMemoryDB(module);
                    await response.ContinueWith( response =>
                    {
                        List<LrdAssetID> vec = new List<LrdAssetID>();
                        // Unlike the upload path, every pair is kept, including those whose Item2
                        // is 0, in the order of the result list.
                        response.Result.ForEach( p => vec.Add( new LrdAssetID( p.Item2 ) ) );
                        Application.Current.Dispatcher.BeginInvoke( new Action<List<LrdAssetID>>(  ( argVec ) =>
                        {
                        LrdMenuCommand command = new LrdMenuCommand();
                        command.CopyFiles( argVec );
                        } ), vec );
                    } );
                    }
                    catch { }
                } );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_SortMenuDisable.ToString(), ( e ) =>
                {
                    SelectedNodeType selectnode = e as SelectedNodeType;
                    // Node types "1" and "2" disable the whole sort menu and leave
                    // ProjectSortMenuEnable unchanged. Other types enable it, with the project
                    // sort item off only for type "0".
                    if(selectnode.nodeType == "1" ||  selectnode.nodeType == "2")
                    {
                        MWVM.SortMenuEnalbed.Value = false;
                    }
                    else
                    {
                        MWVM.SortMenuEnalbed.Value = true;
                        if(selectnode.nodeType == "0")
                        {
                            MWVM.ProjectSortMenuEnable.Value = false;
                        }
                        else
                        {
                            MWVM.ProjectSortMenuEnable.Value = true;
                        }
                    }

                    // These are stored for every node type and are sent with the next
                    // Notify_SetPropertyID request.
                    _projectFrameRate = selectnode.projectFrameRate;
                    _projectDropFrame = selectnode.projectDropFrame;
                } );
                // The transcoder window deletes the storyboard its finished job was made from.
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.NMSG_DeleteStoryboardFromID.ToString(), ( e ) => DeleteStoryboardFromID( e as GarsavelStoryboardID ) );
                NotificationMessage.Instance.addRegister( NotifyMessageEnum.Notify_ShowErrorDialog.ToString(), ( e ) =>
                {
                    // The message text is shown as an error box on the UI thread, so callers on
                    // any thread can raise it.
                    Application.Current.Dispatcher.BeginInvoke( new Action<string>( ( str ) =>
                    {
                        LrdCreateMessagebox.createMessagebox( LrdCreateMessage.Error, str );
                    } ), e );
                } );
            }
            catch { }
        }
    }
    }
