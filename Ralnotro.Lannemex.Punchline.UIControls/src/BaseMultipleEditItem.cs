/*
 * Keeps a pending value beside a committed one that subclasses hold. Every InstantValue assignment
 * raises PropertyChanged and then calls the OnInstantValueChanged hook, where an override can
 * recompute HasChanges. Cancel goes through the virtual OnCancel, whose base only clears
 * HasChanges, so putting the pending value back is left to an override. Header is a dependency
 * property, while InstantValue and HasChanges notify through the class's own PropertyChanged
 * event.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 多记录编辑项的基类：已提交的值由派生类保存，InstantValue 保存待确认的值，
    /// ConfirmChange 提交，OnCancel 放弃；HasChanges 表示待确认的值与已提交的值不同。
    /// </summary>
    public abstract class BaseMultipleEditItem : Control, INotifyPropertyChanged
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(BaseMultipleEditItem), new PropertyMetadata(null));

        /// <summary>
        /// 编辑项的标题
        /// </summary>
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        private object _instantValue;
        /// <summary>
        /// 待确认的值
        /// </summary>
        public object InstantValue
        {
            get { return _instantValue; }
            set
            {
                // The field is written before the notification and the hook run, so both see the
                // new value. They run on every assignment, even one that repeats the current
                // value.
                _instantValue = value;
                OnPropertyChanged("InstantValue");
                OnInstantValueChanged();
            }
        }

        private bool _hasChanges;
        public bool HasChanges
        {
            get { return _hasChanges; }
            set
            {
                // Notifies only on a real change, so setting false twice raises at most one event.
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    OnPropertyChanged("HasChanges");
                }
            }
        }

        /// <summary>
        /// 提交待确认的值
        /// </summary>
        public abstract void ConfirmChange();

        /// <summary>
        /// 放弃待确认的值
        /// </summary>
        public void Cancel()
        {
            OnCancel();
        }

        protected virtual void OnCancel()
        {
            HasChanges = false;
        }

        protected virtual void OnInstantValueChanged()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
