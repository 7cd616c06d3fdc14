/*
 * Declares a serializable exception for a rejected database file; its four constructors add no
 * state and forward to ExceptionBase for the empty, message, message-plus-inner-exception and
 * serialization cases.
 */
#region

using System;
using System.Runtime.Serialization;
using Ralnotro.Lannemex.Punchline.Common;

#endregion

namespace Ralnotro.Lannemex.Punchline.Enviroment
{
    [Serializable]
    public class InvalidDatabaseFileException : ExceptionBase
    {
        public InvalidDatabaseFileException()
        {
        }

        public InvalidDatabaseFileException(string message) : base(message)
        {
        }

        public InvalidDatabaseFileException(string message, Exception inner) : base(message, inner)
        {
        }

        public InvalidDatabaseFileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
