using System;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    /// <summary>
    /// The sign-in gave no authorization code: wrong user name or password, or a captcha is needed.
    /// </summary>
    [Serializable]
    public class AuthorizationException : Exception
    {
        public AuthorizationException(string message) : base(message)
        {
        }
    }
}
