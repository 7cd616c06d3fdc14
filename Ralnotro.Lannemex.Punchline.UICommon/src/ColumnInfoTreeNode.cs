/*
 * Node in a parent-linked chain that carries filter notices upward. OnFilter raises this node's
 * Filtered event and then calls OnFilter on the parent, so every ancestor up to the root raises
 * Filtered in turn.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ColumnInfoTreeNode
    {
        private EventHandler filteredEventHandler;

        public event EventHandler Filtered
        {
            add { filteredEventHandler = (EventHandler) Delegate.Combine(filteredEventHandler, value); }
            remove { filteredEventHandler = (EventHandler) Delegate.Remove(filteredEventHandler, value); }
        }

        private void RaiseFilteredEvent()
        {
            if (filteredEventHandler != null)
            {
                filteredEventHandler(this, EventArgs.Empty);
            }
        }

        public void OnFilter()
        {
            RaiseFilteredEvent();
            if (ParentNode != null)
            {
                ParentNode.OnFilter();
            }
        }
        
        public ColumnInfoTreeNode ParentNode { get; set; }
    }
}
