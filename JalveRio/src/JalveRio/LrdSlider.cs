/*
 * A Slider that keeps the default Slider look and reports thumb drags and value changes to outside
 * code. IsDrag is true from the start of a thumb drag until its DragCompleted handlers have run.
 * Each value change is passed to the lValueChanged delegate together with that flag, so a listener
 * can tell drag-driven changes from clicks or keys.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Days.JalveRio
{
	public class LrdSlider : Slider
	{
		public LrdSlider()
		{
			// Makes WPF look up the built-in Slider style and template instead of one keyed to
			// LrdSlider.
			DefaultStyleKey = typeof(Slider);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
		}


		public delegate void OnDragStarted(object sender, DragStartedEventArgs e);
		public delegate void OnDragCompleted(object sender, DragCompletedEventArgs e);
		public delegate void OnDragDelta(object sernder, DragDeltaEventArgs e);

		private bool Dragging;

		public bool IsDrag
		{
			get
			{
				return Dragging;
			}

			private set
			{
				Dragging = value;
			}
		}

		public event OnDragStarted DragStarted;
		public event OnDragCompleted DragCompleted;
		public event OnDragDelta DragDelta;

		public delegate void ValueChangedHandler(double d, bool bIsDrag);
		public ValueChangedHandler lValueChanged;

		protected override void OnThumbDragStarted(DragStartedEventArgs e)
		{
			// Set before the handlers and the base call, so value changes made during the drag
			// report true.
			Dragging = true;
			if (DragStarted != null)
			{
				DragStarted(this, e);
			}

			base.OnThumbDragStarted(e);
		}

		protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
		{
			if (DragCompleted != null)
			{
				DragCompleted(this, e);
			}

			// Cleared only after DragCompleted handlers ran, so they still read IsDrag as true.
			Dragging = false;
			base.OnThumbDragCompleted(e);
		}

		protected override void OnThumbDragDelta(DragDeltaEventArgs e)
		{
			if (DragDelta != null)
			{
				DragDelta(this, e);
			}

			base.OnThumbDragDelta(e);
		}

		protected override void OnValueChanged(double oldValue, double newValue)
		{
			if (this.lValueChanged != null)
			{
				this.lValueChanged(newValue, this.IsDrag);
			}

			base.OnValueChanged(oldValue, newValue);
		}
	}
}
