/*
 * Declares a callback signature that receives one exception and returns nothing.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using System;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public delegate void ChildThreadExceptionHandler(Exception ex);
}
