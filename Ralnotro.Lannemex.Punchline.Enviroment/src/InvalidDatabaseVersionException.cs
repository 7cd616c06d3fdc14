/*
 * Declares a serializable exception for a database whose version differs from the expected one,
 * carrying both version strings as settable properties next to the usual constructors that forward
 * to ExceptionBase.
 */
#region

using System;
using System.Runtime.Serialization;
using Ralnotro.Lannemex.Punchline.Common;

#endregion

namespace Ralnotro.Lannemex.Punchline.Enviroment
{
    [Serializable]
    public class InvalidDatabaseVersionException : ExceptionBase
    {
        #region Constructors

        public InvalidDatabaseVersionException()
        {
        }

        public InvalidDatabaseVersionException(string message) : base(message)
        {
        }

        /// <summary>
        /// Stores the two versions without passing a message to the base, so the message is
        /// whatever the base's parameterless construction leaves.
        /// </summary>
        public InvalidDatabaseVersionException(string expectVersion, string actualVersion)
        {
            _expectVersion = expectVersion;
            _actualVersion = actualVersion;
        }

        public InvalidDatabaseVersionException(string message, Exception inner) : base(message, inner)
        {
        }

        public InvalidDatabaseVersionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region Members

        /// <summary>
        /// Both version properties stay null unless set through the two-string constructor or these
        /// setters.
        /// </summary>
        public string ActualVersion
        {
            get { return _actualVersion; }
            set { _actualVersion = value; }
        }

        public string ExpectVersion
        {
            get { return _expectVersion; }
            set { _expectVersion = value; }
        }

        private string _actualVersion;
        private string _expectVersion;

        #endregion
    }
}
