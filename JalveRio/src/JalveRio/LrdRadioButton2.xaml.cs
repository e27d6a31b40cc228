using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Days.JalveRio
{
	/// <summary>
	/// Where the stroke of an LrdRadioButton2 is drawn: inside its bounds, or outside them.
	/// </summary>
	public enum StrokeEdgeType
	{
		/// <summary>
		/// Inside keeps the stroke border's margin at zero.
		/// </summary>
		Inside,
		/// <summary>
		/// Outside sets a negative margin equal to StrokeThickness.
		/// </summary>
		Outside,
	}

	/// <summary>
	/// A radio button drawn as a rounded box with an icon glyph (InfoText, in the control's font)
	/// and a caption (Text); the stroke takes CheckedStrokeBrush while checked, and a focus border
	/// with a soft edge shows while it has the keyboard focus. Written from its callers in Lansadex
	/// (the setting window's page buttons). IsChecked is a string ("true"/"false"), as on
	/// LrdRadioButton and GarsavelRadioButton2. Like RadioButtons in one panel, the
	/// LrdRadioButton2s that share a parent panel uncheck one another.
	/// </summary>
	public partial class LrdRadioButton2 : UserControl
	{
		/// <summary>
		/// Raised after the sibling buttons are unchecked and the stroke updated, with this control
		/// as sender.
		/// </summary>
		public event RoutedEventHandler Checked;

		/// <summary>
		/// Stored as a string; the callback reads it with bool.TryParse, so null or anything
		/// unparsable counts as unchecked.
		/// </summary>
		public static readonly DependencyProperty IsCheckedProperty =
			DependencyProperty.Register(nameof(IsChecked), typeof(string), typeof(LrdRadioButton2), new PropertyMetadata("false", OnIsCheckedChanged));

		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register(nameof(Text), typeof(string), typeof(LrdRadioButton2));

		public static readonly DependencyProperty InfoTextProperty =
			DependencyProperty.Register(nameof(InfoText), typeof(string), typeof(LrdRadioButton2));

		public static readonly DependencyProperty InfoTextForegroundColorProperty =
			DependencyProperty.Register(nameof(InfoTextForegroundColor), typeof(Brush), typeof(LrdRadioButton2), new PropertyMetadata(Brushes.Black));

		public static readonly DependencyProperty TextColorProperty =
			DependencyProperty.Register(nameof(TextColor), typeof(Brush), typeof(LrdRadioButton2), new PropertyMetadata(Brushes.Black));

		public static readonly DependencyProperty TextFontSizeProperty =
			DependencyProperty.Register(nameof(TextFontSize), typeof(double), typeof(LrdRadioButton2), new PropertyMetadata(SystemFonts.MessageFontSize));

		public static readonly DependencyProperty CornerRadius_SelfDefinitedProperty =
			DependencyProperty.Register(nameof(CornerRadius_SelfDefinited), typeof(CornerRadius), typeof(LrdRadioButton2));

		public static readonly DependencyProperty StrokeThicknessProperty =
			DependencyProperty.Register(nameof(StrokeThickness), typeof(double), typeof(LrdRadioButton2), new PropertyMetadata(1.0, OnStrokeChanged));

		public static readonly DependencyProperty StrokeEdgeTypeProperty =
			DependencyProperty.Register(nameof(StrokeEdgeType), typeof(StrokeEdgeType), typeof(LrdRadioButton2), new PropertyMetadata(StrokeEdgeType.Inside, OnStrokeChanged));

		/// <summary>
		/// With the default Transparent stroke and Gray checked stroke, only the checked button
		/// shows an outline.
		/// </summary>
		public static readonly DependencyProperty StrokeBrushProperty =
			DependencyProperty.Register(nameof(StrokeBrush), typeof(Brush), typeof(LrdRadioButton2), new PropertyMetadata(Brushes.Transparent, OnStrokeChanged));

		public static readonly DependencyProperty CheckedStrokeBrushProperty =
			DependencyProperty.Register(nameof(CheckedStrokeBrush), typeof(Brush), typeof(LrdRadioButton2), new PropertyMetadata(Brushes.Gray, OnStrokeChanged));

		/// <summary>
		/// Both focus colours are read only when focus arrives; a change made while focused shows
		/// at the next focus change.
		/// </summary>
		public static readonly DependencyProperty Colors_FocusBorder_ColorProperty =
			DependencyProperty.Register(nameof(Colors_FocusBorder_Color), typeof(Color), typeof(LrdRadioButton2), new PropertyMetadata(Colors.Black));

		public static readonly DependencyProperty Colors_BlurEffectSizeBorder_ColorProperty =
			DependencyProperty.Register(nameof(Colors_BlurEffectSizeBorder_Color), typeof(Color), typeof(LrdRadioButton2), new PropertyMetadata(Colors.Black));

		public static readonly DependencyProperty Padding2Property =
			DependencyProperty.Register(nameof(Padding2), typeof(Thickness), typeof(LrdRadioButton2));

		public string IsChecked
		{
			get { return (string)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public string InfoText
		{
			get { return (string)GetValue(InfoTextProperty); }
			set { SetValue(InfoTextProperty, value); }
		}

		public Brush InfoTextForegroundColor
		{
			get { return (Brush)GetValue(InfoTextForegroundColorProperty); }
			set { SetValue(InfoTextForegroundColorProperty, value); }
		}

		public Brush TextColor
		{
			get { return (Brush)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		public double TextFontSize
		{
			get { return (double)GetValue(TextFontSizeProperty); }
			set { SetValue(TextFontSizeProperty, value); }
		}

		public CornerRadius CornerRadius_SelfDefinited
		{
			get { return (CornerRadius)GetValue(CornerRadius_SelfDefinitedProperty); }
			set { SetValue(CornerRadius_SelfDefinitedProperty, value); }
		}

		public double StrokeThickness
		{
			get { return (double)GetValue(StrokeThicknessProperty); }
			set { SetValue(StrokeThicknessProperty, value); }
		}

		public StrokeEdgeType StrokeEdgeType
		{
			get { return (StrokeEdgeType)GetValue(StrokeEdgeTypeProperty); }
			set { SetValue(StrokeEdgeTypeProperty, value); }
		}

		public Brush StrokeBrush
		{
			get { return (Brush)GetValue(StrokeBrushProperty); }
			set { SetValue(StrokeBrushProperty, value); }
		}

		public Brush CheckedStrokeBrush
		{
			get { return (Brush)GetValue(CheckedStrokeBrushProperty); }
			set { SetValue(CheckedStrokeBrushProperty, value); }
		}

		public Color Colors_FocusBorder_Color
		{
			get { return (Color)GetValue(Colors_FocusBorder_ColorProperty); }
			set { SetValue(Colors_FocusBorder_ColorProperty, value); }
		}

		public Color Colors_BlurEffectSizeBorder_Color
		{
			get { return (Color)GetValue(Colors_BlurEffectSizeBorder_ColorProperty); }
			set { SetValue(Colors_BlurEffectSizeBorder_ColorProperty, value); }
		}

		public Thickness Padding2
		{
			get { return (Thickness)GetValue(Padding2Property); }
			set { SetValue(Padding2Property, value); }
		}

		public LrdRadioButton2()
		{
			InitializeComponent();
			// StrokeBorder exists only after InitializeComponent, so this call applies the default
			// brushes and margin, which no change callback has applied.
			UpdateStroke();
		}

		/// <summary>
		/// "true" (any case) checks the inner RadioButton, anything else unchecks it.
		/// </summary>
		private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var self = (LrdRadioButton2)d;
			// Returns early while the inner RadioButton is not yet created.
			if (self.MenuButton == null) return;
			bool.TryParse(e.NewValue as string, out bool bChecked);
			// Setting the inner button raises CheckedEvent or UncheckedEvent, which write
			// IsChecked back; the comparison stops that round trip once the states match.
			if (self.MenuButton.IsChecked != bChecked) self.MenuButton.IsChecked = bChecked;
		}

		private static void OnStrokeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((LrdRadioButton2)d).UpdateStroke();
		}

		/// <summary>
		/// The stroke takes CheckedStrokeBrush while checked. An Outside stroke is pulled out of the
		/// bounds by its own thickness.
		/// </summary>
		private void UpdateStroke()
		{
			if (StrokeBorder == null) return;
			// IsChecked on the inner button is nullable; null counts as unchecked.
			StrokeBorder.BorderBrush = MenuButton.IsChecked == true ? CheckedStrokeBrush : StrokeBrush;
			// StrokeThickness 2 with Outside gives Margin -2 on every side, so the stroke lies 2
			// units beyond the control's bounds.
			StrokeBorder.Margin = StrokeEdgeType == StrokeEdgeType.Outside ? new Thickness(-StrokeThickness) : new Thickness(0);
		}

		/// <summary>
		/// The sender passed on is this control.
		/// </summary>
		private void CheckedEvent(object sender, RoutedEventArgs e)
		{
			IsChecked = "true";
			// Only LrdRadioButton2s that are direct children of the same Panel are unchecked;
			// other parents get no grouping.
			if (Parent is Panel panel)
			{
				foreach (var other in panel.Children.OfType<LrdRadioButton2>())
				{
					if (other != this) other.IsChecked = "false";
				}
			}
			// The stroke is updated before Checked fires so handlers see the final look.
			UpdateStroke();
			Checked?.Invoke(this, e);
		}

		private void UncheckedEvent(object sender, RoutedEventArgs e)
		{
			IsChecked = "false";
			UpdateStroke();
		}

		private void FocusChangedEvent(object sender, RoutedEventArgs e)
		{
			// Tracks the inner RadioButton's keyboard focus, not this control's.
			if (MenuButton.IsKeyboardFocused)
			{
				FocusBorder.BorderBrush = new SolidColorBrush(Colors_FocusBorder_Color);
				// ShadowDepth 0 centres the blur around the border instead of offsetting it.
				FocusBorder.Effect = new DropShadowEffect { ShadowDepth = 0, BlurRadius = 4, Color = Colors_BlurEffectSizeBorder_Color };
			}
			else
			{
				FocusBorder.BorderBrush = Brushes.Transparent;
				FocusBorder.Effect = null;
			}
		}
	}
}
