/*
 * Swaps UserControl pages inside contentPresenter with animations named after TransitionType.
 * ShowPage queues a page. If a page is already shown, the "<type>Out" storyboard plays, and its
 * Completed handler clears the presenter and dequeues the next page. Otherwise the next page is
 * dequeued at once. Each page's Loaded event starts the "<type>In" storyboard, records the page as
 * CurrentPage and passes its height to FiiWindow.
 */
namespace Days.LrdPageTransitions
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;


	public partial class SettingTransition : UserControl
	{
		/// <summary>
		/// Set only when a page's Loaded event fires, so it still holds the previous page until
		/// then.
		/// </summary>
		public UserControl CurrentPage
		{
			get;
			set;
		}

		// Using a DependencyProperty as the backing store for TransitionType.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty TransitionTypeProperty = DependencyProperty.Register("TransitionType", typeof(PageTransitionType), typeof(SettingTransition));
		public PageTransitionType TransitionType
		{
			get { return (PageTransitionType)GetValue(TransitionTypeProperty); }
			set { SetValue(TransitionTypeProperty, value); }
		}

		/// <summary>
		/// Pages waiting to be shown; each ShowNextPage takes exactly one, oldest first.
		/// </summary>
		private Queue<UserControl> pages = new Queue<UserControl>();

		public void ShowPage(UserControl newPage)
		{
			pages.Enqueue(newPage);
			ShowNewPage();
		}

		public SettingTransition()
		{
			this.InitializeComponent();
		}

		private void ShowNewPage()
		{
			if (contentPresenter.Content != null)
			{
				var oldPage = contentPresenter.Content as UserControl;
				if (oldPage != null)
				{
					// Detaches the Loaded handler from the outgoing page; the next page is
					// dequeued later, in hidePage_Completed.
					oldPage.Loaded -= newPage_Loaded;
					UnloadPage(oldPage);
					return;
                }
			}
			else
			{
				ShowNextPage();
			}
		}

		private void ShowNextPage()
		{
			var newPage = pages.Dequeue();
			newPage.Loaded += newPage_Loaded;
			contentPresenter.Content = newPage;
		}

		private void UnloadPage(UserControl page)
		{
			// Clones the resource storyboard so that each Completed subscription is attached to a
			// fresh copy and does not pile up on the shared one.
			var unload = (Resources[string.Format("{0}Out", TransitionType)] as Storyboard).Clone();

			unload.Completed += hidePage_Completed;

			//start the unload storyboard
			unload.Begin(contentPresenter);
		}

		void newPage_Loaded(object sender, RoutedEventArgs e)
		{
			var load = Resources[string.Format("{0}In", TransitionType)] as Storyboard;

			load.Begin(contentPresenter);
			CurrentPage = sender as UserControl;
			if (FiiWindow != null)
			{
				FiiWindow(CurrentPage.ActualHeight);
			}
		}

		void hidePage_Completed(object sender, EventArgs e)
		{
			contentPresenter.Content = null;
			ShowNextPage();
		}

		/// <summary>
		/// Called with the loaded page's ActualHeight; when it is null, no callback is made.
		/// </summary>
		public FitWindows FiiWindow;
		public delegate void FitWindows(double higth);
	}
}
