/*
 * Makes the slider track the pointer while the left button is held: a left press sets a flag, each
 * later move replays a left-button-down and captures the mouse, and a release, a non-left press or
 * Escape clears the flag and releases capture.
 */
using EvnoTo;
using System.Drawing.Drawing2D;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.ClientApplication {
	public class CustomSlider : Slider {
		
		internal bool _bLeftButtonDowned = false;
		public CustomSlider() {
			base.KeyDown += new System.Windows.Input.KeyEventHandler(CustomSlider_KeyDown);
		}
		private void CustomSlider_KeyDown(object sender, KeyEventArgs e) {
			switch(e.Key) {
				case Key.Escape :
					ReleaseManualCapture();
					break;
			}
		}
		private void ReleaseManualCapture() {
			// Acts only after a left press set the flag, so other mouse-ups or Escape do nothing.
			if(_bLeftButtonDowned) {
				_bLeftButtonDowned = false;
				base.ReleaseMouseCapture();
			}
		}
		protected override void OnPreviewMouseUp(MouseButtonEventArgs e) {
			ReleaseManualCapture();
			
			base.OnPreviewMouseUp(e);
		}
		protected override void OnPreviewMouseDown(MouseButtonEventArgs e) {
			if (e == null) { return; }
			if (e.LeftButton == MouseButtonState.Pressed) _bLeftButtonDowned = true;
			else ReleaseManualCapture();
			
			base.OnPreviewMouseDown(e); 
		}
		protected override void OnPreviewMouseMove(MouseEventArgs e) {
			if (e == null) { return; }

			if(_bLeftButtonDowned) {
				// Reuses the move's device and timestamp and is tagged as a left-button-down
				// event.
				var ev = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left) { RoutedEvent = Control.MouseLeftButtonDownEvent };
				OnPreviewMouseLeftButtonDown(ev);
				CaptureMouse();
			}
		}
	}
}
