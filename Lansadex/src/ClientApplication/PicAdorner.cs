using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Days.ClientApplication
{
    /// <summary>
    /// Adorner that draws a copy of a detail-view thumbnail over the list, so the thumbnail can be
    /// enlarged (the view animates the child's RenderTransform ScaleX/ScaleY) without changing the
    /// row's layout. The child is a Grid of the element's size, painted with the element.
    /// </summary>
    public class PicAdorner : Adorner
    {
        private readonly Grid child;

        public PicAdorner(UIElement adornedElement, UIElement content) : base(adornedElement)
        {
            IsHitTestVisible = false;
            var size = content.RenderSize;
            child = new Grid
            {
                Width = size.Width,
                Height = size.Height,
                Background = new VisualBrush(content),
                RenderTransform = new ScaleTransform(1, 1),
                RenderTransformOrigin = new Point(0.5, 0.5),
            };
            AddVisualChild(child);
        }

        public UIElement GetChild()
        {
            return child;
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            return child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
