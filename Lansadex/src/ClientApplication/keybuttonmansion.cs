/*
 * Provides WPF helpers for XAML interaction triggers and behaviors. Two trigger actions run a
 * bound ICommand: one passes a single bound parameter, the other passes two bound parameters
 * together as a tuple. A behavior class for buttons contains a handler that scrolls a list box to
 * a given item. A key and modifier record supports matching shortcut bindings, and a small view
 * model holds text and a focus flag. The types share no state; each action reads its own
 * dependency properties on the instance the trigger invokes.
 */
using Days.LrdUtility;
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Days.ClientApplication
{
    /// <summary>The ListBoxScrollWhenAdd class.</summary>
    [TypeConstraint(typeof(System.Windows.Controls.Button))]
    internal class ListBoxScrollWhenAdd : Behavior<System.Windows.Controls.Button>
    {

        protected override void OnAttached()
        {
            base.OnAttached();
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        /// <summary>
        /// The signature fits a dependency property change callback. d must be a ListBox, and
        /// e.NewValue is the item scrolled into view, such as a newly added entry.
        /// </summary>
        private static void DoScroll(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { var listBox = d as ListBox; listBox.ScrollIntoView(e.NewValue); }
    }//ListBoxScrollWhenAdd : Behavior<System.Windows.Controls.Button>

    /// <summary>The CommandWithCommandParam2 class.</summary>
    public class CommandWithCommandParam2 : TriggerAction<System.Windows.DependencyObject>
    {
        /// <summary>
        /// The trigger's own parameter is ignored. Item1 of the tuple is CommandParameter and Item2
        /// is CommandParameter2, so a command bound here must unpack that tuple rather than expect
        /// either value directly. Nothing runs while the action is detached or when no command is
        /// bound.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            if (this.AssociatedObject != null)
            {
                ICommand command = this.CommandwArgs();
                
                // CanExecute is asked with the same value that is later passed to Execute.
                var args = new Tuple<object,object>(this.CommandParameter ,this.CommandParameter2);
                if (command != null && command.CanExecute(args))
                {
                    command.Execute(args);
                }
            }
        }

        /// <summary>
        /// Returns the bound Command, or null when none is set; Invoke treats null as nothing to
        /// run.
        /// </summary>
        private ICommand CommandwArgs()
        {
            ICommand ret = null;

            if (this.Command != null)
            {
                return this.Command;
            }

            return ret;
        }

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Registered against this owner type, so the same property name registered by
        /// CommandWithCommandParam does not clash.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandWithCommandParam2), new UIPropertyMetadata(null));

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public object CommandParameter2
        {
            get { return GetValue(CommandParameter2Property); }
            set { SetValue(CommandParameter2Property, value); }
        }

        public static readonly DependencyProperty CommandParameterProperty =
           DependencyProperty.Register("CommandParameter", typeof(object), typeof(CommandWithCommandParam2), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameter2Property =
          DependencyProperty.Register("CommandParameter2", typeof(object), typeof(CommandWithCommandParam2), new PropertyMetadata(null));
    }

    /// <summary>The CommandWithCommandParam class.</summary>
    public class CommandWithCommandParam : TriggerAction<System.Windows.DependencyObject>
    {
        /// <summary>
        /// Unlike the two-parameter action, the command receives CommandParameter itself rather
        /// than a tuple. The trigger's parameter is ignored here as well.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            if (this.AssociatedObject != null)
            {
                ICommand command = this.CommandwArgs();

                if (command != null && command.CanExecute(this.CommandParameter))
                {
                    // Execute gets the bound CommandParameter, the same value CanExecute above
                    // was asked with.
                    command.Execute(this.CommandParameter);
                }
            }
        }

        private ICommand CommandwArgs()
        {
            ICommand ret = null;

            if (this.Command != null)
            {
                return this.Command;
            }

            return ret;
        }

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandWithCommandParam), new UIPropertyMetadata(null));

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public static readonly DependencyProperty CommandParameterProperty =
           DependencyProperty.Register("CommandParameter", typeof(object), typeof(CommandWithCommandParam), new PropertyMetadata(null));
    }
    //======================================================================
    public struct KeyBindingInfo // key 정보 기반 단축키처리를 직접 구현
    {
        // don't make constructor public for copy.
        internal KeyBindingInfo(ICommand cmd = null, Key k = Key.None, ModifierKeys mods = ModifierKeys.None) { command = cmd; key = k; modifiers = mods; }

        /// <summary>
        /// The command this binding would run; IsSameBind never compares it.
        /// </summary>
        internal ICommand command;
        internal Key key;
        internal ModifierKeys modifiers;

        /// <summary>
        /// Two bindings match only when both have a real key and share the same key and the exact
        /// same modifier set. For example, Ctrl+S against Ctrl+S with different commands gives
        /// true, and Ctrl+S against Ctrl+Shift+S gives false. None against None gives false, so
        /// unbound entries never count as duplicates.
        /// </summary>
        internal bool IsSameBind(KeyBindingInfo info)
        {
            if (key == Key.None || info.key == Key.None) return false; //not bind

            return key == info.key && modifiers == info.modifiers;
        }
    }//KeyBindingInfo

    //======================================================================

    /// <summary>The TextContainer class.</summary>
    public class TextContainer : ViewModelsBase
    {
        public bool IsFocused
        {
            get { return _IsFocused; }
            // Calls OnPropertyChanged only when the value actually changes, so assigning the same
            // focus state twice raises nothing. Value, by contrast, is a plain auto-property and
            // never signals its changes.
            set { if (!(_IsFocused == value)) { _IsFocused = value; OnPropertyChanged("IsFocused"); } }
        }

        //================================================================
        public string Value { get; set; } = string.Empty;
        bool _IsFocused = false;
    }
}
