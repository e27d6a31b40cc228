using System.Windows;
using System.Windows.Controls;

namespace Days.JalveRio
{
	/// <summary>
	/// The "x" button in the title row of the client's windows (written from its callers in Lansadex:
	/// x:Name, layout and the CloseClick event, handled in code or by an i:EventTrigger).
	/// </summary>
	public class LrdCloseXButton : Button
	{
		public static readonly RoutedEvent CloseClickEvent = EventManager.RegisterRoutedEvent(
			nameof(CloseClick), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LrdCloseXButton));

		public event RoutedEventHandler CloseClick
		{
			add { AddHandler(CloseClickEvent, value); }
			remove { RemoveHandler(CloseClickEvent, value); }
		}

		public LrdCloseXButton()
		{
			Content = "\u2715";
		}

		/// <summary>
		/// After a theme change (the setting window's colour mode), the button looks its style up
		/// again in the resources now merged.
		/// </summary>
		public void ChangeColor()
		{
			UpdateDefaultStyle();
		}

		protected override void OnClick()
		{
			base.OnClick();
			RaiseEvent(new RoutedEventArgs(CloseClickEvent, this));
		}
	}
}
