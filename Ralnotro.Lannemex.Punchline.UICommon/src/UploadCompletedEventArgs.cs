/*
 * Event data that hands the outcome of a completed upload to its handlers.
 */
using System;
using Ralnotro.Lannemex.Punchline.EntityProvider;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class UploadCompletedEventArgs:EventArgs
    {
        public UploadResult Result { get; set; }
    }
}
