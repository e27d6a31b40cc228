/*
 * Shows one month as a grid of day cells, each backed by an ImageFile in a PhotoList, and turns a
 * click on a day into a switch of the main window to the day view. Construction fills the list
 * with one dated placeholder per day on a background scheduler. UpdatePhotos then places real
 * images into the slots by day of month, waiting on EventCleanUp so the placeholders exist first.
 * List changes send images that lack a thumbnail to the main window's thumbnail queue. The weekday
 * header is rebuilt for each culture and cut to one letter when the widest name no longer fits its
 * column.
 */
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Days.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;


namespace Days.ClientApplication
{
  /// <summary>
  /// LrdCalendarControl.xaml の相互作用ロジック
  /// </summary>
  public partial class LrdCalendarControl:UserControl, IDisposable
  {
    //---------------------------------------------------------------------
    //  処理スレッド管理
    //---------------------------------------------------------------------
    static LimitedConcurrencyLevelTaskScheduler calconTS =
               new LimitedConcurrencyLevelTaskScheduler( ( Environment.ProcessorCount > 1 ) ? 2 : 1 );
    /// <summary>
    /// Both schedulers are static, so every calendar control shares them: at most two tasks run at
    /// once on a multicore machine, one otherwise. This factory runs item placement and the weekday
    /// resize check. Placeholder lists are built on the second scheduler, so they do not wait in
    /// the same queue.
    /// </summary>
    TaskFactory calconTF = new TaskFactory( calconTS );

    static LimitedConcurrencyLevelTaskScheduler calconTS2 =
           new LimitedConcurrencyLevelTaskScheduler( ( Environment.ProcessorCount > 1 ) ? 2 : 1 );
    TaskFactory calconTF2 = new TaskFactory( calconTS2 );

    private LrdGlobalData GD = LrdGlobalData.GetInstance();

    /// DateChanged 関数指定イベント
    internal delegate void SelectMonthHandler( DateTime date );

    /// <summary>
    /// Taken from Application.Current.MainWindow at construction; it is null when that window is
    /// not a MainWindow, and then anchor lookup and thumbnail requests are skipped.
    /// </summary>
    private MainWindow main;

    internal SelectMonthHandler SelectMonth;

    /// カレンダー内にサイトが1つでも含まれるか
    private bool bContainDate = false;
    /// このカレンダーが示す年月日
    private DateTime m_date;
    /// このカレンダーが示す年月
    public DateTime Date
    {
      get { return this.m_date.Date;  }
    }

    private System.Globalization.CultureInfo _cultureInfo;

    /// 全ての日付が含まれているリスト
    private PhotoList _PhotoList = new PhotoList( LrdGlobalData.GetInstance().DB );

    private double maxWidth;
    private bool disposed;

    /// <summary>
    /// Counts down once per weekday TextBlock size change, so the background check started in
    /// UpdateLabel can wait until the header has been laid out.
    /// </summary>
    private CountdownEvent cevent = null;

    /// サムネイル作成のキャンセル指示
    private CancellationTokenSource
    cts = new CancellationTokenSource();
    /// <summary>
    /// AllClearSub resets this while it rebuilds the placeholders and sets it when done, so
    /// UpdateItemData does not index into a half-built list.
    /// </summary>
    private ManualResetEvent EventCleanUp = new ManualResetEvent( false );  // 完了イベント

    /// <summary>
    /// Placeholders have a null Guid, so only days holding a real image are returned; nothing
    /// loaded gives an empty list.
    /// </summary>
    internal List<ImageFile> GetDisplayImages()
    {
      List<ImageFile> list = new List<ImageFile>();
      if( this._PhotoList != null && this._PhotoList.Count > 0 ) {
        list = this._PhotoList.Where( p => p != null && p.Guid != null ).ToList();
      }
      return list;
    }


    #region +++++ インスタンス化 +++++

