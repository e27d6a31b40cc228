/*
 * Adds drag-rectangle selection to a ListBox whose items are laid out by a
 * GarsavelVirtualizingTilePanelEx. ItemsSelectBox finds the list's ScrollContentPresenter and
 * places a dragSelectAdorner on it to draw the rectangle. It hands each rectangle to an
 * ItemsControlSelector, which changes the selection. A press inside the presenter records the
 * start point and captures the mouse, moves beyond the system drag distance redraw and reselect,
 * and the release clears everything. The mouse handlers are attached while the list is loaded and
 * detached when it unloads, and OffsetChanged lets the owner shift the start point when the list
 * scrolls during a drag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using Days.Tools;
using Days.JalveRio;
using System.Windows.Documents;

namespace Days.ClientApplication
{
    /// <summary>
    /// Being a DependencyObject lets Enabled be kept as a dependency property value on the instance
    /// itself; each instance serves the one ListBox given to its constructor.
    /// </summary>
    public sealed class ItemsSelectBox : DependencyObject
    {
        /// <summary>
        /// Defaults to false, so drag selection is off until Enabled is set true; while it is
        /// false, mouse moves reset the drag points instead of tracking them.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ItemsSelectBox), new UIPropertyMetadata(false));

        public bool Enabled
        {
            get
            {
                return (bool)GetValue(EnabledProperty);
            }
            set
            {
                SetValue(EnabledProperty, value);
                // Turning the feature off mid-drag hides the rectangle and clears both points at
                // once rather than waiting for the button release.
                if (!value)
                {
                    this.StopSelection();
                }
            }
        }

        /// <summary>
        /// A zero Point is the "no drag" marker that OffsetChanged and ListBox_MouseMove test
        /// against, so resetting both points here ends any drag.
        /// </summary>
        private void StopSelection()
        {
            this.adorner.IsEnabled = false;
            this.startPos = new Point();
            this.endPos = new Point();
            this.adorner.DragArea = new Rect();
        }

        private ListBox listBox;
        private ItemsControlSelector selector;
        private dragSelectAdorner adorner;
        private ScrollContentPresenter scrollContent;
        /// <summary>
        /// Start and end of the drag in ScrollContentPresenter coordinates; default(Point) means no
        /// drag is in progress.
        /// </summary>
        private Point startPos;
        private Point endPos;
        private GarsavelVirtualizingTilePanelEx wp;

        public ItemsSelectBox(ListBox box, GarsavelVirtualizingTilePanelEx _wp)
        {
            this.listBox = box;
            this.wp = _wp;

            // If the list's visual tree has no presenter yet, no adorner or selector is created
            // and Register refuses to attach the mouse handlers.
            this.scrollContent = VirtualTreeTools.FindVisualChild<ScrollContentPresenter>(box);

            if (scrollContent != null)
            {
                this.adorner = new dragSelectAdorner(scrollContent);
                this.scrollContent.AdornerLayer.Add(this.adorner);
                this.adorner.IsEnabled = false;

                this.selector = new ItemsControlSelector(this.listBox, this.wp, this.listBox);
                // While a drag is active, bring-into-view requests are marked handled, so
                // selecting an item does not scroll the list under the pointer.
                this.scrollContent.RequestBringIntoView += new RequestBringIntoViewEventHandler((s, e) =>
                {
                    e.Handled = this.adorner.IsEnabled;
                });
            }
            // Attaches at once because the list may already be loaded; Loaded and Unloaded then
            // re-attach and detach as the list enters and leaves the tree.
            this.Register(true);
            this.listBox.Loaded += ListBox_Loaded;
            this.listBox.Unloaded += ListBox_Unloaded;
        }

        private void ListBox_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Register(false);
        }

        private void ListBox_Loaded(object sender, RoutedEventArgs e)
        {
            this.Register(true);
        }


        private bool _bRegisterd = false;

        /// <summary>
        /// _bRegisterd records the current state, so repeated Loaded events never add the handlers
        /// twice; removal with a new delegate instance works because delegates compare by target
        /// and method.
        /// </summary>
        private void Register(bool bRegister)
        {
            if (this._bRegisterd == bRegister) { return; }
            if (bRegister && this.scrollContent == null) { return; }
            this._bRegisterd = bRegister;
            if (bRegister)
            {
                this.listBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.ListBox_PreviewMouseLeftButtonDown);
                this.listBox.MouseLeftButtonUp += new MouseButtonEventHandler(this.ListBox_MouseLeftButtonUp);
                this.listBox.MouseMove += new MouseEventHandler(this.ListBox_MouseMove);
            }
            else
            {
                this.listBox.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(this.ListBox_PreviewMouseLeftButtonDown);
                this.listBox.MouseLeftButtonUp -= new MouseButtonEventHandler(this.ListBox_MouseLeftButtonUp);
                this.listBox.MouseMove -= new MouseEventHandler(this.ListBox_MouseMove);
            }
        }

        /// <summary>
        /// Normalises the two corners into a rectangle with non-negative size whatever the drag
        /// direction. Example: start (100,80) and end (40,120) give x 40, y 80, width 60, height
        /// 40. The same rectangle goes to the adorner for drawing and to the selector.
        /// </summary>
        private void UpdateSelection()
        {
            Point point = this.startPos;
            Point point2 = this.endPos;
            double x = Math.Min(point.X, point2.X);
            double y = Math.Min(point.Y, point2.Y);
            double width = Math.Abs(point2.X - point.X);
            double height = Math.Abs(point2.Y - point.Y);
            Rect rect = new Rect(x, y, width, height);
            this.adorner.DragArea = rect;
            this.selector.UpdateSelection(new Rect(rect.TopLeft, rect.BottomRight));
        }

        /// <summary>
        /// Acts only while the left button is down and a drag has started. Moving the start point
        /// up by off keeps it over the same content, e.g. a start Y of 200 with off 50 becomes 150,
        /// so the rectangle stretches over what scrolled away.
        /// </summary>
        public void OffsetChanged(double off)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (this.startPos != default(Point))
                {
                    this.startPos.Offset(0, -off);

                    this.selector.Scroll(off);

                    this.UpdateSelection();
                }
            }
        }

        /// <summary>
        /// The release ends any drag: the rectangle is hidden, the selector is reset and the
        /// capture taken on press is freed.
        /// </summary>
        private void ListBox_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            this.StopSelection();
            this.selector.Reset();
            e.MouseDevice.Capture(null);
        }

        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Stylus input is ignored here and in the press handler, so only mouse drags select.
            if (e.StylusDevice != null) { return; }

            if (Enabled)
            {
                this.endPos = e.GetPosition(this.scrollContent);
            }
            else
            {
                // When disabled, the first move clears leftover points and still marks the event
                // handled; later moves return early because the points are already zero.
                if (this.endPos != default(Point))
                {
                    this.endPos = new Point();
                    this.startPos = new Point();
                }
                else { return; }
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (this.startPos != default(Point))
                {
                    // The selection updates only once the pointer has moved beyond the system drag
                    // threshold on either axis, so a plain click does not select by rectangle.
                    if (Math.Abs(this.endPos.X - this.startPos.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(this.endPos.Y - this.startPos.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        this.UpdateSelection();
                    }
                }
            }
            // Moves that reach this point are marked handled, so they do not go on to the list's
            // own handlers.
            e.Handled = true;
        }

        internal void ListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.StylusDevice != null) { return; }

            // Presses on images, with no source, or on a check box's template border are left to
            // the list, so those parts keep their normal click behaviour.
            if (e.OriginalSource is Image) { return; }

            // --Listboxを押したくないところは、ここで対処する。
            if (e.OriginalSource == null)
            {
                return;
            }

            var _temp = e.OriginalSource as Border;
            if (_temp?.TemplatedParent is CheckBox)
            {
                return;
            }
            // --

            Point pos = e.GetPosition(this.scrollContent);

            // Only presses inside the presenter's visible area start a drag, so clicks outside it
            // keep their normal effect.
            if (pos.X >= 0 && pos.X < this.scrollContent.ActualWidth &&
                pos.Y >= 0 && pos.Y < this.scrollContent.ActualHeight)
            {
                this.startPos = pos;
                this.endPos = pos;

                // Without Ctrl or Shift the existing selection is cleared first; with either held
                // it is kept.
                if ((Keyboard.Modifiers & ModifierKeys.Control) == 0 && (Keyboard.Modifiers & ModifierKeys.Shift) == 0)
                {
                    this.listBox.SelectedIndex = -1;
                }

                this.selector.Reset();
                // SubTree capture keeps moves and the release arriving while the pointer is
                // outside the presenter.
                e.MouseDevice.Capture(this.scrollContent, CaptureMode.SubTree);
                this.adorner.IsEnabled = true;
            }
        }
    }

    /// <summary>
    /// Draws the drag rectangle over the adorned presenter. It renders only while IsEnabled is
    /// true, and both a new DragArea and an IsEnabled change force a redraw.
    /// </summary>
    public class dragSelectAdorner : Adorner
    {
        private Rect rec;

        public Rect DragArea
        {
            get
            {
                return this.rec;
            }
            set
            {
                this.rec = value;
                this.InvalidateVisual();
            }
        }

        public dragSelectAdorner(UIElement element) : base(element)
        {
            this.IsEnabledChanged += (sender, e) => { this.InvalidateVisual(); };
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (this.IsEnabled)
            {
                SolidColorBrush br = new SolidColorBrush(Color.FromArgb(0x2F, 0x63, 0x24, 0x66));
                // The outline brush is looked up by resource key on each render; if no such
                // resource is found, the pen has no brush and only the fill shows.
                Brush resbr = this.TryFindResource("br_gv_logo_fill") as Brush;

                // The opacity is applied on top of the colour's own alpha.
                br.Opacity = 0.70;
                drawingContext.DrawRectangle(br, new Pen(resbr, 1.0), this.DragArea);
            }
        }
    }
}
