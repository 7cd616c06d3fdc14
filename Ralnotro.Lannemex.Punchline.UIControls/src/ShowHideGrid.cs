/*
 * A WPF content control with dependency properties for a show/hide button's style and content, a
 * corner radius and a show flag that a theme template can bind to. The show flag defaults to true
 * and also raises PropertyChanged when it is set through its CLR property.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class ShowHideGrid : ContentControl, INotifyPropertyChanged
    {
        static ShowHideGrid()
        {
            // Makes the theme style keyed to this type the default one, so the button and its
            // bindings come from that template rather than from the base ContentControl style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ShowHideGrid), new FrameworkPropertyMetadata(typeof(ShowHideGrid)));
        }

         public static readonly DependencyProperty ShowHideButtonStyleProperty =
            DependencyProperty.Register("ShowHideButtonStyle", typeof(Style), typeof(ShowHideGrid), new PropertyMetadata(null));

        public Style ShowHideButtonStyle
        {
            get { return (Style)GetValue(ShowHideButtonStyleProperty); }
            set { SetValue(ShowHideButtonStyleProperty, value); }
        }

        public static readonly DependencyProperty ShowHideButtonContentProperty =
            DependencyProperty.Register("ShowHideButtonContent", typeof(Object), typeof(ShowHideGrid), new PropertyMetadata(null));

        public Object ShowHideButtonContent
        {
            get { return GetValue(ShowHideButtonContentProperty); }
            set { SetValue(ShowHideButtonContentProperty, value); }
        }

        public static readonly DependencyProperty IsShowProperty =
            DependencyProperty.Register("IsShow", typeof(bool), typeof(ShowHideGrid), new PropertyMetadata(true));

        private bool _isShow;
        public bool IsShow
        {
            get
            {
                // The value is read from the dependency property, so it reflects values set by
                // bindings and styles, or the registered default of true.
                return (bool)GetValue(IsShowProperty);
            }
            set
            {
                SetValue(IsShowProperty, value);
                // PropertyChanged is raised only from this setter. Bindings, styles or animations
                // that set IsShowProperty directly skip it, so listeners on the event miss those
                // changes.
                OnPropertyChanged("IsShow");
            }
        }

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ShowHideGrid), new PropertyMetadata(new CornerRadius()));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Copying the delegate to a local before the null check keeps a handler that is
            // removed on another thread between the check and the call from causing a null
            // invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
