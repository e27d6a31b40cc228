/*
 * Edits a time as three two-digit text boxes, HourText, MinText and SecText. Setting the Hour, Min
 * or Sec property to a non-empty value writes it into the matching box. Typing, arrow keys, the
 * mouse wheel and SetNewTime all change the box text, and the text-changed handler then normalises
 * it. After normalising, that handler raises the bubbling TimeEdited event with the three parsed
 * numbers and the control's Tag string. Keyboard navigation keeps a one-character selection moving
 * across the digits, from hour to minute to second, and then into otherBox's hour field when one
 * is linked. SelectionStartPos carries the selected digit from a key press through SetTextUpDown
 * into the re-entrant text-changed handler.
 */
using Days.LrdUtility;
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.JalveRio
{
	public partial class LrdTimeEditBox : UserControl
	{
		// Using a DependencyProperty as the backing store for Hour. This enables animation, styling, binding, etc...  
		public static readonly DependencyProperty HourProperty = DependencyProperty.Register("Hour", typeof(string), typeof(LrdTimeEditBox), new PropertyMetadata("00", OnHour));

		// Using a DependencyProperty as the backing store for Min. This enables animation, styling, binding, etc...  
		public static readonly DependencyProperty MinProperty = DependencyProperty.Register("Min", typeof(string), typeof(LrdTimeEditBox), new PropertyMetadata("00", OnMin));

		// Using a DependencyProperty as the backing store for Sec. This enables animation, styling, binding, etc...  
		public static readonly DependencyProperty SecProperty = DependencyProperty.Register("Sec", typeof(string), typeof(LrdTimeEditBox), new PropertyMetadata("00", OnSec));

		public delegate void LrdTimeEditBoxEventHandler(object sender, LrdTimeEditedEventArgs e);
		public static RoutedEvent LrdTimeEditedEvent = EventManager.RegisterRoutedEvent("TimeEdited", RoutingStrategy.Bubble, typeof(LrdTimeEditBoxEventHandler), typeof(LrdTimeEditBox));
		/// <summary>
		/// Becomes true only after InitializeComponent returns. The no-otherBox branch of
		/// MoveRigthCaret does nothing for any text change handled before that.
		/// </summary>
		private bool init;

		/// <summary>
		/// Another time box that keyboard navigation moves into after the seconds field. When null,
		/// the caret stays in SecText.
		/// </summary>
		public LrdTimeEditBox otherBox;

		/// <summary>
		/// The selection start saved by PreviewKeyDown before an Up/Down step. It is restored after
		/// the text is replaced, so the same digit stays selected.
		/// </summary>
		private int SelectionStartPos;

		public LrdTimeEditBox()
		{
			InitializeComponent();
			init = true;
		}

		public string Hour
		{
			get { return (string)GetValue(HourProperty); }
			set { SetValue(HourProperty, value); }
		}

		/// <summary>
		/// A null or empty new value is ignored, so clearing Hour leaves the box unchanged. Any
		/// other value is copied into HourText, which runs the text-changed normalisation and
		/// raises TimeEdited.
		/// </summary>
		public static void OnHour(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LrdTimeEditBox lrdText = d as LrdTimeEditBox;
			if (lrdText == null ||
				 string.IsNullOrEmpty(e.NewValue as string))
			{
				return;
			}
			else
			{
				lrdText.HourText.Text = e.NewValue as string;
			}
		}


		public string Min
		{
			get { return (string)GetValue(MinProperty); }
			set { SetValue(MinProperty, value); }
		}

		/// <summary>
		/// Same rule as OnHour, applied to MinText.
		/// </summary>
		public static void OnMin(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LrdTimeEditBox lrdText = d as LrdTimeEditBox;
			if (lrdText == null ||
				 string.IsNullOrEmpty(e.NewValue as string))
			{
				return;
			}
			else
			{
				lrdText.MinText.Text = e.NewValue as string;
			}
		}

		public string Sec
		{
			get { return (string)GetValue(SecProperty); }
			set { SetValue(SecProperty, value); }
		}

		/// <summary>
		/// Same rule as OnHour, applied to SecText.
		/// </summary>
		public static void OnSec(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LrdTimeEditBox lrdText = d as LrdTimeEditBox;
			if (lrdText == null ||
				 string.IsNullOrEmpty(e.NewValue as string))
			{
				return;
			}
			else
			{
				lrdText.SecText.Text = e.NewValue as string;
			}
		}

		public event LrdTimeEditBoxEventHandler TimeEdited
		{
			add { AddHandler(LrdTimeEditedEvent, value); }
			remove { RemoveHandler(LrdTimeEditedEvent, value); }
		}

		/// <summary>
		/// These string properties have no change callback, so setting them does not touch the text
		/// boxes.
		/// </summary>
		public static readonly DependencyProperty HourStringProperty = DependencyProperty.Register("HourString", typeof(string), typeof(LrdTimeEditBox));
		public string HourString
		{
			get { return (string)GetValue(HourStringProperty); }
			set { SetValue(HourStringProperty, value); }
		}

		public static readonly DependencyProperty MinStringProperty = DependencyProperty.Register("MinString", typeof(string), typeof(LrdTimeEditBox));
		public string MinString
		{
			get { return (string)GetValue(MinStringProperty); }
			set { SetValue(MinStringProperty, value); }
		}

		public static readonly DependencyProperty SecStringProperty = DependencyProperty.Register("SecString", typeof(string), typeof(LrdTimeEditBox));
		public string SecString
		{
			get { return (string)GetValue(SecStringProperty); }
			set { SetValue(SecStringProperty, value); }
		}

		private void LrdTimeEditBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				TextBox txt = sender as TextBox;
				if (txt == null)
				{
					return;
				}

				int selectpos = 0;
				// More than two characters means a digit was inserted into a full field. The
				// handler keeps the leading pair when the caret is at 1 or 2, otherwise the
				// trailing pair. For example, typing 5 in front of "12" gives "512" with the caret
				// at 1, which is trimmed to "51". Assigning Text re-enters this handler with the
				// two-character value.
				if (txt.Text.Length > 2)
				{
					int selpos = txt.CaretIndex;
					if (txt.CaretIndex == 1 || txt.CaretIndex == 2)
					{
						txt.Text = txt.Text.Substring(0, 2);
					}
					else
					{
						txt.Text = txt.Text.Substring(txt.Text.Length - 2, 2);
					}
					// Steps the caret back one place, not below 0, and selects one character, so
					// the digit just typed stays highlighted.
					int selpos2 = selpos - 1 < 0 ? 0 : selpos - 1;
					txt.CaretIndex = selpos2;
					if (txt.SelectionStart != selpos2)
					{
						txt.SelectionStart = selpos2;
					}
					
					txt.SelectionLength = 1;
					return;
				}

				bool bFullEdit = false;
				// A single change that removes two characters and adds two, as the whole-text
				// assignments in SetTextUpDown do, counts as a full replacement. In that case the
				// saved selection is restored instead of advancing the caret.
				if (e.Changes.ElementAt(0).AddedLength == 2 && e.Changes.ElementAt(0).RemovedLength == 2)
				{
					bFullEdit = true;
				}

				if (int.TryParse(txt.Text, out selectpos) || txt.Text == "")
				{
					// A two-character value outside the field's range, or signed, is rewritten
					// into range. The assignment re-enters this handler, which raises the event;
					// after a typed digit the caret then moves on as below.
					if (txt.Text.Length == 2)
					{
						// For example, "75" in HourText becomes "23", and "-5" in any field
						// becomes "00".
						int maxValue = txt.Name == "HourText" ? 23 : 59;
						string rangedText = Math.Min(Math.Max(selectpos, 0), maxValue).ToString("00");
						if (rangedText != txt.Text)
						{
							int caret = txt.CaretIndex;
							txt.Text = rangedText;
							if (bFullEdit == false)
							{
								txt.CaretIndex = caret - 1 < 0 ? 0 : caret - 1;
								MoveRigthCaret(txt, false);
							}
							return;
						}
					}

					// Empty text becomes "00" and one digit gains a leading zero, so "7" becomes
					// "07". The assignment re-enters this handler, and this call then goes on to
					// the caret and event steps.
					if (txt.Text == "")
					{
						txt.Text = "00";
					}
					else if (txt.Text.Length == 1)
					{
						txt.Text = "0" + txt.Text;
					}

					// Trace: with "12" and the first digit selected, typing 3 gives "32" with the
					// caret at 1. Stepping back to 0 makes MoveRigthCaret select the second digit.
					// Typing the second digit leaves the caret at 2, so focus moves on to MinText.
					if (bFullEdit == false)
					{
						txt.CaretIndex = txt.CaretIndex - 1 < 0 ? 0 : txt.CaretIndex - 1;
						MoveRigthCaret(txt, false);
					}
					else
					{
						txt.SelectionStart = SelectionStartPos;
						txt.SelectionLength = 1;
					}


					// The named boxes can still be null while the XAML is loading, so no event is
					// raised until all three exist.
					if (HourText == null || MinText == null || SecText == null)
					{
						return;
					}

					// Parses all three boxes, so each must already hold digits. Tag is passed only
					// when it is a string, otherwise null.
					LrdTimeEditedEventArgs arg = new LrdTimeEditedEventArgs(LrdTimeEditedEvent,
						int.Parse(HourText.Text), int.Parse(MinText.Text), int.Parse(SecText.Text),
						Tag as string);

					try
					{
						// A TargetInvocationException thrown while a handler runs is swallowed, so
						// the edit still completes.
						RaiseEvent(arg);
					}
					catch (System.Reflection.TargetInvocationException)
					{
					}

					e.Handled = true;
				}
			}
			catch (InvalidOperationException)
			{
			}
			
		}

		/// <summary>
		/// Typed text that does not parse as an integer is blocked, including a lone minus sign.
		/// </summary>
		private void txtBinary_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			int iChk = 0;
			if (!int.TryParse(e.Text, out iChk))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// The whole pasted string must parse as an integer, so "12:30" cancels the paste.
		/// </summary>
		private void txtBinary_Pasting(object sender, DataObjectPastingEventArgs e)
		{
			string strText = (e.DataObject.GetData(typeof(String))).ToString();
			int iChk = 0;
			if (!int.TryParse(strText, out iChk))
			{
				e.CancelCommand();
			}
		}

		/// <summary>
		/// With the caret at 1 or 2, or on Tab, focus moves to the next field with its first digit
		/// selected. Otherwise the next digit in the same field is selected. From SecText the next
		/// field is otherBox's hour.
		/// </summary>
		private void MoveRigthCaret(TextBox tb, bool bTab)
		{
			if (tb.Name == "HourText")
			{
				if ((tb.CaretIndex == 1 || tb.CaretIndex == 2) | bTab)
				{
					MinText.Focus();
					MinText.SelectionStart = 0;
					MinText.SelectionLength = 1;
				}
				else
				{
					tb.Select(tb.CaretIndex + 1, 1);
				}
			}
			else if (tb.Name == "MinText")
			{
				if ((tb.CaretIndex == 1 || tb.CaretIndex == 2) | bTab)
				{
					SecText.Focus();
					SecText.SelectionStart = 0;
					SecText.SelectionLength = 1;
				}
				else
				{
					tb.Select(tb.CaretIndex + 1, 1);
				}
			}
			else if (tb.Name == "SecText")
			{
				if (otherBox != null)
				{
					if ((tb.CaretIndex == 1 || tb.CaretIndex == 2) | bTab)
					{
						otherBox.HourText.Focus();
						otherBox.HourText.SelectionStart = 0;
						otherBox.HourText.SelectionLength = 1;
					}
					else
					{
						tb.Select(tb.CaretIndex + 1, 1);
					}
				}
				else
				{
					if (init)
					{
						// Clamps the selection to the second seconds digit: caret 0 selects index
						// 1, and caret 1 or 2 stays on index 1.
						int move = tb.CaretIndex + 1 > 1 ? 1 : tb.CaretIndex + 1;
						SecText.Focus();
						SecText.SelectionStart = move;
						SecText.SelectionLength = 1;
					}
				}
			}
		}

		/// <summary>
		/// Left moves the one-digit selection back. At caret 0 it crosses from SecText or MinText
		/// to the second digit of the previous field, and it stops at the start of HourText. Right
		/// and Tab go through MoveRigthCaret. Up and Down step the value by 10 when the first digit
		/// is selected and by 1 otherwise: Up subtracts and Down adds. Handled keys are marked so
		/// the TextBox's own caret and focus handling does not run.
		/// </summary>
		private void LrdTimeEditBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			TextBox txt = sender as TextBox;
			if (txt == null)
			{
				return;
			}

			if (e.Key == Key.Left)
			{
				if (txt.Name == "SecText")
				{
					if (txt.CaretIndex == 0)
					{
						MinText.Focus();
						MinText.SelectionStart = 1;
						MinText.SelectionLength = 1;
					}
					else
					{
						txt.Select(txt.CaretIndex - 1, 1);
					}
				}
				else if (txt.Name == "MinText")
				{
					if (txt.CaretIndex == 0)
					{
						HourText.Focus();
						HourText.SelectionStart = 1;
						HourText.SelectionLength = 1;
					}
					else
					{
						txt.Select(txt.CaretIndex - 1, 1);
					}
				}
				else if (txt.Name == "HourText")
				{
					int pos = (txt.CaretIndex - 1) < 0 ? 0 : (txt.CaretIndex - 1);
					txt.Select(pos, 1);
				}
				e.Handled = true;
				return;
			}
			else if (e.Key == Key.Right || e.Key == Key.Tab)
			{
				MoveRigthCaret(txt, e.Key == Key.Tab);
				e.Handled = true;
				return;
			}

			int UpDown = 0;
			if (e.Key == Key.Up)
			{
				if (txt.SelectionStart == 0)
				{
					UpDown = -10;
				}
				else
				{
					UpDown = -1;
				}
			}
			else if (e.Key == Key.Down)
			{
				if (txt.SelectionStart == 0)
				{
					UpDown = 10;
				}
				else
				{
					UpDown = 1;
				}
			}

			if (UpDown == 0)
			{
				return;
			}

			// Saved before SetTextUpDown replaces the text; the re-entrant text-changed handler
			// restores the selection from it.
			SelectionStartPos = txt.SelectionStart;
			SetTextUpDown(txt, UpDown);
			e.Handled = true;
		}

		//txtbox mousewheel
		private void SetTextUpDown(TextBox tb, int updown)
		{
			// The step wraps within range: for hours, 20 + 10 = 30 becomes 00 and -1 becomes 23.
			// Minutes and seconds wrap at 60, so 55 + 10 becomes 00. Setting Text re-enters the
			// text-changed handler, which raises TimeEdited.
			if (tb.Name == "HourText")
			{
				int selectpos = int.Parse(HourText.Text) + updown;
				if (selectpos >= 24)
				{
					selectpos = 0;
				}
				if (selectpos < 0)
				{
					selectpos = 23;
				}
				if (selectpos < 10)
				{
					HourText.Text = "0" + selectpos.ToString();
				}
				else
				{
					HourText.Text = selectpos.ToString();
				}
				tb.SelectionStart = SelectionStartPos;
				tb.SelectionLength = 1;
				return;
			}
			else if (tb.Name == "MinText" || tb.Name == "SecText")
			{
				int selectpos = int.Parse(tb.Text) + updown;
				if (selectpos >= 60)
				{
					selectpos = 0;
				}
				if (selectpos < 0)
				{
					selectpos = 59;
				}
				if (selectpos < 10)
				{
					tb.Text = "0" + selectpos.ToString();
				}
				else
				{
					tb.Text = selectpos.ToString();
				}
				tb.SelectionStart = SelectionStartPos;
				tb.SelectionLength = 1;
			}
		}

		private void LrdTimeEditBox_GetFocus(object sender, RoutedEventArgs e)
		{
			TextBox txt = sender as TextBox;
		}

		private void LrdTimeEditBox_PreviewMouseLeftUp(object sender, MouseButtonEventArgs e)
		{
			TextBox txt = sender as TextBox;
			if (txt == null)
			{
				return;
			}

			// A click clamps the caret to 0 or 1 and selects that one digit, so clicking after the
			// second digit selects the second digit.
			int pos = txt.CaretIndex > 1 ? 1 : txt.CaretIndex;
			if (txt.SelectionStart == pos)
			{
				txt.SelectionLength = 1;
				return;
			}
			txt.SelectionStart = pos;
			txt.SelectionLength = 1;
			txt.SelectionLength = 1;
		}
		private void SelChanged(object sender, RoutedEventArgs e)
		{
			TextBox txt = sender as TextBox;
		}

		/// <summary>
		/// Values are written without padding. The text-changed handler then pads single digits (7
		/// becomes "07") and clamps two-digit values (75 becomes "23"). Each assignment raises
		/// TimeEdited.
		/// </summary>
		public void SetNewTime(int h, int m, int s)
		{
			HourText.Text = h.ToString();
			MinText.Text = m.ToString();
			SecText.Text = s.ToString();
		}

		/// <summary>
		/// Handles each timestamp once, so a wheel event seen twice with the same timestamp steps
		/// only once. A wheel notch up adds 1 and a notch down subtracts 1, then the whole field is
		/// selected.
		/// </summary>
		protected void LrdTimeEditBox_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			TextBox txt = sender as TextBox;
			if (txt != null)
			{
				if (timestamp != e.Timestamp)
				{
					timestamp = e.Timestamp;
					int UpDown = 0;
					if (e.Delta > 0)
					{
						UpDown = 1;
					}
					else if (e.Delta < 0)
					{
						UpDown = -1;
					}

					if (UpDown != 0)
					{
						SetTextUpDown(txt, UpDown);
					}
					txt.SelectionStart = 0;
					txt.SelectionLength = 2;
				}
			}
		}

		/// <summary>
		/// Timestamp of the last wheel event handled.
		/// </summary>
		private int timestamp;

		protected void LrdTimeEditBox_TouchDown(object sender, TouchEventArgs e)
		{
			// Calls TouchKeyborad.ShowKeyboard only when the application resource
			// bool_touchOpenKeybord_exist exists and is true.
			if (Application.Current != null && Application.Current.Resources["bool_touchOpenKeybord_exist"] != null && (bool)Application.Current.Resources["bool_touchOpenKeybord_exist"])
			{
				TouchKeyborad.ShowKeyboard();
			}
		}
	}

	/// <summary>
	/// Carries the parsed hour, minute and second and the editing control's Tag string with the
	/// TimeEdited routed event.
	/// </summary>
	public class LrdTimeEditedEventArgs : RoutedEventArgs
	{
		public int hour;
		public int minute;
		public int second;
		public string Tag;

		public LrdTimeEditedEventArgs(RoutedEvent eve, int arg0, int arg1, int arg2, string tag) : base(eve)
		{
			hour = arg0;
			minute = arg1;
			second = arg2;
			Tag = tag;
		}
	}
}
