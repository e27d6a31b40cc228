/*
 * A user control that exposes an image, its size and margin, a border thickness and a command as
 * dependency properties for its XAML, and re-raises the inner button's click through its own Click
 * event. While loaded, it subscribes to a color-change delegate stored in the shared global data.
 * On each notification it refreshes the multi-binding on the first Image in its visual tree so the
 * picture is redrawn. Unloading removes that subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.Tools;


namespace Days.JalveRio
{
	/// <summary>
	/// LrdImageButton.xaml の相互作用ロジック
	/// </summary>
	public partial class LrdImageButton : UserControl
	{
		public delegate void ChangeColorHandler(object sender);
		public delegate void ClickHandler(object sender, System.Windows.RoutedEventArgs e);
		public event ClickHandler Click = null;
		public LrdImageButton()
		{
			InitializeComponent();
		}

		#region Member
		/// <summary>
		/// One shared global-data instance for every button; entries are looked up by key.
		/// </summary>
		private static LrdGlobalData GD = LrdGlobalData.GetInstance();
		#endregion

		#region EventHandler
		/// <summary>
		/// 画像をカラー変更イベントでボタンのUpdateTargetを呼び出す
		/// </summary>
		private void Button_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// The subscription is made only when the store holds an entry; any exception,
				// including one from the "as" cast, is ignored so loading continues.
				if (GD[LrdGlobalConst.ColorChangeDelegate] != null)
					(GD[LrdGlobalConst.ColorChangeDelegate] as ColorChangeClass).ChangeColorDelegate += new ColorChangeClass.ChangeColorHandler(UpdateTargetButton);
			}
			catch
			{
			}
		}


		private void UpdateTargetButton(object sender)
		{
			try
			{
				// Only the first Image found is refreshed; without one, the notification does
				// nothing.
				var visualChild = VirtualTreeTools.FindVisualChild<Image>(this);
				if (visualChild == null)
					return;

				// UpdateTarget re-reads the binding's sources and reapplies them to Source, so an
				// image that depends on the current colors is recomputed even though no source
				// raised a change.
				MultiBindingExpression be = BindingOperations.GetMultiBindingExpression(visualChild, System.Windows.Controls.Image.SourceProperty);
				if (be != null)
					be.UpdateTarget();
			}
			catch
			{
			}
		}

		/// <summary>
		/// カラー変更イベントでボタンのUpdateTargetにしているのを解除する
		/// </summary>
		private void Button_unLoaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// A new delegate built from the same method and instance compares equal, so this
				// removes the handler added on load; without it the global delegate keeps
				// referring to the unloaded control.
				if (GD[LrdGlobalConst.ColorChangeDelegate] != null)
					(GD[LrdGlobalConst.ColorChangeDelegate] as ColorChangeClass).ChangeColorDelegate -= new ColorChangeClass.ChangeColorHandler(UpdateTargetButton);
			}
			catch
			{
			}
		}
		#endregion

		#region Property

		/// <summary>
		/// Typed as Object with no default, so any image source kind can be assigned and it starts
		/// as null.
		/// </summary>
		public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
			nameof(Image), typeof(Object), typeof(LrdImageButton)
			);

		public Object Image
		{
			set { SetValue(ImageProperty, value); }
			get { return GetValue(ImageProperty); }
		}

		public static readonly DependencyProperty ButtonBorderThicknessProperty = DependencyProperty.Register(
			nameof(ButtonBorderThickness), typeof(Thickness), typeof(LrdImageButton)
			, new UIPropertyMetadata(new Thickness(0))
			);
		
		public Thickness ButtonBorderThickness
		{
			set { SetValue(ButtonBorderThicknessProperty, value); }
			get { return (Thickness)GetValue(ButtonBorderThicknessProperty); }
		}


		/// <summary>
		/// Width and height both default to 24.
		/// </summary>
		public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register(
			nameof(ImageWidth), typeof(Double), typeof(LrdImageButton)
			, new UIPropertyMetadata(24d)
			);

		public Double ImageWidth
		{
			set { SetValue(ImageWidthProperty, value); }
			get { return (Double)GetValue(ImageWidthProperty); }
		}

		public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register(
			nameof(ImageHeight), typeof(Double), typeof(LrdImageButton)
			, new UIPropertyMetadata(24d)
		);

		public Double ImageHeight
		{
			set { SetValue(ImageHeightProperty, value); }
			get { return (Double)GetValue(ImageHeightProperty); }
		}
		#endregion
		#region DependencyProperty

		public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
				nameof(Command), typeof(ICommand), typeof(LrdImageButton)
				, new UIPropertyMetadata(null));

		public ICommand Command
		{
			set { SetValue(CommandProperty, value); }
			get { return (ICommand)GetValue(CommandProperty); }
		}

		public static readonly DependencyProperty ImageMarginProperty = DependencyProperty.Register(
			nameof(ImageMargin), typeof(Thickness), typeof(LrdImageButton)
			, new UIPropertyMetadata(new Thickness(0))
		);
		
		public Thickness ImageMargin
		{
			set { SetValue(ImageMarginProperty, value); }
			get { return (Thickness)GetValue(ImageMarginProperty); }
		}

		#endregion

		#region EventHandler
		private void ClickEvent(object sender, RoutedEventArgs e)
		{
			// The inner sender and event args are passed on unchanged, and nothing happens when
			// Click has no subscribers.
			if (this.Click != null)
				this.Click(sender, e);
		}
		#endregion
	}

}
