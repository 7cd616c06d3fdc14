/*
 * A templated content control that exposes a conflict message and three commands (keep local, take
 * server, close) as dependency properties, so a themed template can bind to them. Each property
 * defaults to null and has a plain CLR wrapper over GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class ConflictResolveView : ContentControl
    {
        #region Dependency Proper 

        /// <summary>
        /// The registered name must match the wrapper property's name exactly, or XAML bindings to
        /// the wrapper will not resolve.
        /// </summary>
        public static readonly DependencyProperty ConflictMessageProperty = DependencyProperty.Register("ConflictMessage", typeof(string), typeof(ConflictResolveView), new PropertyMetadata(null));
        
        public string ConflictMessage
        {
            get { return (string)GetValue(ConflictMessageProperty); }
            set { SetValue(ConflictMessageProperty, value); }
        }

        /// <summary>
        /// The name is registered with the same spelling as its wrapper, and the two must stay
        /// identical for bindings to work.
        /// </summary>
        public static readonly DependencyProperty KeepLocalCommmandProperty = DependencyProperty.Register("KeepLocalCommmand", typeof(VisualCommand), typeof(ConflictResolveView), new PropertyMetadata(null));

        public VisualCommand KeepLocalCommmand
        {
            get { return (VisualCommand)GetValue(KeepLocalCommmandProperty); }
            set { SetValue(KeepLocalCommmandProperty, value); }
        }

        public static readonly DependencyProperty TakeServerCommmandProperty = DependencyProperty.Register("TakeServerCommmand", typeof(VisualCommand), typeof(ConflictResolveView), new PropertyMetadata(null));

        public VisualCommand TakeServerCommmand
        {
            get { return (VisualCommand)GetValue(TakeServerCommmandProperty); }
            set { SetValue(TakeServerCommmandProperty, value); }
        }

        public static readonly DependencyProperty CloseCommmandProperty = DependencyProperty.Register("CloseCommmand", typeof(VisualCommand), typeof(ConflictResolveView), new PropertyMetadata(null));

        public VisualCommand CloseCommmand
        {
            get { return (VisualCommand)GetValue(CloseCommmandProperty); }
            set { SetValue(CloseCommmandProperty, value); }
        }
        #endregion

        /// <summary>
        /// Overrides the default style key so that WPF looks up this control's template in a theme
        /// style keyed by its own type rather than the ContentControl style. Without a style
        /// defined for this type, the control renders no template of its own.
        /// </summary>
        static ConflictResolveView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConflictResolveView), new FrameworkPropertyMetadata(typeof(ConflictResolveView)));
        }
    }
}
