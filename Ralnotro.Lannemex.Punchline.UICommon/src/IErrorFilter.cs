/*
 * Tests an exception and returns a bool filter decision for it.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IErrorFilter
    {
        bool Filter(Exception ex);
    }
}
