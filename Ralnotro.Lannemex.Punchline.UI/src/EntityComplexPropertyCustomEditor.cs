/*
 * Abstract base for custom editors of complex entity properties. Subclasses implement Edit and
 * ConfirmChanges and call RaiseEditCompletedEvent to report the old and new value to EditCompleted
 * subscribers.
 */
using System;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class EntityComplexPropertyCustomEditor : ICustomEditor
    {
        public abstract void Edit(object objectValue, object propertyValue);
        public abstract void ConfirmChanges(object objectValue, object propertyValue);


        #region ICustomEditor Members

        public event EventHandler<CustomEditCompletedEventArgs> EditCompleted;

        bool _isReadonly = false;

        public bool IsReadonly
        {
            get
            {
                return _isReadonly;
            }
            set
            {
                _isReadonly = value;
            }
        }
        #endregion

        /// <summary>
        /// When IsReadonly is true, nothing is raised, so subscribers never see edits made while
        /// the editor is read-only.
        /// </summary>
        protected void RaiseEditCompletedEvent(object oldValue, object newValue)
        {
            if (!this.IsReadonly)
            {
                if (EditCompleted != null)
                {
                    EditCompleted(this, new CustomEditCompletedEventArgs() { OldValue = oldValue, NewValue = newValue });
                }
            }

        }


    }
}
