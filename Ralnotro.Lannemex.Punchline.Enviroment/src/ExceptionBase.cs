/*
 * Base for the program's own exceptions. It offers the usual message and inner-exception
 * constructors, and because it is Serializable it keeps the protected constructor used for
 * deserialization.
 */
#region

using System;
using System.Runtime.Serialization;

#endregion

namespace Ralnotro.Lannemex.Punchline.Enviroment
{
    /// <summary>
    /// 程序自定义异常的基类
    /// </summary>
    [Serializable]
    public class ExceptionBase : Exception
    {
        #region Constructors

        public ExceptionBase()
        {
        }

        public ExceptionBase(string message) : base(message)
        {
        }

        public ExceptionBase(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Used when a serialized instance is rebuilt; derived serializable types call it from
        /// their own constructor of this kind.
        /// </summary>
        protected ExceptionBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