    public LrdCalendarControl( DateTime date )
    {
      this.DataContext = date;
      this.m_date = date;
      this.InitializeComponent();

      this.bContainDate = false;

      // The list created by the XAML CalendarPhotos ObjectDataProvider replaces the one from the
      // field initializer, so ItemsSource and this code share one instance.
      this._PhotoList = ( PhotoList )( this.Resources[ "CalendarPhotos" ]
          as System.Windows.Data.ObjectDataProvider ).Data;

      this.CalendarItem.ItemsSource = this._PhotoList;

      // スレッド生成
      //  サムネイル初期化
      this.InitializeItemData( date );

      this.main = Application.Current.MainWindow as MainWindow;
    }

    public void Dispose()
    {
      this.Dispose( true );
      GC.SuppressFinalize( this );
    }

    protected virtual void Dispose( bool disposing )
    {
      // Disposed handles are set to null; Loaded recreates EventCleanUp and UpdateItemData creates
      // a new token source, so the control can load again after an unload.
      if( !this.disposed ) {
        if( disposing ) {
          try {
            if( cts != null ) { cts.Dispose(); }
            if( cevent != null ) { cevent.Dispose(); }
            if( this.EventCleanUp != null ) { this.EventCleanUp.Dispose(); }
            cts = null;
            cevent = null;
            this.EventCleanUp = null;
          }
          catch( ApplicationException ) { }
        }
        this.disposed = true;
      }
    }

    internal void Cancel()
    {
      if( cts != null ) {
        cts.Cancel();
      }
    }

    /// <summary>
    /// Detaches the weekday TextBlock handlers on the UI thread, which owns the header children;
    /// this is skipped once the application object is gone.
    /// </summary>
    ~LrdCalendarControl()
    {
      if( Application.Current != null ) {
        Application.Current.Dispatcher.Invoke( new Action( () => {
          foreach( var x in this.DayNamesGrid.Children ) {
            ( ( TextBlock )x ).SizeChanged -= this.TextBlock_SizeChanged;
          }
        } ) );
      }
      this.Dispose( false );
    }

    #endregion +++++ インスタンス化 +++++

    #region +++++ ロード・アンロード +++++

    /// コントロールのロード時に初期化
    private void CalendarControl_Loaded( object sender, RoutedEventArgs e )
    {
      var dayGrid
        = this.CalendarItem.Template.FindName( "dayGrid", this.CalendarItem )
                                                     as UniformGrid;
      if( dayGrid != null ) {
        // Offsets the day cells so the 1st falls under its weekday: a month starting on a
        // Wednesday gives DayOfWeek 3, leaving three empty cells before it.
        dayGrid.FirstColumn = ( int )( new DateTime( this.Date.Year, this.Date.Month, 1 ) ).DayOfWeek;
      }

      if( this.EventCleanUp == null ) { this.EventCleanUp = new ManualResetEvent( false ); }
      CultureResources.UpdateCultureInfo += this.ChangeCultureInfo;
      this._PhotoList.CollectionChanged += this._PhotoList_CollectionChanged;
    }

    /// コントロールのアンロード時にクリーンアップ
    private void CalendarControl_Unloaded( object sender, RoutedEventArgs e )
    {
      CultureResources.UpdateCultureInfo -= this.ChangeCultureInfo;
      this._PhotoList.CollectionChanged -= this._PhotoList_CollectionChanged;
      if( this.cts != null ) {
        this.cts.Cancel();
      }
      this.Dispose();
    }

	/// <summary>
	/// 表示されるサムネイルが追加されたとき、サムネイルリスト要求を行う
	/// </summary>
	private void _PhotoList_CollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
    {
      // While nothing is selected, the main window's anchor item is selected if this month holds
      // it.
      if(this.CalendarItem.SelectedItem == null && this.main != null ) {
        var anchor = this.main.GetCommonAnchorItem();
        if(!anchor.IsEmpty())
        {
          var s = this._PhotoList.FindItem( anchor.id );
          if( s!=null ) { this.CalendarItem.SelectedItem = s; }
        }
      }


      // A Reset queues only real images that still lack a thumbnail; any other action passes its
      // new items on as they are.
      if( e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset ) {
        var _lnew = sender as IList;
        var _list = new List<ImageFile>();
        foreach( ImageFile i in _lnew ) {
          if( i.Guid != null && ( i.GetBitmapThumbnail() == null ) ) {
            _list.Add( i );
          }
        }
        if( this.main != null && _list.Count > 0 ) {
          this.main.thumclass.AddList( _list );
        }
      } else {
        var _list = e.NewItems.Cast<ImageFile>().ToList();
        if( this.main != null ) {
          this.main.thumclass.AddList( _list );
        }
      }
    }

