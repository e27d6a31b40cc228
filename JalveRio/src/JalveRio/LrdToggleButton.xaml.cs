/*
 * A toggle button control whose image path, checked-image path, text, default bitmap and checked
 * state are dependency properties. Their setters also raise PropertyChanged. For Img, IsChecked
 * and CheckedImg that notice can be held back by bNotify, which the three-argument constructor
 * turns off while it fills them. The Checked and Unchecked handlers forward to this control's own
 * events unless UnEvnet is set. UnEvnet skips one forwarded event and then clears itself.
 * TextVisible and MenuIconStyle resize the two rows of ContentGrid, image above text, for
 * icon-only, text-only or both.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

namespace Days.JalveRio
{
	public partial class LrdToggleButton : UserControl, INotifyPropertyChanged
	{
		public static readonly DependencyProperty ImgProperty = DependencyProperty.Register("Img", typeof(string), typeof(LrdToggleButton));
		public static readonly DependencyProperty ImgWidthProperty = DependencyProperty.Register("ImgWidth", typeof(string), typeof(LrdToggleButton));
		public static readonly DependencyProperty ImgHeightProperty = DependencyProperty.Register("ImgHeight", typeof(string), typeof(LrdToggleButton));
		public static readonly DependencyProperty TexProperty = DependencyProperty.Register("Tex", typeof(string), typeof(LrdToggleButton));
		public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(string), typeof(LrdToggleButton));
		public static readonly DependencyProperty CheckedImgProperty = DependencyProperty.Register("CheckedImg", typeof(string), typeof(LrdToggleButton));
		public static readonly DependencyProperty DefImgProperty = DependencyProperty.Register("DefImg", typeof(BitmapFrame), typeof(LrdToggleButton));
		public static readonly DependencyProperty TextVisibleProperty = DependencyProperty.Register("TextVisible", typeof(Visibility), typeof(LrdToggleButton));

		public delegate void CheckedHandler(object sender, RoutedEventArgs e);
		public event CheckedHandler Checked;

		public delegate void UnCheckedHandler(object sender, RoutedEventArgs e);
		public event UnCheckedHandler Unchecked;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Set this to true just before a programmatic toggle to keep its Checked or Unchecked
		/// event from being forwarded. The next such handler call resets it to false.
		/// </summary>
		public bool UnEvnet = false;

		private void NotifyChanged(string prop)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(prop));
			}
		}

		/// <summary>
		/// Notifies only while bNotify is true, whereas Tex and DefImg always notify.
		/// </summary>
		public string Img
		{
			get { return (string)GetValue(ImgProperty); }
			set
			{
				SetValue(ImgProperty, value);
				if (bNotify)
				{
					NotifyChanged("Img");
				}
			}
		}

		public string ImgWidth
		{
			get { return (string)GetValue(ImgWidthProperty); }
			set { SetValue(ImgWidthProperty, value); }
		}
		public string ImgHeight
		{
			get { return (string)GetValue(ImgHeightProperty); }
			set { SetValue(ImgHeightProperty, value); }
		}

		public string Tex
		{
			get { return (string)GetValue(TexProperty); }
			set
			{
				SetValue(TexProperty, value);
				NotifyChanged("Tex");
			}
		}

		/// <summary>
		/// The checked state is held as a string; the constructor sets it to "true".
		/// </summary>
		public string IsChecked
		{
			get { return (string)GetValue(IsCheckedProperty); }
			set
			{
				SetValue(IsCheckedProperty, value);
				if (bNotify)
				{
					NotifyChanged("IsChecked");
				}

			}
		}

		public string CheckedImg
		{
			get { return (string)GetValue(CheckedImgProperty); }
			set
			{
				SetValue(CheckedImgProperty, value);
				if (bNotify)
				{
					NotifyChanged("CheckedImg");
				}
			}
		}

		public BitmapFrame DefImg
		{
			get { return (BitmapFrame)GetValue(DefImgProperty); }
			set
			{
				SetValue(DefImgProperty, value);
				NotifyChanged("DefImg");
			}
		}

		public Visibility TextVisible
		{
			get { return (Visibility)GetValue(TextVisibleProperty); }
			set
			{
				// When Collapsed, the text row gets zero star height, so the image row takes the
				// whole height. MinWidth also shrinks to 18 to fit the 18 by 18 image with no
				// margin. Otherwise the rows share height 18:17, MinWidth is 35 and the image gets
				// a 2-pixel top margin.
				if (value == Visibility.Collapsed)
				{
					ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);
					//width
					MinWidth = 18;
					TogImgBlock.Width = 18;
					TogImgBlock.Height = 18;
					TogImgBlock.Margin = new Thickness(0, 0, 0, 0);
					//height
					ContentGrid.RowDefinitions[0].Height = new GridLength(18, GridUnitType.Star);
				}
				else
				{
					ContentGrid.RowDefinitions[1].Height = new GridLength(17, GridUnitType.Star);
					MinWidth = 35;
					TogImgBlock.Width = 18;
					TogImgBlock.Height = 18;
					TogImgBlock.Margin = new Thickness(0, 2, 0, 0);
					ContentGrid.RowDefinitions[0].Height = new GridLength(18, GridUnitType.Star);
				}
				SetValue(TextVisibleProperty, value);
				NotifyChanged("TextVisible");
			}
		}

		private const double normalTextSize = 17;
		private const double nrmalImgSize = 18;
		private const double smallImgSize = 18;
		/// <summary>
		/// While false, the Img, IsChecked and CheckedImg setters raise no PropertyChanged.
		/// </summary>
		private bool bNotify = true;
		public LrdToggleButton()
		{
			InitializeComponent();
			DefImg = null;
		}

		/// <summary>
		/// Fills the image paths and sets IsChecked to "true" without notifications. Notifications
		/// are then turned back on before DefImg is set, so only DefImg raises PropertyChanged.
		/// </summary>
		public LrdToggleButton(BitmapFrame bs, string img, string img_on)
		{
			InitializeComponent();
			bNotify = false;
			Img = img;
			CheckedImg = img_on;
			IsChecked = "true";
			bNotify = true;
			DefImg = bs;
		}

		private void CheckedEvent(object sender, RoutedEventArgs e)
		{
			// The event is skipped while UnEvnet is true, and the flag is then cleared, so exactly
			// one toggle goes unreported.
			if (Checked != null && !UnEvnet)
			{
				Checked(sender, e);
			}
			if (UnEvnet)
			{
				UnEvnet = false;
			}
		}

		private void UncheckedEvent(object sender, RoutedEventArgs e)
		{
			if (Unchecked != null && !UnEvnet)
			{
				Unchecked(sender, e);
			}
			if (UnEvnet)
			{
				UnEvnet = false;
			}
		}

		public void SetContent(string path, string text)
		{
			Img = path;
			Tex = text;
		}

		public void SetImage(string path)
		{
			Img = path;
		}

		public void SetText(string text)
		{
			Tex = text;
		}

		/// <summary>
		/// Row heights are star ratios: IconAndText gives 18:17 and IconOnly gives 18:0. Any other
		/// value gives 0:17, which is text only.
		/// </summary>
		public void MenuIconStyle(MenuIconTextSelect sty = MenuIconTextSelect.IconAndText)
		{
			if (sty == MenuIconTextSelect.IconAndText)
			{
				ContentGrid.RowDefinitions[0].Height = new GridLength(18, GridUnitType.Star);
				ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Star);
			}
			else if (sty == MenuIconTextSelect.IconOnly)
			{
				ContentGrid.RowDefinitions[0].Height = new GridLength(18, GridUnitType.Star);
				ContentGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);
			}
			else
			{
				ContentGrid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Star);
				ContentGrid.RowDefinitions[1].Height = new GridLength(normalTextSize, GridUnitType.Star);
			}
		}
	}
}
