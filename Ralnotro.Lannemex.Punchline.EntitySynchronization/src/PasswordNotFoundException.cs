using System;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// The account does not save its password and none was given for this session.
    /// </summary>
    public class PasswordNotFoundException : Exception
    {
        public PasswordNotFoundException()
            : base("Password not found")
        {
        }
    }
}
