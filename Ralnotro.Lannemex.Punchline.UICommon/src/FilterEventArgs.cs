/*
 * Event data carrying one filter group for a filter event.
 */
using System;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class FilterEventArgs : EventArgs
    {
        public FilterGroup FilterGroup { get; set; }
    }
}
