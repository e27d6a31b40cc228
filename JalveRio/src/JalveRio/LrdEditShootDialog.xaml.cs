/*
 * A draggable window that edits a date-time, optionally shows an original value, and after OK
 * exposes the chosen value and its offset from the starting one.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Days.JalveRio
{
	/// <summary>
	/// LrdEditShootDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class LrdEditShootDialog : Window
	{
		private DateTime _prevDate, _date;

		public LrdEditShootDialog(DateTime date, DateTime orgDate = new DateTime())
		{
			InitializeComponent();

			MouseLeftButtonDown += (b, d) =>
			{
				DragMove();
			};

			// A default DateTime serves as the "no original date" marker and hides that panel.
			panelOrgDateTime.Visibility = orgDate.Equals(new DateTime()) ? Visibility.Collapsed : Visibility.Visible;
			orgDateTime.Text = orgDate.ToString("G", global::JalveRio.Properties.Resources.Culture);


			DateTimeEditCtrl.SetDateTime(date);
			DateTimeEditCtrl.DateTimeChanged += DateTimeChanged;
			_prevDate = _date = date;
			// OK starts disabled and is enabled only while the edited value differs from the
			// starting one.
			btnOK.IsEnabled = false;
		}

		private void DateTimeChanged(object sender)
		{
			var isEqual = DateTimeEditCtrl.GetDateTime().Equals(_prevDate);
			btnOK.IsEnabled = !isEqual;
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			_date = DateTimeEditCtrl.GetDateTime();
			DialogResult = true;
			Close();
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}


		#region Getter
		public DateTime DateTime
		{
			get { return _date; }
		}

		public TimeSpan TimeDifference
		{
			// After Cancel, _date still equals the start, so the difference is zero; starting at
			// 10:00 and confirming 10:30 gives +30 minutes.
			get { return _date - _prevDate;}
		}
		#endregion
	}
}
