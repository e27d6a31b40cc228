/*
 * Edits a date and a time through six spin boxes with a pop-up calendar, and a second constructor
 * reuses the same layout to edit a signed time span. The default constructor reads the culture's
 * short date pattern to map year, month and day onto the three date boxes, sets their ranges and
 * loads the current time. After that, text edits keep the day range matched to the month and raise
 * DateTimeChanged. The calendar pop-up loads the boxes when a date is confirmed by Enter, by a
 * mouse selection, or by a selection change that arrives while no key is held. In span mode, only
 * the day box and the time boxes are shown, a sign toggle button is added, and changes to the sign
 * raise SpanChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace Days.JalveRio
{
    /// <summary>
    /// LrdDateTimeEditControl.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdDateTimeEditControl : UserControl
    {
        /// <summary>
        /// Stays false only when the span constructor is called with f false. That constructor then
        /// returns before InitializeComponent, and the finalizer skips its unhooking.
        /// </summary>
        private bool bDefault = true;
        public delegate void DateTimeChangedHandler(object sender);

        /// <summary>DateTime変更ハンドラ</summary>
        public DateTimeChangedHandler DateTimeChanged;

        public DateTimeChangedHandler SpanChanged;

        private static DateTime MIN_DATE = new DateTime(1970, 1, 1);
        /// <summary>
        /// Static, so the upper year limit is fixed when the type is first used, at ten years past
        /// the current year.
        /// </summary>
        private static DateTime MAX_DATE = new DateTime(DateTime.Today.Year + 10, 12, 31);

        /// <summary>
        /// Maps each date part to an index in boxList. These defaults (year first, then month, then
        /// day) are kept unless the culture pattern holds the exact tokens M, yyyy and d.
        /// </summary>
        private Dictionary<string, int> formatPos = new Dictionary<string, int>()
        {
            { "year", 0 }, { "month", 1 }, { "day", 2 }
        };
        private List<string> format;
        private List<LrdSpinTextBox> boxList = new List<LrdSpinTextBox>();

        public LrdDateTimeEditControl()
        {
            var dt = DateTime.Now;

            this.InitializeComponent();

            var dtf = System.Globalization.DateTimeFormatInfo.GetInstance(global::JalveRio.Properties.Resources.Culture);
            // The pattern is split only on '/'. For example, "M/d/yyyy" gives M at 0, d at 1 and
            // yyyy at 2, so the month goes to the first box. "yyyy/MM/dd" has no plain M or d, so
            // the default positions stay.
            format = dtf.ShortDatePattern.Split('/').ToList();

            var iM = format.IndexOf("M");
            var iyyyy = format.IndexOf("yyyy");
            var id = format.IndexOf("d");
            if (iM != -1 && iyyyy != -1 && id != -1)
            {
                formatPos["year"] = iyyyy;
                formatPos["month"] = iM;
                formatPos["day"] = id;
            }
            boxList.Add(TextBox1st);
            boxList.Add(TextBox2nd);
            boxList.Add(TextBox3d);

            // Ranges are set before the first value is written, and handlers are attached only
            // after SetDateTime, so the initial load raises no DateTimeChanged.
            InitControlsState();
            SetDateTime(dt);

            TextBox1st.TextChanged += new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
            TextBox2nd.TextChanged += new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
            TextBox3d.TextChanged += new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);

            TextBoxHour.TextChanged += new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
            TextBoxMin.TextChanged += new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
            TextBoxSec.TextChanged += new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);

            CalendarControl.SelectedDatesChanged += new EventHandler<SelectionChangedEventArgs>(CalendarControl_SelectedDatesChanged);
            CalendarControl.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(CalendarControl_PreviewKeyDown);
            CalendarControl.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(CalendarControl_PreviewKeyUp);
        }

        ~LrdDateTimeEditControl()
        {
            if (!bDefault) return;
            TextBox1st.TextChanged -= new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
            TextBox2nd.TextChanged -= new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
            TextBox3d.TextChanged -= new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);

            TextBoxHour.TextChanged -= new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
            TextBoxMin.TextChanged -= new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);
            TextBoxSec.TextChanged -= new LrdSpinTextBox.TextChangedHandler(TextBoxDate_TextChanged);

            CalendarControl.SelectedDatesChanged -= new EventHandler<SelectionChangedEventArgs>(CalendarControl_SelectedDatesChanged);
            CalendarControl.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(CalendarControl_PreviewKeyDown);
            CalendarControl.PreviewKeyUp -= new System.Windows.Input.KeyEventHandler(CalendarControl_PreviewKeyUp);
        }

        private void CalendarControl_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // In the key-up handler, e.IsDown is false, so the flag clears once the key is
            // released. Enter applies the calendar's selected date and Escape closes the pop-up
            // without applying it.
            _IsKeyDown = e.IsDown;
            if (e.Key == Key.Enter)
            {
                CloseCalendar(true);
            }
            else if (e.Key == Key.Escape)
            {
                CloseCalendar(false);
            }
        }

        private void CalendarControl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Marks that a key is held, so selection changes made during keyboard navigation do
            // not close the calendar.
            _IsKeyDown = e.IsDown;
        }

        private bool _IsKeyDown;

        private bool IsKeyDown()
        {
            return _IsKeyDown;
        }
        #region DateTime値関連

        /// <summary>
        /// フォーマットに沿って初期化
        /// </summary>
        private void InitControlsState()
        {
            //日にちに基づくTextBoxのMin,Maxを設定
            boxList[formatPos["year"]].SetMinMaxValue(MIN_DATE.Year, MAX_DATE.Year);
            // The day box starts at 1–31. UpdateControlsState narrows this to the length of the
            // current month.
            boxList[formatPos["month"]].SetMinMaxValue(1, 12);
            boxList[formatPos["day"]].SetMinMaxValue(1, 31);

            //プロパティ設定
            TextBox1st.IsLoop = true;
            TextBox2nd.IsLoop = true;
            TextBox3d.IsLoop = true;

            TextBoxHour.SetMinMaxValue(0, 23);
            TextBoxMin.SetMinMaxValue(0, 59);
            TextBoxSec.SetMinMaxValue(0, 59);
            TextBoxHour.IsLoop = true;
            TextBoxMin.IsLoop = true;
            TextBoxSec.IsLoop = true;

            //カレンダーの設定
            CalendarControl.DisplayDateStart = MIN_DATE;
            CalendarControl.DisplayDateEnd = MAX_DATE;
            CalendarControl.IsTodayHighlighted = true;
        }

        /// <summary>
        /// DateTimeの値でコントロールの値を初期化
        /// </summary>
        /// <param name="dt"></param>
        public void SetDateTime(DateTime date)
        {
            // The date is written before the time. UpdateDateValue also corrects the day range for
            // the new month.
            UpdateDateValue(date);
            UpdateTimeValue(date);
        }

        public DateTime GetDateTime()
        {
            // Throws if the boxes hold a combination that is not a valid date.
            var ret = new DateTime(boxList[formatPos["year"]].GetValue(),
                                    boxList[formatPos["month"]].GetValue(),
                                    boxList[formatPos["day"]].GetValue(),
                                    TextBoxHour.GetValue(),
                                    TextBoxMin.GetValue(),
                                    TextBoxSec.GetValue());
            return ret;
        }

        private void UpdateDateValue(DateTime date)
        {
            boxList[formatPos["year"]].SetValue(date.Year);
            boxList[formatPos["month"]].SetValue(date.Month);
            boxList[formatPos["day"]].SetValue(date.Day);
            UpdateControlsState();
        }

        private void UpdateTimeValue(DateTime date)
        {
            TextBoxHour.SetValue(date.Hour);
            TextBoxMin.SetValue(date.Minute);
            TextBoxSec.SetValue(date.Second);
        }

        /// <summary>
        /// valueの現状態確認
        /// </summary>
        private void UpdateControlsState()
        {
            var year = boxList[formatPos["year"]].GetValue();
            var month = boxList[formatPos["month"]].GetValue();
            // Guards DateTime.DaysInMonth, which throws for a year outside 1–9999 or a month
            // outside 1–12.
            if (year > DateTime.MaxValue.Year || year < DateTime.MinValue.Year ||
                month > DateTime.MaxValue.Month || month < DateTime.MinValue.Month)
            {
                return;
            }

            // For example, year 2024 and month 2 give 29, so the day box range becomes 1–29. The
            // range is only rewritten when its maximum differs.
            var day = DateTime.DaysInMonth(year, month);
            int min = 0, max = 0;
            boxList[formatPos["day"]].GetMinMaxValue(out min, out max);
            if (max != day)
            {
                // The day box's loop setting is saved, switched off while the range changes, and
                // then put back, so the setting stays as it was.
                bool bDayIsLoop = boxList[formatPos["day"]].IsLoop;
                boxList[formatPos["day"]].IsLoop = false;
                boxList[formatPos["day"]].SetMinMaxValue(1, day);
                boxList[formatPos["day"]].IsLoop = bDayIsLoop;
            }
        }

        /// <summary>
        /// TextBox入力変更ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxDate_TextChanged(object sender, TextChangedEventArgs e)
        {
            //日付変更箇所を通知
            //他のControlでTextChanged検知したらハンドラ発動
            if (sender.Equals(boxList[formatPos["year"]])
                 || sender.Equals(boxList[formatPos["month"]]))
            {
                // Only year and month edits can change the month length, so only they trigger the
                // range check.
                UpdateControlsState();
            }
            if (DateTimeChanged != null)
            {
                DateTimeChanged(this);
            }
        }
        #endregion DateTime値関連

        #region Calendar関連
        /// <summary>
        /// 日付選択のカレンダーPopup表示を閉じる
        /// </summary>
        /// <param name="bOK">TExtBoxに返却する</param>
        private void CloseCalendar(bool bOK)
        {
            CalendarPopup.IsOpen = false;
            // Nothing is written to the boxes when closing with Escape or when the calendar has no
            // selected date.
            if (bOK && CalendarControl.SelectedDate.HasValue)
            {
                // Nothing is applied when the calendar has no selected date.
                UpdateDateValue((DateTime)CalendarControl.SelectedDate);
            }
        }

        /// <summary>
        /// カレンダー選択ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CalendarControl_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection made without a held key, such as a mouse click, confirms and closes. One
            // that arrives while a key is down waits for Enter.
            if (IsKeyDown()) return;
            CloseCalendar(true);
        }
        #endregion Calendar関連

        private void ButtonCalendar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returning from inside the try still runs the finally block, so an already open
                // pop-up is reopened and focused again.
                if (this.CalendarPopup.IsOpen)
                {
                    return;
                }

                // The calendar opens on the date shown in the boxes. If one of the caught
                // exceptions occurs here, the finally block still opens the pop-up without that
                // date.
                var date = new DateTime(boxList[formatPos["year"]].GetValue(),
                                        boxList[formatPos["month"]].GetValue(),
                                        boxList[formatPos["day"]].GetValue());
                CalendarControl.DisplayDate = date;
                CalendarControl.SelectedDate = date;
                CalendarControl.Language
                    = System.Windows.Markup.XmlLanguage.GetLanguage(global::JalveRio.Properties.Resources.Culture.IetfLanguageTag);
            }
            catch (NullReferenceException)
            {
                // EditValueがNull
            }
            catch (ArgumentNullException)
            {
                //EditValueがNULL多分
            }
            finally
            {
                //最後に開く
                this.CalendarPopup.IsOpen = true;
                CalendarControl.Focus();
            }
        }

        /// <summary>
        /// カレンダーボタンを非表示にする
        /// </summary>
        public void HideCalendarButtton()
        {
            ButtonCalendar.Visibility = Visibility.Collapsed;
        }

        #region TimeSpan入力コントロール
        /// <summary>
        /// コントロール：DateTimeからtimespanに変更
        /// 一部不使用にして1箇所しか使われていないキーボード入力への対応
        /// 他はClickArgsで作っている
        /// </summary>
        public LrdDateTimeEditControl(bool f, TimeSpan sp)
        {
            // With f false, nothing is initialized and no child controls are set up.
            if (!f) { bDefault = false; return; }
            bDefault = f;
            this.InitializeComponent();
            InitControlsState2(sp);
        }

        /// <summary>
        /// 正負を入力するコントロールを作る
        /// 表示非表示を変更する
        /// 内容を初期化/取り出せるようにする
        /// cap. キーボードから入力する際のコントロール
        /// Clickで計算する時はカレンダーではなくTimeSpanClickArgsを利用する
        /// </summary>
        /// <param name="sp"></param>

        private void InitControlsState2(TimeSpan sp)
        {
            //表示コントロール設定
            TextBox1st.Visibility = TextBox2nd.Visibility = Visibility.Hidden;
            // In span mode, the third box always holds days, whatever the culture's date order,
            // and it is limited to 0–365.
            TextBox3d.SetMinMaxValue(0, 365);

            //プロパティ設定
            TextBox1st.IsLoop = true;
            TextBox2nd.IsLoop = true;
            TextBox3d.IsLoop = true;

            TextBoxHour.SetMinMaxValue(0, 23);
            TextBoxMin.SetMinMaxValue(0, 59);
            TextBoxSec.SetMinMaxValue(0, 59);
            TextBoxHour.IsLoop = true;
            TextBoxMin.IsLoop = true;
            TextBoxSec.IsLoop = true;

            //数値設定
            TextBox3d.SetValue(Math.Abs(sp.Days));
            TextBoxHour.SetValue(Math.Abs(sp.Hours));
            TextBoxMin.SetValue(Math.Abs(sp.Minutes));
            TextBoxSec.SetValue(Math.Abs(sp.Seconds));

            //符号ボタン表示
            signButton.Visibility = Visibility.Visible;

            //初期符号判定;
            if (sp.TotalSeconds < 0)
            {
                signButton.IsChecked = true;
            }
            else
            {
                signButton.IsChecked = false;
            }
        }

        public Tuple<System.TimeSpan, string> GetDiffTimeSpanString()
        {
            var ts = new TimeSpan(
                TextBox3d.GetValue(),
                TextBoxHour.GetValue(),
                TextBoxMin.GetValue(),
                TextBoxSec.GetValue());
            // A checked sign button negates the span built from the boxes.
            if (signButton.IsChecked.GetValueOrDefault())
            {
                ts = ts.Negate();
            }

            // The text uses the sign button's current content. For example, a checked button with
            // 1 day and 2 hours gives "-001 02:00:00".
            string str = signButton.Content.ToString() +
                        TextBox3d.GetValue().ToString("000") + " " +
                        TextBoxHour.GetValue().ToString("00") + ":" +
                        TextBoxMin.GetValue().ToString("00") + ":" +
                        TextBoxSec.GetValue().ToString("00");

            return new Tuple<System.TimeSpan, string>(ts, str);
        }

        /// <summary>
        /// signButton
        /// Fulse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void T_Uncheck(object sender, RoutedEventArgs e)
        {
            // Keeps the button label in step with its unchecked state ("+"), then raises
            // SpanChanged.
            signButton.Content = "+";
            Valu_Changed(null, null);
        }

        /// <summary>
        ///  signButton
        /// True
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void T_check(object sender, RoutedEventArgs e)
        {
            // Keeps the button label in step with its checked state ("-"), then raises
            // SpanChanged.
            signButton.Content = "-";
            Valu_Changed(null, null);
        }
        #endregion TimeSpan入力コントロール

        #region デリゲート追加
        private void Valu_Changed(object sender, LrdValueChangeEventArgs e)
        {
            // Raises SpanChanged for listeners. Its arguments are ignored, so the sign handlers
            // pass null.
            SpanChanged?.Invoke(this);
        }
        #endregion デリゲート追加
    }
}