    #endregion +++++ ロード・アンロード +++++

    private void ChangeCultureInfo( System.Globalization.CultureInfo info )
    {
      if( ( info != null ) && ( this._cultureInfo != info ) ) {
        // Clearing the cached widest name makes the oversize check measure the new culture's names
        // afresh.
        this.maxWidth = 0;
        this.UpdateLabel( info );     // カレンダー全部更新
      }
    }

    /// <summary>
    // PhotoList の Limit 設定を受ける関数
    /// </summary>
    internal void UpdatePhotos( IEnumerable<ImageFile> list )
    {
      this.UpdateItemData( this.Date, list );
    }

    /// <summary>
    /// 指定された日付を持ったIFから該当するアイテムを調べて格納する
    /// </summary>
    /// <param name="date">対象カレンダーのDate</param>
    private async void UpdateItemData( DateTime date, IEnumerable<ImageFile> list )
    {
      // Each call gets a new token source, and Cancel or an unload stops the run in progress.
      this.cts = new CancellationTokenSource();

      if( list.Count() <= 0 ) { return; }
      // Stays ulong.MaxValue when the main window has no anchor item.
      ulong selItemID = ulong.MaxValue;
      if( this.main != null ) {
        var anchorItem = this.main.GetCommonAnchorItem();
        if( !anchorItem.IsEmpty() ) { selItemID = anchorItem.id; }
      }

      try {
        var bAdded = await GD.TaskStart( calconTF.StartNew( () => {
          // Waits at most five seconds for AllClearSub to finish the placeholders; after a timeout
          // it goes on, and the Count check below skips days the list does not hold yet.
          this.EventCleanUp.WaitOne( 5000 );
          foreach( var e in list ) {
            try {
              if( cts.Token.IsCancellationRequested ) { break; }
              // Day of month to slot: an image shown on the 15th goes to index 14.
              var index = LrdGUIHelper.GetDisplayDate( e ).Day - 1;
              if( index >= this._PhotoList.Count()) { continue; }
              //  Imagefileに含まれているDateが、要求されているときのもの
              if( this._PhotoList[ index ].Guid == null
                  || ( e.Guid != null && e.Guid.id == selItemID ) ) {
                this._PhotoList.AddSIndex( e, index );
                this.bContainDate = true;
              }
            }
            catch( ArgumentOutOfRangeException) { continue; }
          }
          return this.bContainDate;
        }, this.cts.Token ), MethodBase.GetCurrentMethod().Name );
        // When Item1 from TaskStart is set, the update ends without a refresh; otherwise Item2 is
        // bContainDate, and the list is refreshed on the UI thread only when it is true.
        if( bAdded.Item1 ) { return; }

        if( bAdded.Item2 ) {
          Application.Current.Dispatcher.Invoke( new Action( () => {
              this._PhotoList.ListUpdate();
            } ) );
        }
      }
      catch( OperationCanceledException ) { return; }
    }

    internal void AllClear()
    {
      // Nothing needs clearing when no image has been placed since the last rebuild.
      if( this.bContainDate == false ) { return; }
      this.AllClearSub( this.Date );
    }

