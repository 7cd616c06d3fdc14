/*
 * Base for behaviors that run a bound ICommand when Return is pressed in an input control. The
 * change callbacks of the EnterCommand and EnterCommandParameter dependency properties call the
 * abstract InitBinding, and so does OnAttached. A subclass can therefore build its key binding
 * whenever the command, its parameter or the attached control is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public abstract class InputEnterBehavior<T> : Behavior<T> where T : DependencyObject
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each T registers its own
        /// EnterCommand property with InputEnterBehavior&lt;T&gt; as owner, and no
        /// duplicate-registration error arises.
        /// </summary>
        public static readonly DependencyProperty EnterCommandProperty = DependencyProperty.Register("EnterCommand", typeof (ICommand), typeof (InputEnterBehavior<T>),
                new PropertyMetadata(null, OnEnterCommandChanged));

        public static readonly DependencyProperty EnterCommandParameterProperty = DependencyProperty.Register("EnterCommandParameter", typeof (object), typeof (InputEnterBehavior<T>),
                new PropertyMetadata(null, OnEnterCommandParameterChanged));

        public object EnterCommandParameter
        {
            get { return GetValue(EnterCommandParameterProperty); }
            set { SetValue(EnterCommandParameterProperty, value); }
        }

        public ICommand EnterCommand
        {
            get { return (ICommand)GetValue(EnterCommandProperty); }
            set { SetValue(EnterCommandProperty, value); }
        }

       
        
        /// <summary>
        /// Can run before the behavior is attached, while AssociatedObject is still null, so
        /// InitBinding implementations must allow for that.
        /// </summary>
        private static void OnEnterCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InputEnterBehavior<T> behavior = d as InputEnterBehavior<T>;
            if (behavior != null)
            {
                behavior.InitBinding();
            }
        }

        private static void OnEnterCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InputEnterBehavior<T> behavior = d as InputEnterBehavior<T>;
            if (behavior != null)
            {
                behavior.InitBinding();
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            InitBinding();
        }

        protected abstract void InitBinding();
    }
}
