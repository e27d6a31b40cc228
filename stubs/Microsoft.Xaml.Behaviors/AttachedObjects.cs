// Stand-in for Microsoft.Xaml.Behaviors.Wpf (not served by any registry here): the attachable
// objects (behaviors, triggers, trigger actions) and the collections that attach them.
// Written from the callers in GalsaVia, JalveRio and Lansadex; only the members they use.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>An object that can be attached to one DependencyObject at a time.</summary>
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }
        void Attach(DependencyObject dependencyObject);
        void Detach();
    }

    /// <summary>Names the type a behavior or action may be attached to (informational).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class TypeConstraintAttribute : Attribute
    {
        public TypeConstraintAttribute(Type constraint) { Constraint = constraint; }
        public Type Constraint { get; }
    }

    /// <summary>Base of the attachable objects: keeps the associated object and checks its type.</summary>
    public abstract class AttachedObjectBase : Animatable, IAttachedObject
    {
        private readonly Type _associatedType;
        private DependencyObject _associatedObject;

        internal AttachedObjectBase(Type associatedType) { _associatedType = associatedType; }

        protected Type AssociatedType => _associatedType;

        DependencyObject IAttachedObject.AssociatedObject => _associatedObject;
        internal DependencyObject AssociatedObjectCore => _associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
                return;
            if (_associatedObject != null)
                throw new InvalidOperationException(GetType().Name + " is already attached to another object.");
            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException(GetType().Name + " cannot be attached to " + dependencyObject.GetType().Name + "; it needs " + _associatedType.Name + ".");
            WritePreamble();
            _associatedObject = dependencyObject;
            WritePostscript();
            OnAttachedCore();
        }

        public void Detach()
        {
            if (_associatedObject == null)
                return;
            OnDetachingCore();
            WritePreamble();
            _associatedObject = null;
            WritePostscript();
        }

        internal abstract void OnAttachedCore();
        internal abstract void OnDetachingCore();

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    /// <summary>A collection that attaches its items to the object it is attached to.</summary>
    public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject
        where T : DependencyObject, IAttachedObject
    {
        private DependencyObject _associatedObject;

        internal AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject => _associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
                return;
            if (_associatedObject != null)
                throw new InvalidOperationException("The collection is already attached to another object.");
            _associatedObject = dependencyObject;
            foreach (T item in this)
                item.Attach(dependencyObject);
        }

        public void Detach()
        {
            foreach (T item in this)
                item.Detach();
            _associatedObject = null;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (T item in e.OldItems)
                    item.Detach();
            // Clear raises Reset with no old items, so items removed that way stay attached in
            // this stub, whereas the library keeps a snapshot of its items and detaches each of
            // them on Reset.
            if (e.Action == NotifyCollectionChangedAction.Reset)
                return;
            if (e.NewItems != null && _associatedObject != null)
                foreach (T item in e.NewItems)
                    item.Attach(_associatedObject);
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior> { }
    public sealed class TriggerCollection : AttachableCollection<TriggerBase> { }
    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction> { }
}
