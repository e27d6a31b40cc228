// Stand-in for Microsoft.Xaml.Behaviors.Wpf (not served by any registry here): Behavior and
// Behavior<T>, attached through Interaction.Behaviors.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : AttachedObjectBase
    {
        internal Behavior(Type associatedType) : base(associatedType) { }

        protected DependencyObject AssociatedObject => AssociatedObjectCore;

        /// <summary>Called after the behavior is attached to AssociatedObject.</summary>
        protected virtual void OnAttached() { }

        /// <summary>Called before the behavior is detached; AssociatedObject is still set.</summary>
        protected virtual void OnDetaching() { }

        internal override void OnAttachedCore() => OnAttached();
        internal override void OnDetachingCore() => OnDetaching();
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T)) { }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
