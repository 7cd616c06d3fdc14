/*
 * Event data for a finished entity import, pairing an ImportResult with an Exception that handlers
 * can read.
 */
using System;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class EntityImportCompletedEventArgs : EventArgs
    {
        public ImportResult ImportResult { get; set; }
        public Exception Error { get; set; }
    }
}
