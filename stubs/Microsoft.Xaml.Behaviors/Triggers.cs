// Stand-in for Microsoft.Xaml.Behaviors.Wpf (not served by any registry here): triggers and
// trigger actions (TriggerBase, EventTrigger, TriggerAction, TriggerAction<T>, InvokeCommandAction).
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class TriggerAction : AttachedObjectBase
    {
        internal TriggerAction(Type associatedType) : base(associatedType) { }

        protected DependencyObject AssociatedObject => AssociatedObjectCore;

        /// <summary>Runs the action; parameter is the event args of the trigger's event.</summary>
        protected abstract void Invoke(object parameter);

        /// <summary>
        /// Always invokes the action, whereas the library's TriggerAction skips the call while its
        /// IsEnabled property is false.
        /// </summary>
        internal void CallInvoke(object parameter) => Invoke(parameter);

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }

        internal override void OnAttachedCore() => OnAttached();
        internal override void OnDetachingCore() => OnDetaching();
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected TriggerAction() : base(typeof(T)) { }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    [ContentProperty("Actions")]
    public abstract class TriggerBase : AttachedObjectBase
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly(
            "Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new FrameworkPropertyMetadata());
        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        internal TriggerBase(Type associatedType) : base(associatedType)
        {
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions => (TriggerActionCollection)GetValue(ActionsProperty);

        protected DependencyObject AssociatedObject => AssociatedObjectCore;

        /// <summary>Invokes every action of this trigger with the given parameter.</summary>
        protected void InvokeActions(object parameter)
        {
            // Calls the actions directly, whereas the library's TriggerBase first raises
            // PreviewInvoke and skips every action when a handler of that event cancels.
            foreach (TriggerAction action in Actions)
                action.CallInvoke(parameter);
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }

        internal override void OnAttachedCore()
        {
            Actions.Attach(AssociatedObject);
            OnAttached();
        }

        internal override void OnDetachingCore()
        {
            OnDetaching();
            Actions.Detach();
        }
    }

    /// <summary>Invokes its actions when the named event of the associated object is raised.</summary>
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register(
            "EventName", typeof(string), typeof(EventTrigger), new FrameworkPropertyMetadata("Loaded", OnEventNameChanged));

        private EventInfo _event;
        private Delegate _handler;
        private object _source;

        public EventTrigger() : base(typeof(DependencyObject)) { }

        public EventTrigger(string eventName) : this() { EventName = eventName; }

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        private static void OnEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (EventTrigger)d;
            if (trigger.AssociatedObject == null)
                return;
            trigger.Unhook();
            trigger.Hook(trigger.AssociatedObject);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            Hook(AssociatedObject);
        }

        protected override void OnDetaching()
        {
            Unhook();
            base.OnDetaching();
        }

        protected virtual void OnEvent(EventArgs eventArgs) => InvokeActions(eventArgs);

        private void Hook(object source)
        {
            string name = EventName;
            if (source == null || string.IsNullOrEmpty(name))
                return;
            // Looks the event up on the associated object only, whereas the library's EventTrigger
            // can also listen on an element named by SourceObject or SourceName.
            EventInfo info = source.GetType().GetEvent(name);
            if (info == null)
                throw new ArgumentException("The event '" + name + "' was not found on " + source.GetType().Name + ".");
            MethodInfo method = typeof(EventTrigger).GetMethod(nameof(OnEventImpl), BindingFlags.NonPublic | BindingFlags.Instance);
            // Handlers of (object, XxxEventArgs) signature bind to OnEventImpl by contravariance.
            _handler = Delegate.CreateDelegate(info.EventHandlerType, this, method);
            info.AddEventHandler(source, _handler);
            _event = info;
            _source = source;
        }

        private void Unhook()
        {
            if (_event != null && _source != null)
                _event.RemoveEventHandler(_source, _handler);
            _event = null;
            _handler = null;
            _source = null;
        }

        private void OnEventImpl(object sender, EventArgs eventArgs) => OnEvent(eventArgs);
    }

    /// <summary>Executes a command when invoked, optionally passing the event args on.</summary>
    public sealed class InvokeCommandAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(InvokeCommandAction), null);

        public static readonly DependencyProperty PassEventArgsToCommandProperty = DependencyProperty.Register(
            "PassEventArgsToCommand", typeof(bool), typeof(InvokeCommandAction), new PropertyMetadata(false));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public bool PassEventArgsToCommand
        {
            get => (bool)GetValue(PassEventArgsToCommandProperty);
            set => SetValue(PassEventArgsToCommandProperty, value);
        }

        protected override void Invoke(object parameter)
        {
            if (AssociatedObject == null)
                return;
            ICommand command = Command;
            if (command == null)
                return;
            object commandParameter = PassEventArgsToCommand ? parameter : null;
            if (command.CanExecute(commandParameter))
                command.Execute(commandParameter);
        }
    }
}
