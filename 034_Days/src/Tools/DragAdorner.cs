using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Days.Tools
{
    /// <summary>
    /// Drag ghost: a half-transparent picture of the dragged element drawn on the owner's adorner
    /// layer. LeftOffset/TopOffset are the cursor position in the owner; the picture keeps the
    /// distance to the cursor that the press point had inside the element.
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly UIElement _ghost;
        private readonly Point _dragPos;
        private double _left;
        private double _top;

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
            result.Children.Add(new TranslateTransform(_left, _top));
            return result;
        }
    }
}
