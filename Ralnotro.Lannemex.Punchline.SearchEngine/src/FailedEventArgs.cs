/*
 * Event data holding a settable list of ErrorDetail entries for a failure event.
 */
using Ralnotro.Lannemex.Punchline.Enviroment;
using System;
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    public class FailedEventArgs: EventArgs
    {
        public List<ErrorDetail> Errors { get; set; }
    }
}
