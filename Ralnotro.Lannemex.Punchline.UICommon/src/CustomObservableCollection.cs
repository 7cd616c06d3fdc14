/*
 * An ObservableCollection that can hold back CollectionChanged events. BeginDefer raises a nesting
 * level and returns a DeferObject, and while the level is above zero each change only sets a flag.
 * When the last EndDefer brings the level back to zero, a single Reset event is raised if anything
 * changed. Disposing the DeferObject calls EndDefer, which lets a using block end the defer.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 自定义的可监控集合类，支持延迟触发集合变更通知。
    /// </summary>
    public class CustomObservableCollection<T> : ObservableCollection<T>, IDeferable
    {
        #region 字段

        private int _deferLevel = 0;
        private bool _isHasCollectionChanged = false;

        #endregion

        #region 属性

        protected int DeferLevel
        {
            get
            {
                return _deferLevel;
            }
            set
            {
                _deferLevel = value;
            }
        }

        public bool IsDeferring
        {
            get { return this.DeferLevel > 0; }
        }

        protected bool IsHasCollectionChanged
        {
            get { return _isHasCollectionChanged; }
            set { _isHasCollectionChanged = value; }
        }

        #endregion

        #region 方法

        public DeferObject BeginDefer()
        {
            this.DeferLevel++;

            DeferObject defer = new DeferObject(this);
            return defer;
        }

        public void EndDefer()
        {
            // Nested defers count: Begin, Begin, End leaves level 1 and raises nothing; the final
            // End reaches 0 and triggers the flush.
            this.DeferLevel--;

            if (this.DeferLevel == 0)
            {
                this.OnNoMoreDefer();
            }
        }

        private void OnNoMoreDefer()
        {
            if (this.IsHasCollectionChanged)
            {
                // Example: three Adds inside one defer produce one Reset instead of three Add
                // events. Clearing the flag afterwards means a later defer with no changes raises
                // nothing.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                this.IsHasCollectionChanged = false;
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Only CollectionChanged is held back; the Count and Item[] PropertyChanged
            // notifications raised by the base class still go out at once.
            if (this.IsDeferring)
            {
                this.IsHasCollectionChanged = true;
            }
            else
            {
                base.OnCollectionChanged(e);
            }
        }

        #endregion
    }

    /// <summary>
    /// 自定义析构补充对象，获取在Using代码块执行完成后，被关联的对象的EndDefer方法被自动执行。
    /// </summary>
    public class DeferObject : IDisposable
    {
        #region 字段

        private IDeferable _deferable;
        #endregion

        #region 构造函数

        public DeferObject(IDeferable deferable)
        {
            _deferable = deferable;
        }

        #endregion

        #region 方法

        public void Dispose()
        {
            // Nulling the reference turns a second Dispose into a no-op, so EndDefer runs at most
            // once per DeferObject.
            if (_deferable != null)
            {
                _deferable.EndDefer();
                _deferable = null;
            }
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
