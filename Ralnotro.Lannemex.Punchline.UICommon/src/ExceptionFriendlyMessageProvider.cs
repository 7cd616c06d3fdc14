/*
 * Returns an empty string for null, and otherwise the message of the innermost wrapped exception.
 */
using System;
using System.Reflection;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 给出异常的可读信息：去掉包装异常（AggregateException、TargetInvocationException）后取其 Message。
    /// </summary>
    public static class ExceptionFriendlyMessageProvider
    {
        public static string GetFriendlyMessage(Exception exception)
        {
            if (exception == null)
            {
                return string.Empty;
            }
            // Unwraps only while the wrapper has an inner exception. For example, an
            // AggregateException around a TargetInvocationException around an IOException gives
            // the IOException message. An AggregateException with several inner exceptions yields
            // only its first one.
            while ((exception is AggregateException || exception is TargetInvocationException) && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }
            return exception.Message;
        }
    }
}
