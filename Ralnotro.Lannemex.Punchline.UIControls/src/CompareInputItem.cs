/*
 * Base for a WPF control that edits the value side of one comparison. Value holds the entered
 * value and raises PropertyChanged. ValueType is a dependency property that subclasses pass to
 * their validation. Subclasses implement ValidateInput and the three IEditableObject methods,
 * sharing the protected IsEditing flag so that BeginEdit takes its snapshot once and EndEdit or
 * CancelEdit act only after it.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.UICommon;
using ValueType = Ralnotro.Lannemex.Punchline.UICommon.ValueType;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public abstract class CompareInputItem : Control, INotifyPropertyChanged, IEditableObject
    {
        private object _value;
        public virtual object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Notifies only when the stored reference changes, so assigning the same object
                // again raises nothing.
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public static readonly DependencyProperty ValueTypeProperty =
DependencyProperty.Register(
  "ValueType",
  typeof(ValueType),
  typeof(CompareInputItem),
  new PropertyMetadata(default(ValueType)));

        public ValueType ValueType
        {
            get { return (ValueType)GetValue(ValueTypeProperty); }
            set { SetValue(ValueTypeProperty, value); }
        }

        public abstract bool ValidateInput(out string errorMessage);

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected bool IsEditing;

        public abstract void BeginEdit();

        public abstract void EndEdit();

        public abstract void CancelEdit();
    }
}
