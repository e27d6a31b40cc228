/*
 * Attached properties that let a window open, close and re-own a single tagging window. Setting
 * DialogVisible to true creates an LrdTaggingWindow, gives it the twvm view model, and keeps it in
 * the shared static tw; setting it to false closes that window. Setting OwWindow to true moves the
 * tagging window's owner to the current full-screen window, or to the main window, and then resets
 * the flag. The tw field is shared by every window that uses these properties, so only one tagging
 * window exists at a time.
 */
using System.Windows;

namespace Days.ClientApplication
{
	[Microsoft.Xaml.Behaviors.TypeConstraint(typeof(Window))]
	class LrdTaggingKeywordWindowBehavior : Microsoft.Xaml.Behaviors.Behavior<Window>
	{
		public static readonly DependencyProperty DialogVisibleProperty =
		 DependencyProperty.RegisterAttached(
			"DialogVisible",
			typeof(bool),
			typeof(LrdTaggingKeywordWindowBehavior),
			new PropertyMetadata(false, OnDialogVisibleChange));

		public static readonly DependencyProperty twvmProperty =
		   DependencyProperty.RegisterAttached(
			"twvm",
			typeof(TaggingKeyWindowVM),
			typeof(LrdTaggingKeywordWindowBehavior));

		/// <summary>
		/// Works as a one-shot trigger: OnDialogOwner sets it back to false, so each later true is
		/// a fresh change that raises the callback again.
		/// </summary>
		public static readonly DependencyProperty OwWindowProperty =
		   DependencyProperty.RegisterAttached(
			"OwWindow",
			typeof(bool?),
			typeof(LrdTaggingKeywordWindowBehavior),
			new PropertyMetadata(false, OnDialogOwner));

		protected override void OnAttached()
		{
		}

		protected override void OnDetaching()
		{
		}

		public static void SetDialogVisible(DependencyObject source, bool value) => source.SetValue(DialogVisibleProperty, value);

		public static bool GetDialogVisible(DependencyObject source) => (bool)source.GetValue(DialogVisibleProperty);

		public static void Settwvm(DependencyObject source, TaggingKeyWindowVM value) => source.SetValue(twvmProperty, value);

		public static TaggingKeyWindowVM Gettwvm(DependencyObject source) => (TaggingKeyWindowVM)source.GetValue(twvmProperty);

		public static void SetOwWindow(DependencyObject source, bool? value) => source.SetValue(OwWindowProperty, value);

		public static bool? GetOwWindow(DependencyObject source) => (bool?)source.GetValue(OwWindowProperty);

		/// <summary>
		/// Null whenever no tagging window is open; it is set in OnDialogVisibleChange and cleared
		/// by the tagging window's Closed handler.
		/// </summary>
		static public LrdTaggingWindow tw = null;
		private static void OnDialogOwner(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				if ((bool?)e.NewValue == true)
				{
					MainWindow half = Application.Current?.MainWindow as MainWindow;
					Window fsWindow = null;
					// With IsFullScreen2 the owner becomes CompFullScreenWindow, otherwise
					// FullScreenWindow; either one falls back to the main window when it is null.
					if (half.MWVM.IsFullScreen2)
					{
						fsWindow = (Window)OpenFullScreenBehavior.CompFullScreenWindow ?? half;
					}
					else
					{
						fsWindow = (Window)half.FullScreenWindow ?? half;
					}
					// The owner is reassigned only when a tagging window is open and its owner is
					// not already the chosen window.
					if (tw is not null && fsWindow != tw.Owner)
					{
						tw.Owner = fsWindow;
					}
					SetOwWindow(d, false);
				}
			}
			catch { }
		}
		/// <summary>
		/// True opens the tagging window (one at a time) over the window the property is set on,
		/// with the twvm view model; false closes it. Closing the window itself clears the view
		/// model's open flag.
		/// </summary>
		private static void OnDialogVisibleChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{

			try
			{
				if ((bool)e.NewValue)
				{
					// A second true while a tagging window is already open is ignored, so no extra
					// window is created.
					if (tw is not null) return;
					tw = new LrdTaggingWindow
					{
						DataContext = Gettwvm(d),
						Owner = (d as Window) ?? Application.Current.MainWindow,
					};
					tw.Closed += (s, ee) =>
					{
						// Clearing tw here is what lets a later true create a new window.
						tw = null;
						if ((s as Window)?.DataContext is TaggingKeyWindowVM twvm) twvm.IsOpenTagggingWindow.Value = false;
					};
					tw.Show();
				}
				else
				{
					tw?.Close();
				}
			}
			catch { }
		}
	}
}
