/*
 * Base for editors whose value is edited as one multiline string; it routes every Text change to
 * an overridable instance hook.
 */
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public abstract class TextPropertyEditor : BaseComplexPropertyEditor
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(TextPropertyEditor),
            new PropertyMetadata(null, OnTextChanged));

        /// <summary>
        /// WPF calls this only when Text changes to a different value; it forwards the change to
        /// the instance so derived editors can revalidate by overriding OnTextChanged.
        /// </summary>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p=d as TextPropertyEditor;
            if (p!=null)
            {
                p.OnTextChanged();
            }
        }

        /// <summary>
        /// Empty by default; the overrides call base first and then refresh the confirm command.
        /// </summary>
        protected virtual void OnTextChanged()
        {
            
        }

        /// <summary>
        /// 多行文本
        /// </summary>
        public string Text
        {
            get
            {
                return (string)this.GetValue(TextProperty);
            }
            set
            {
                this.SetValue(TextProperty, value);
            }
        }
    }
}
