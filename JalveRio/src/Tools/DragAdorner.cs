using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Days.Tools
{
    /// <summary>
    /// Drag ghost: a half-transparent picture of the dragged element drawn on the owner's adorner
    /// layer. LeftOffset/TopOffset are the cursor position in the owner; the picture keeps the
    /// distance to the cursor that the press point had inside the element, moved further by
    /// ArrangeOffset. ShadowDepth gives the ghost a drop shadow at that depth (negative values
    /// put it on the other side); it may be set from any thread.
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly UIElement _ghost;
        private readonly Point _dragPos;
        private readonly DropShadowEffect _shadow = new DropShadowEffect { BlurRadius = 10, Opacity = 0.5, ShadowDepth = 0 };
        private double _left;
        private double _top;
        private Point _arrangeOffset;
        private double _shadowDepth;

        public DragAdorner(UIElement owner, UIElement adornElement, double opacity, Point dragPos, string text)
            : base(owner)
        {
            Owner = owner;
            _dragPos = dragPos;
            var size = adornElement.RenderSize;
            var ghost = new System.Windows.Shapes.Rectangle
            {
                Width = size.Width,
                Height = size.Height,
                Fill = new VisualBrush(adornElement) { Opacity = opacity },
                IsHitTestVisible = false,
                ToolTip = string.IsNullOrEmpty(text) ? null : text,
            };
            _ghost = ghost;
            IsHitTestVisible = false;
            AddVisualChild(_ghost);
        }

        public UIElement Owner { get; }

        public double LeftOffset
        {
            get => _left;
            set { _left = value - _dragPos.X; UpdatePosition(); }
        }

        public double TopOffset
        {
            get => _top;
            set { _top = value - _dragPos.Y; UpdatePosition(); }
        }

        /// <summary>
        /// Extra shift of the ghost, added to the cursor-based position.
        /// </summary>
        public Point ArrangeOffset
        {
            get => _arrangeOffset;
            set { _arrangeOffset = value; UpdatePosition(); }
        }

        public double ShadowDepth
        {
            get => _shadowDepth;
            set
            {
                _shadowDepth = value;
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    _ghost.Effect = _shadow;
                    _shadow.ShadowDepth = System.Math.Abs(value);
                    _shadow.Direction = value < 0 ? 135 : 315;
                }));
            }
        }

        private void UpdatePosition()
        {
            (Parent as AdornerLayer)?.Update(AdornedElement);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _ghost;

        protected override Size MeasureOverride(Size constraint)
        {
            _ghost.Measure(constraint);
            return _ghost.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _ghost.Arrange(new Rect(_ghost.DesiredSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_left + _arrangeOffset.X, _top + _arrangeOffset.Y));
            return result;
        }
    }
}
