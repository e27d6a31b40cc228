/*
 * A behaviour that removes its storyboard when it completes, so the properties it animated return
 * to their base values instead of keeping the last animated ones.
 */
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Xaml.Behaviors;

namespace Atlas.Framework.Skin
{
    public class StoryboardBehaviors : Behavior<Storyboard>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Completed += AssociatedObject_Completed;
        }

        private void AssociatedObject_Completed(object sender, System.EventArgs e)
        {
            this.AssociatedObject.Remove();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Unsubscribing here releases the storyboard's hold on this behaviour.
            this.AssociatedObject.Completed -= AssociatedObject_Completed;
        }
    }
}