    private async void AllClearSub( DateTime date )
    {
      this.bContainDate = false;
      // Holds back pending placements until the new placeholders have been added.
      this.EventCleanUp.Reset();

      var bAdded
        = await GD.TaskStart(
            this.calconTF2.StartNew(
              ( Func<List<ImageFile>> ) ( () => {
                // Builds one empty ImageFile per day with only DTime set: February 2024 has 29
                // days, giving Feb 1 through Feb 29 at indexes 0 to 28.
                int iDays = DateTime.DaysInMonth( date.Year, date.Month );
                var baseDate = new DateTime( date.Year, date.Month, 1 );

                var _list = new List<ImageFile>();
                var img = baseDate;
                for( int n = 0; n < iDays; n++ ) {
                  var nIFile = new ImageFile() { DTime = img };
                  img = img.AddDays( 1 );
                  _list.Add( nIFile );
                }
                return _list;
              })
            )
            , MethodBase.GetCurrentMethod().Name
          );

      // The event is set on both paths, so a waiting UpdateItemData is released.
      if( bAdded.Item1 ) {
        this.EventCleanUp.Set();
        return;
      }

      await this._PhotoList.AddRangeAsync( bAdded.Item2 );

      this.EventCleanUp.Set();
    }

    /// 初期化…カレンダーコントロール生成時（一度のみ呼び出し）
    private void InitializeItemData( DateTime date )
    {
      this.AllClearSub( date );

      //  月ラベル生成（月名だけ入れて、それでとりあえず終了）
      this.UpdateLabel();
    }

    /// <summary>
    /// 曜日ラベルが拡大されてしまうかどうか
    /// </summary>
    /// <returns>真偽値</returns>
    private bool IsOverSizeDayName()
    {
      // maxWidth only grows here, so a name that was once too wide keeps the header short until
      // the culture changes.
      foreach( TextBlock b in this.DayNamesGrid.Children ) {
        this.maxWidth = Math.Max( this.maxWidth, b.ActualWidth );
      }
      // Example: a widest name of 40 with 7 columns needs 280, which is over size in a 250-wide
      // grid.
      if((this.maxWidth > 0.0)
          && ( this.maxWidth * this.DayNamesGrid.Columns > this.DayNamesGrid.ActualWidth)
          ) {
        return true;
      }
      return false;
    }

    private void DayNamesGrid_SizeChanged( object sender, SizeChangedEventArgs e )
    {
      this.UpdateDayNameLabel( Properties.Resources.Culture );
      this.CheckDayNameResize();
    }

    private void UpdateDayNameLabel( System.Globalization.CultureInfo culture )
    {
      var dtinfo = culture.DateTimeFormat;
      var over = this.IsOverSizeDayName();
      for( var i = 0; i < this.DayNamesGrid.Children.Count; i++ ) {
        var da = this.DayNamesGrid.Children[ i ] as TextBlock;
        if( da != null ) {
          // AbbreviatedDayNames starts at Sunday, matching the DayOfWeek offset used for
          // FirstColumn. Names are written only while they fit, so a shortened header keeps its
          // one-letter text.
          var newname = dtinfo.AbbreviatedDayNames[ i ];
          if( ( da.Text.CompareTo( newname ) != 0 ) && ( over == false ) ) {
            // 文言を更新
            da.Text = newname;
          }
        }
      }
    }

    private void CheckDayNameResize()
    {
      if( this.IsOverSizeDayName() == true ) {
        foreach( TextBlock da in this.DayNamesGrid.Children ) {
          da.Text = da.Text.Substring( 0, 1 );
        }
      }
    }

    /// 各カレンダーの月名ラベルを生成します
    /// 
    /// <param name="culture"> 言語指定 </param>
    private void UpdateLabel( System.Globalization.CultureInfo culture = null )
    {
      // 新規生成初期化時はnullが来るので、デフォルト使用の指示を出す
      if( culture == null ) { culture = Properties.Resources.Culture; }
      this._cultureInfo = culture;

      // TextBlocks are created only when their count differs from the column count, so a culture
      // change reuses the existing ones and their handlers.
      if( this.DayNamesGrid.Children.Count != this.DayNamesGrid.Columns ) {
        this.DayNamesGrid.Children.Clear();

        Style tbs = this.Resources["WeekStyle"] as Style;
        for( int n = 0; n < this.DayNamesGrid.Columns; n++ ) {
          TextBlock b = new TextBlock();
          b.SizeChanged += this.TextBlock_SizeChanged;
          b.Style = tbs;
          this.DayNamesGrid.Children.Add( b );
        }
      }
      // A new countdown needing one signal per column, each given by a TextBlock SizeChanged.
      this.cevent = new CountdownEvent( this.DayNamesGrid.Columns );

      this.UpdateDayNameLabel( culture );

      // Waits up to 200 ms off the UI thread for the header layout, then runs the resize check on
      // the dispatcher, because the widths it reads exist only after layout.
      this.calconTF.StartNew( new Action( () => {
        this.cevent.Wait( 200 );
        if( Application.Current != null ) {
          Application.Current.Dispatcher.Invoke( new Action( () => {
            this.CheckDayNameResize();
          } ) );
        }
      } ) );

      this.textMonth.Text = LrdGUIHelper.MakeMonthString( this.Date, culture );
      // A month later than the current moment cannot be opened through the month button.
      if( this.Date > System.DateTime.Now ) {
        this.textMonthButton.IsEnabled = false;
      }
    }

