/*
 * A dialog for picking a date range, with a start calendar and an end calendar. Each calendar has
 * its own year and month combo boxes, today, previous and next buttons. The chosen dates live in
 * start_date and end_date. Every path that changes them ends in CheckDate, which disables OK while
 * start is later than end. Years run from the current year back 34 years, and months after today's
 * month in the current year are clamped or disabled. bStopupdate mutes the combo handlers while
 * code sets combo values itself. Callers can preload with SetStartDate and SetEndDate, then read
 * StartDate, EndDate or SelectDataString.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Days.Properties;

namespace Days.ClientApplication
{
	public partial class LrdSearchSelectCalendarWindow : System.Windows.Window
	{
		/// <summary>
		/// This is January 1 of the earliest listed year; for 2024, years run 1990 to 2024, so it
		/// is 1990-01-01. It disables the previous buttons and is the default start.
		/// </summary>
		private DateTime	OldMaxDate;
		/// <summary>
		/// default(DateTime) means unset; StartDate and SelectDataString then replace it with
		/// OldMaxDate.
		/// </summary>
		private DateTime	start_date;
		/// <summary>
		/// default(DateTime) means unset; EndDate and SelectDataString then replace it with today.
		/// </summary>
		private DateTime	end_date;
		/// <summary>
		/// While true, both SelectedItemChanged handlers return at once, so combo values set by
		/// code don't rerun them.
		/// </summary>
		private bool		bStopupdate;

		/////////////////////////////////////////////////////////////
		//初期化処理
		public LrdSearchSelectCalendarWindow()
		{
			this.InitializeComponent();

			StartCalendar.SelectionChange += StartSelection_Changed;
			EndCalendar.SelectionChange += EndSelection_Changed;

			DateTime date = DateTime.Today;
			// Years are in descending order, so index 0 is the current year.
			var years = Enumerable.Range(date.Year - 34, 35).OrderBy( s => -s );
			// The last element of the descending list is the smallest year.
			OldMaxDate = new DateTime(years.ElementAt( years.Count() - 1 ) , 1, 1);
			StartYear.ItemsSource = years;
			StartYear.SelectedIndex = 0;
			EndYear.ItemsSource = years;
			EndYear.SelectedIndex = 0;
			var months = Enumerable.Range(1, 12);
			StartMonth.ItemsSource = months;
			// The months list is 1 to 12, so month m is at index m - 1.
			StartMonth.SelectedIndex = date.Month - 1;
			EndMonth.ItemsSource = months;
			EndMonth.SelectedIndex = date.Month - 1;
		}
		//カレンダーの更新処理
		private void StartSelection_Changed(object sender, SelectionChangedEventArgs e)
		{
			ListBox lb = sender as ListBox;
			if ( lb == null )
				return;
			object o = lb.SelectedItem;
			if( o == null )
				return;
			// The selected item is cast to DateTime.
			start_date = (DateTime)o;
			CheckDate();
		}
		//カレンダーの更新処理
		private void EndSelection_Changed( object sender, SelectionChangedEventArgs e)
		{
			ListBox lb = sender as ListBox;
			if ( lb == null )
				return;
			object o = lb.SelectedItem;
			if( o == null )
				return;
			end_date = (DateTime)o;
			CheckDate();
		}

		/////////////////////////////////////////////////////////////
		//ボタン押下処理
		//ウインドウ移動
		private void Search_loaded(object sender, RoutedEventArgs e)
		{
			// Pressing the left button on any part of the window that doesn't handle the press
			// starts a window drag.
			this.MouseLeftButtonDown += (a,b)=>{DragMove();};
		}
		//キャンセル押下
		private void CloseButton_Clicked(object sender, RoutedEventArgs e)
		{
			// Closing without setting DialogResult makes ShowDialog return false.
			this.Close();
		}
		//OK押下
		private void OKButton_Clicked(object sender, RoutedEventArgs e)
		{
			// For a window shown with ShowDialog, setting DialogResult closes it and makes
			// ShowDialog return true.
			this.DialogResult = true;
		}
		//開始終了日時のチェック
		private void CheckDate()
		{
			// Equal dates are accepted; OK is disabled only when start is strictly later than end.
			if( start_date > end_date )
			{
				OKButtonCalen.IsEnabled = false;
			}
			else
			{
				//開始・終了日時が規定値内ならOKボタン
				OKButtonCalen.IsEnabled = true;
			}
		}

		/////////////////////////////////////////////////////////////
		//スタートカレンダー作る
		//コンボボックスの戻りのイベント処理
		private void SelectedItemChanged_ComboBox(object sender, SelectionChangedEventArgs e)
		{
			if( bStopupdate )
				return;

			// Any exception raised in this block is caught and ignored.
			try{
				if ( StartYear.SelectedValue == null )
					return;
				int year = (int)StartYear.SelectedValue;	// コンボボックスから年のみ取得する
				if ( StartMonth.SelectedValue == null )
					return;
				int month = (int)StartMonth.SelectedValue;	// コンボボックスから月のみ取得する

				// Next is enabled first and disabled again only when the current month of the
				// current year is shown.
				StartNextButton.IsEnabled = true;
				// 本日の年月を取ってくる
				if (year == DateTime.Today.Year)
				{
					// For example, if today is March 2024 and year 2024 is picked with July
					// selected, month becomes 3. The flag stops the index change from re-entering
					// this handler.
					if (month > DateTime.Today.Month)
					{
						bStopupdate = true;
						month = DateTime.Today.Month;
						StartMonth.SelectedIndex = (month) - 1;
						bStopupdate = false;
					}
					if (month == DateTime.Today.Month)
					{
						StartNextButton.IsEnabled = false;
					}
				}

				DateTime ndate = new DateTime( year, month, 1 );	// 年と月からカレンダーコントロールのカレンダー取得する用の引数を生成する

				StartPreButton.IsEnabled = true;
				// Previous is disabled on January of the earliest year.
				if (ndate == OldMaxDate)
				{
					StartPreButton.IsEnabled = false;
				}

				StartCalendar.UpdateItemData(ndate) ;
				// This keeps the old day of the month, capped at the new month's length. For
				// example, a start of Jan 31 moved to Feb 2023 gives day 28; an unset start gives
				// day 1.
				int day = start_date.Day;
				if( DateTime.DaysInMonth( year, month ) < day )
					day = DateTime.DaysInMonth( year, month );
				ndate = new DateTime( year, month, day );
				StartCalendar.SelectDay( ndate );	// カレンダーコントロールから年と月の選択
				start_date = ndate;

				CheckDate();
			}catch
			{}
		}

		/////////////////////////////////////////////////////////////
		//エンドカレンダー作る
		//コンボボックスの戻りのイベント処理
		private void SelectedItemChangedEnd_ComboBox(object sender, SelectionChangedEventArgs e)
		{
			if( bStopupdate )
				return;

			// This mirrors the start handler for the end combos, end calendar and end buttons.
			try{
				if ( EndYear.SelectedValue == null )
					return;
				int year = (int)EndYear.SelectedValue;
				if ( EndMonth.SelectedValue == null )
					return;
				int month = (int)EndMonth.SelectedValue;

				EndNextButton.IsEnabled = true;
				// 本日の年月を取ってくる
				if (year == DateTime.Today.Year)
				{
					if (month > DateTime.Today.Month)
					{
						bStopupdate = true;
						month = DateTime.Today.Month;
						EndMonth.SelectedIndex = (month) - 1;
						bStopupdate = false;
					}
					if (month == DateTime.Today.Month)
					{
						EndNextButton.IsEnabled = false;
					}
				}

				DateTime ndate = new DateTime( year, month, 1 );

				EndPreButton.IsEnabled = true;
				if (ndate == OldMaxDate)
				{
					EndPreButton.IsEnabled = false;
				}

				EndCalendar.UpdateItemData(ndate) ;
				// The same day cap applies as for the start date.
				int day = end_date.Day;
				if( DateTime.DaysInMonth( year, month ) < day )
					day = DateTime.DaysInMonth( year, month );
				ndate = new DateTime( year, month, day );
				EndCalendar.SelectDay( ndate );
				end_date = ndate;

				CheckDate();
			}catch
			{}
		}

		/////////////////////////////////////////////////////////////
		//スタートカレンダー
		//今日を押したとき
		private void StartToday(object sender, RoutedEventArgs e)
		{
			// The flag keeps the combo handlers from running while both combos are set, and
			// CheckDate runs once at the end.
			bStopupdate = true;
			this.start_date = DateTime.Today;
			//コンボボックスの更新
			StartMonth.SelectedValue = this.start_date.Month;
			StartYear.SelectedValue = this.start_date.Year;
			StartCalendar.UpdateItemData(this.start_date) ;
			StartCalendar.SelectDay( this.start_date );
			bStopupdate = false;
			CheckDate();
		}
		//エンドカレンダー
		//今日を押したとき
		private void EndToday(object sender, RoutedEventArgs e)
		{
			bStopupdate = true;
			this.end_date = DateTime.Today;
			//コンボボックスの更新
			EndMonth.SelectedValue = this.end_date.Month;
			EndYear.SelectedValue = this.end_date.Year;
			EndCalendar.UpdateItemData(this.end_date) ;
			EndCalendar.SelectDay( this.end_date );
			bStopupdate = false;
			CheckDate();
		}
		//スタートカレンダー
		//前へ押したとき
		private void PreStart(object sender, RoutedEventArgs e)
		{
			bStopupdate = true;
			// Stepping starts from the month StartCalendar currently shows.
			DateTime dt = StartCalendar.GetCurrentCalendarDate();
			//1か月考慮する。
			dt = dt.AddMonths(-1);
			StartPreButton.IsEnabled = true;
			StartNextButton.IsEnabled = true;
			// With OldMaxDate 1990-01-01, reaching January 1990 disables Previous.
			if (dt.Year <= OldMaxDate.Year && dt.Month == OldMaxDate.Month)
			{
				StartPreButton.IsEnabled = false;
			}
			StartMonth.SelectedValue = dt.Month;
			StartYear.SelectedValue = dt.Year;
			// Start navigation selects the 1st of the new month, while PreEnd and NextEnd select
			// the month's last day.
			dt = new DateTime(dt.Year, dt.Month, 1);
			StartCalendar.UpdateItemData(dt) ;
			StartCalendar.SelectDay(dt);
			start_date = dt;
			bStopupdate = false;
			CheckDate();
		}
		//スタートカレンダー
		//次へ押したとき
		private void NextStart(object sender, RoutedEventArgs e)
		{
			bStopupdate = true;
			DateTime dt = StartCalendar.GetCurrentCalendarDate();
			//1か月考慮する。
			dt = dt.AddMonths(1);
			
			// now_dt is the last day of the current month, but only its year and month are
			// compared.
			DateTime now_dt = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.DaysInMonth(DateTime.Today.Year,DateTime.Today.Month));
			if (dt.Year == now_dt.Year && dt.Month == now_dt.Month)
			{
				StartNextButton.IsEnabled = false;
			}
			StartPreButton.IsEnabled = true;
			//コンボボックスの更新
			StartMonth.SelectedValue = dt.Month;
			StartYear.SelectedValue = dt.Year;
			dt = new DateTime(dt.Year, dt.Month, 1);

			StartCalendar.UpdateItemData(dt) ;
			StartCalendar.SelectDay(dt);
			start_date = dt;
			bStopupdate = false;
			CheckDate();
		}

		/////////////////////////////////////////////////////////////
		//エンドカレンダー
		private void PreEnd(object sender, RoutedEventArgs e)
		{
			bStopupdate = true;
			DateTime dt = EndCalendar.GetCurrentCalendarDate();
			//1か月考慮する。
			dt = dt.AddMonths(-1);
			EndPreButton.IsEnabled = true;
			EndNextButton.IsEnabled = true;
			if (dt.Year <= OldMaxDate.Year && dt.Month == OldMaxDate.Month)
			{
				EndPreButton.IsEnabled = false;
			}
			//コンボボックスの更新
			EndMonth.SelectedValue = dt.Month;
			EndYear.SelectedValue = dt.Year;
			// For example, stepping back from March 2024 selects Feb 29 2024.
			dt = new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year,dt.Month));

			EndCalendar.UpdateItemData(dt) ;
			EndCalendar.SelectDay(dt);
			end_date = dt;
			bStopupdate = false;
			CheckDate();
		}

		//エンドカレンダー
		//次へ押したとき
		private void NextEnd(object sender, RoutedEventArgs e)
		{
			bStopupdate = true;
			DateTime dt = EndCalendar.GetCurrentCalendarDate();
			//1か月考慮する。
			dt = dt.AddMonths(1);
			DateTime now_dt = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.DaysInMonth(DateTime.Today.Year,DateTime.Today.Month));
			if (dt.Year == now_dt.Year && dt.Month == now_dt.Month)
			{
				EndNextButton.IsEnabled = false;
			}
			EndPreButton.IsEnabled = true;
			//コンボボックスの更新
			EndMonth.SelectedValue = dt.Month ;
			EndYear.SelectedValue = dt.Year;
			dt = new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year,dt.Month));
			EndCalendar.UpdateItemData(dt) ;
			EndCalendar.SelectDay(dt);
			end_date = dt;
			bStopupdate = false;
			CheckDate();
		}
		/////////////////////////////////////////////////////////////
		//その他
		//表示用データのString返し
		internal string SelectDataString()
		{
			// The defaults written here stay in the fields for later calls. The resource format
			// takes six values: start year, month, day, then end year, month, day.
			if ( start_date == new DateTime() )
					start_date = OldMaxDate;
			if ( end_date == new DateTime() )
				end_date = DateTime.Today;
			return string.Format ( System.Globalization.CultureInfo.CurrentCulture , Days.Properties.Resources.RES_SEARCH_strSelectData , start_date.Year , start_date.Month , start_date.Day , end_date.Year , end_date.Month , end_date.Day );
		}
		//選択した日付を返す
		internal DateTime StartDate()
		{
			//初期日付("最初から")
			if ( start_date == new DateTime() )
				start_date = OldMaxDate;
			return start_date;
		}
		internal DateTime EndDate()
		{
			if ( end_date == new DateTime() )
				end_date = DateTime.Today;
			return end_date;
		}

		//過去の値セット
		internal void SetStartDate( DateTime dt )
		{
			// An unset date is replaced with today.
			if ( dt == new DateTime() )
				dt = DateTime.Today;
			bStopupdate = true;
			start_date = dt;
			//コンボボックスの表示
			StartMonth.SelectedValue = start_date.Month;
			StartYear.SelectedValue = start_date.Year;
			StartCalendar.UpdateItemData(start_date) ;
			StartCalendar.SelectDay( start_date );
			bStopupdate = false;
			// The handler is called directly after the flag is cleared, so the month clamp, button
			// states and CheckDate apply. It doesn't use sender or e, so nulls are passed.
			SelectedItemChanged_ComboBox(null, null);
		}
		//過去の値セット
		internal void SetEndDate( DateTime dt )
		{
			if ( dt == new DateTime() )
				dt = DateTime.Today;
			bStopupdate = true;

			end_date = dt;
			//コンボボックスの表示
			EndMonth.SelectedValue = end_date.Month;
			EndYear.SelectedValue = end_date.Year;
			EndCalendar.UpdateItemData(end_date) ;
			EndCalendar.SelectDay( end_date );
			bStopupdate = false;
			// This calls the end handler for the same clamp, button update and CheckDate.
			SelectedItemChangedEnd_ComboBox(null, null);
		}

		#region OpenCombbo
		/// <summary>
		/// 開始月選択時処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void StartCombo_Opened(object sender, System.EventArgs e)
		{
			// The year compared is start_date's year, not the value shown in the year combo.
			Combo_Opend( this.start_date.Year, StartMonth);
		}

		/// <summary>
		/// 終了月選択時処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void EndCombo_Opened(object sender, System.EventArgs e)
		{
			Combo_Opend( this.end_date.Year, EndMonth);
		}

		/// <summary>
		/// 月ドロップダウン表示時処理
		/// </summary>
		/// <param name="year">比較年</param>
		/// <param name="comb">対象コンボボックス</param>
		private void Combo_Opend(int year, ComboBox comb)
		{
			DateTime dt = DateTime.Today;
			// In the current year, the items from index month to 11 are disabled; for example,
			// today in May disables June through December.
			if (year == dt.Year)
			{
				int month = dt.Month;
				if (month == 12)
				{
					//選択不可処理無し
				}
				else
				{
					// The work is queued on the dispatcher instead of run inside this handler.
					// Containers not generated by then come back null and are skipped.
					Application.Current.Dispatcher.BeginInvoke(
					new Action<int>( _mon =>
					{
						for (int i = _mon; i < 12; i++)
						{
							ComboBoxItem item = comb.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;
							if (item != null)
								item.IsEnabled = false;
						}
					})
					, month
					);
				}
			}
			else
			{
				Application.Current.Dispatcher.BeginInvoke(
				new Action(() =>
				{
					// For other years, indices 1 to 11 are re-enabled. Index 0, January, is never
					// disabled by the branch above, so it is not touched here.
					for (int i = 1; i < 12; i++)
					{
						ComboBoxItem item = comb.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;
						if (item != null)
							item.IsEnabled = true;
					}
				})
				);
			}
		}

		#endregion
	}
}
