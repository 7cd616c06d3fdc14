/*
 * Carries what a listener needs to reload data: the sort descriptions, the page index and the page
 * size.
 */
using System;
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ReloadEventArgs:EventArgs
    {
        public SortDescriptionCollection SortDescriptions { get; set; }

        public int PageIndex { get; set; }

        public int PageSize { get; set; }
    }
}
