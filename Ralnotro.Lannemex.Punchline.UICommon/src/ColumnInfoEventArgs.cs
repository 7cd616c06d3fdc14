/*
 * Event data carrying a single column for a column event.
 */
using System;
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ColumnInfoEventArgs : EventArgs {
        public ColumnInfo ColumnInfo { get; set; }
    }
}
