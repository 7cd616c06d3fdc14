using System;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 表格行对象：包装一个实体对象并记录该行是否选中。
    /// </summary>
    public class SelectableEntityObject : BaseViewModel
    {
        private readonly BaseEntityObject _entityObject;
        private bool _isSelected;

        public SelectableEntityObject(BaseEntityObject entityObject)
        {
            _entityObject = entityObject;
        }

        /// <summary>
        /// 选中状态变化后
        /// </summary>
        public event EventHandler IsSelectedChanged;

        public BaseEntityObject EntityObject
        {
            get { return _entityObject; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                    if (IsSelectedChanged != null)
                    {
                        IsSelectedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
