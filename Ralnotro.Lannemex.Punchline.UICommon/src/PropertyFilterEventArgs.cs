/*
 * Event data carrying one filter group under the name Filter.
 */
using System;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class PropertyFilterEventArgs : EventArgs
    {
        public FilterGroup Filter { get; set; }
    }
}
