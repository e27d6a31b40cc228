/*
 * Behavior that copies a UserControl's rendered height into the AttachHeight dependency property,
 * so a binding can read the control's height. It subscribes to SizeChanged when attached and
 * unsubscribes on detaching, so the handler lives only as long as the behavior is attached.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace Days.JalveRio;


internal class ActualHeightChange : Behavior<UserControl>
{
    public static readonly DependencyProperty AttachHeightProperty =
    DependencyProperty.Register(nameof(AttachHeight)
                                , typeof(double)
                                , typeof(ActualHeightChange)
                                , new PropertyMetadata(0.0));

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.SizeChanged += HeightChanged;
    }
    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.SizeChanged -= HeightChanged;
    }

    public double AttachHeight
    {
        get => (double)GetValue(AttachHeightProperty);
        set => SetValue(AttachHeightProperty , value);
    }

    private void HeightChanged(object sender , SizeChangedEventArgs e)
    {
        // Width-only resizes are ignored.
        if (!e.HeightChanged) return;

        // Skipping an equal value avoids a redundant SetValue and any binding update it would
        // cause.
        if (e.NewSize.Height != AttachHeight)
           AttachHeight = e.NewSize.Height;
    }

}
