/*
 * A month calendar control for search conditions that lists every day of one month as dates in a
 * bound list and shows localized weekday headers above it. The constructor binds the list and
 * builds the headers. UpdateItemData records the month, shifts the grid's first column to the
 * weekday of day 1 and refills the list, but only once the template part "ug" can be found. The
 * Loaded handler rebuilds from the stored date and selects it. Selection changes are forwarded to
 * an externally attached SelectionChange delegate.
 */
using Days.LrdImageItem;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Days.Properties;

namespace Days.ClientApplication {
    //--------------------------------------------------------------------
    ///<summary> カレンダーコントロール検索条件用のカレンダークラス</summary>
    //--------------------------------------------------------------------
    public partial class LrdCalendarControlForSearch : UserControl {
        
        // 現在の月を保持
	    private DateTime m_date = DateTime.Today;
        //カレンダーに表示するするデータリスト
        private DateList Dlist = new DateList();


        //--------------------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //--------------------------------------------------------------------
        public LrdCalendarControlForSearch()
        {
            // Must run first, because CalendarItem and DayNamesGrid are created from the markup
            // here.
            this.InitializeComponent();

            // 描画するカレンダーのデータをバインド
            CalendarItem.ItemsSource = Dlist;

	        //バインドされているデータから表示文字列を構成
	        UpdateComponent(  );
        }


        /// <summary>
        /// カレンダーの表示データを更新する
        /// </summary>
        /// <param name="date">特定の年と月</param>
	    public void UpdateItemData( DateTime date )
        {
	        // Stored before the template check, so a call made before the template exists still
	        // records the month, and Loaded_calendar later rebuilds the list from it.
	        m_date =date;
	        //カレンダーの月を変更した場合実行
	        Object uniformgrid = CalendarItem.Template.FindName("ug",CalendarItem);
            //この段階ではＤＢの最大・最小はまだ取れていないため、
            //恒久的にカレンダーは表示するように修正する。
	        if( uniformgrid == null ){
                // The "ug" part is missing until the template is applied; the list and column
                // offset then stay unchanged.
                return;
            }

	        //日付け列の開始日を計算
	        ( uniformgrid as UniformGrid ).FirstColumn = (int)( new DateTime( date.Year, date.Month , 1).DayOfWeek );

	        //1ヶ月分のデータを再構成
	        Dlist.Clear();
	        // Example: for February 2024 daysInMonth is 29 and the list gets Feb 1 to Feb 29,
	        // while Feb 1 is a Thursday, so the DayOfWeek value 4 set above becomes the first
	        // column and leaves four empty cells.
	        int daysInMonth = DateTime.DaysInMonth( date.Year, date.Month );
	        DateTime tmpdate = new DateTime( date.Year, date.Month, 1 );
            //リストにその月の日付けを代入
	        for (int i = 0; i < daysInMonth; i++,tmpdate=tmpdate.AddDays(1) ){
                // Each entry is midnight of its day, so only dates with no time part match them
                // when used as SelectedItem.
                Dlist.Add( tmpdate );
            }

        }

        /// <summary>
        /// 現在表示しているカレンダーの日付を取得する
        /// </summary>
        /// <returns>日付</returns>
        internal DateTime GetCurrentCalendarDate() {
	        // Returns the last date recorded by UpdateItemData or by SelectDay when no list item
	        // matched.
	        return m_date;
        }

        //--------------------------------------------------------------------
	    /// <summary>
        /// カレンダーの指定された日付を選択する
        /// </summary>
        /// <param name="date">選択する日</param>
        //--------------------------------------------------------------------
        internal void SelectDay( DateTime date ) {
            CalendarItem.SelectedItem = date;
            // A null selection means the date is not in the shown month or has a time part; it is
            // then kept so a later rebuild can display that month.
            if( CalendarItem.SelectedItem == null ) {
                this.m_date = date;
            }
        }

        //--------------------------------------------------------------------
        /// <summary>表示文字列を更新する</summary>
        //--------------------------------------------------------------------
	    private void UpdateComponent()
	    {
		    //フォーマッタを準備
		    System.Globalization.CultureInfo culture = Days.Properties.Resources.Culture;
		    if( culture == null ){
                // Without a resource culture the invariant names are used, giving English
                // abbreviations.
                culture = System.Globalization.CultureInfo.InvariantCulture;
            }
		    System.Globalization.DateTimeFormatInfo format = culture.DateTimeFormat;
		    //日付名コンポーネントをクリア
            DayNamesGrid.Children.Clear();
		    //短縮した曜日名を1つずつ追加していく
            for (int index = 0; index < format.AbbreviatedDayNames.Count(); index++ ) {
                //一文字ずつを新規TextBlockに格納
                TextBlock weekday = new TextBlock();
                // The abbreviated names start with Sunday, matching the DayOfWeek numbering used
                // for FirstColumn, so headers line up with the day cells.
                weekday.Text = format.AbbreviatedDayNames[index];
                //曜日用のスタイルを設定する
                weekday.Style = this.Resources["WeekStyle"] as Style;
                //中央に表示するように設定する
                weekday.HorizontalAlignment = HorizontalAlignment.Center;
                //TextBlockを表示用コンポーネントに追加
                DayNamesGrid.Children.Add( weekday );
            }
	    }

        //--------------------------------------------------------------------
        /// <summary>
        /// カレンダーで日付が選択されたとき走る（外部実装用）
        /// </summary>
        /// <remarks>
        /// 本関数はカレンダーコントロール部品の外側で挙動を設定するのに使われる。外部からアタッチしたイベントなので、変更しやすい。
        ///</remarks>
        //--------------------------------------------------------------------
        internal SelectionChangedEventHandler SelectionChange;
        private void CalendarItem_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
            try{
        	    // Nothing is forwarded when no external handler is attached.
        	    if( this.SelectionChange != null ) {
                    // Only ILrdCoreException from the handler is caught and dropped; any other
                    // exception propagates.
                    this.SelectionChange( sender, e );
                }
            } catch (ILrdCoreException) {
            }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// UserControlのLoaded時に走る</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //--------------------------------------------------------------------
        private void Loaded_calendar( Object sender, RoutedEventArgs e ) {
            // Rebuilds from m_date, which is today's date unless a date was recorded before
            // loading.
            this.UpdateItemData( this.m_date );
            // Succeeds only when m_date is midnight and in the rebuilt month; DateTime.Today
            // satisfies this.
            this.CalendarItem.SelectedItem = this.m_date;
        }

    }
}
