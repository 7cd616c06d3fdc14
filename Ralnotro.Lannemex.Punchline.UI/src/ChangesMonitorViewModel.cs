/*
 * Base for monitors that tell whether any field of an edited entity has changed. Subclasses define
 * the flags and call RaiseHasChangesChangedEvent, which raises PropertyChanged for HasChanges and
 * then HasChangesChanged.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 修改监视器基类：各字段的修改标记由子类定义。
    /// </summary>
    public abstract class ChangesMonitorViewModel : BaseViewModel
    {
        /// <summary>
        /// 任一修改标记变化后
        /// </summary>
        public event EventHandler HasChangesChanged;

        /// <summary>
        /// 是否有字段被修改
        /// </summary>
        public abstract bool HasChanges { get; }

        /// <summary>
        /// 被修改字段的名称，形如"Ad.Title"
        /// </summary>
        public abstract List<string> GetChangedFieldNames();

        protected void RaiseHasChangesChangedEvent()
        {
            this.OnPropertyChanged("HasChanges");
            // With no subscribers, only the property notification is raised.
            if (HasChangesChanged != null)
            {
                HasChangesChanged(this, EventArgs.Empty);
            }
        }
    }
}
