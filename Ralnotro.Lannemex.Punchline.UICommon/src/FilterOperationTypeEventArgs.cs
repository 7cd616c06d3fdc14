/*
 * Event data carrying the filter operation type, such as Normal or FilterTemplate.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class FilterOperationTypeEventArgs : EventArgs
    {
        public FilterOperationType FilterOperationType { get; set; }
    }
}