    private void TextBlock_SizeChanged( object sender, SizeChangedEventArgs e )
    {
      // Signal past zero throws, so size changes after the countdown has ended are ignored.
      if( ( this.cevent != null ) && ( this.cevent.CurrentCount > 0 ) ) {
        this.cevent.Signal();
      }
    }

    internal void ShowMonthLabel( bool show )
    {
      if( this.MonthLabelGrid != null ) {
        // NaN lets the label grid take its natural height; zero hides it.
        this.MonthLabelGrid.Height = show ? Double.NaN : 0.0;
      }
    }

    #region +++  アイテム選択時のイベント +++

    private void CalendarItem_PreviewMouseDown( object sender, MouseButtonEventArgs e )
    {
      var item = sender as ListBox;
      if(item==null ) { return; }
      var pos = e.GetPosition( item );
      // Finds the ListBoxItem under the pointer, because at preview time the selection has not
      // changed yet.
      var select
        = VirtualTreeTools.HitTestVisual<ListBoxItem>( item, pos );
      if( select != null ) {
        var ifile = select.Content as ImageFile;
        if( ifile != null )  {
          // Placeholders carry a date; items without one are left to the ListBox.
          if( ifile.DTime != default( DateTime ) ) {
            if( ifile.Guid != null ) {
              var anchor = main.GetCommonAnchorItem();
              // Clicking the current anchor moves its position back to the top and opens the day
              // view; any other photo becomes the start asset and opens the day view at its date.
              if( anchor.id == ifile.Guid.id ) {
                anchor.top = 0;
                main.SetCommonAnchorItem( anchor );
                main.UpdateViewMode( LrdViewMode.EventDay );
              } else {
              this.main.ResetCommonAnchorItem();
              this.GD[ LrdGlobalConst.StartAssetID ]
                = new StartAssetIDInfo( ifile.Guid.id, true, true );
              main.UpdateViewMode( LrdViewMode.EventDay, ifile.DTime );
              }
            }
            // Marked handled for every dated cell, so the ListBox does not change its own
            // selection on this press.
            e.Handled = true;
          }
        }
      }
      return;
    }

    /// <summary>
    /// 年月ラベルを押した時の処理。
    /// 押されたタイミングで、親（auncontrol）のDisplayListに対応したカレンダー
    /// があるか調べて、なければカレンダーコントロールを作成する。
    /// （あらかじめすべてのカレンダーコントロールを作成しないのは、年月をさかのぼれば
    /// 数ヶ月単位で把握をしないといけないので、あらかじめこれを用意するのはできない）
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnClickMonthLabel( object sender, RoutedEventArgs e )
    {
      if( this.SelectMonth != null ) {
        // The owner supplies SelectMonth to react to a click on the month label.
        this.SelectMonth( this.Date );
      }
    }
    #endregion +++  アイテム選択時のイベント +++

    internal  void AddItem( ImageFile ifile )
    {
      // Unlike UpdateItemData, this fills only an empty slot, never replaces one, and does not
      // wait for the placeholders; a day beyond the list's length is dropped.
      int index = LrdGUIHelper.GetDisplayDate( ifile ).Day - 1;
      if( index >= this._PhotoList.Count() ) { return; }
      if( this._PhotoList[ index ].Guid == null ) {
        this._PhotoList.AddIndex( ifile, index );
      }
    }
  }
}
