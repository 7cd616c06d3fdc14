/*
 * Exposes a Processing event, a plain EventHandler with no custom data.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IWorker
    {
        event EventHandler Processing;
    }
}
