/*
 * Routes messages to named Common.Logging loggers: errors go to the "ErrorLog" logger, and object
 * lifetime traces go to "FinalizeTracker". Info messages can also go to any logger the caller
 * names. The two fixed loggers are fetched once, when the class initializes.
 */
using System;
using Common.Logging;

namespace Ralnotro.Lannemex.Punchline.Common
{
    public static class CustomLogManager
    {
        const string ErrorLogName = "ErrorLog";
        const string FinalizeTrackLogName = "FinalizeTracker";

        const string DefaultLogName = "*";
        static ILog ErrorLogger = LogManager.GetLogger(ErrorLogName);
        static ILog FinalizeTrackLogger = LogManager.GetLogger(FinalizeTrackLogName);

        public static void Log(string message)
        {
            ErrorLogger.Error(message);
        }

        public static void Log(Exception ex)
        {
            ErrorLogger.Error(ex);
        }

        /// <summary>
        /// Looks the logger up on every call, and writes at Info level rather than Error.
        /// </summary>
        public static void Log(string logName, string message)
        {
            ILog logger = LogManager.GetLogger(logName);
            logger.Info(message);
        }

        /// <summary>
        /// Construct and finalize lines carry the same guid, so the pair for one object can be
        /// matched in the log; obj is written through its ToString.
        /// </summary>
        public static void TrackConstruct(object obj, Guid guid)
        {
            string strLog = string.Format("Constructed [{0}]: {1}#{2}", DateTime.Now, obj, guid);
            FinalizeTrackLogger.Info(strLog);
        }
        public static void TrackFinalize(object obj, Guid guid)
        {
            string strLog = string.Format("Finalized [{0}]: {1}#{2}", DateTime.Now, obj, guid);
            FinalizeTrackLogger.Info(strLog);
        }
    }
}
