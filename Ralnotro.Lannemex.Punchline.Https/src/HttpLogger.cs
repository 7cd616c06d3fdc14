/*
 * Provides a static, leveled logger. Each level has a pair of public methods that pass into one
 * synchronized Write. Write drops messages above the configured level, prefixes the level, time
 * and category, and sends the line to Trace. When AppVariables.HttpLogEnabled is set, it also
 * forwards the line to CustomLogManager. Init sets the level and attaches a file trace listener.
 * Before Init the level is D and output reaches only the Trace listeners that already exist.
 * Stack-trace helpers format the current call chain as text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using System.Runtime.CompilerServices;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.Https
{
    /// <summary>
    /// Lower values are more severe. A message is written when its level is not greater than the
    /// configured level, so T passes only when the configured level is T.
    /// </summary>
    public enum LogLevel
    {
        E = 0,
        W = 1,
        I = 2,
        D = 3,
        T = 4,
    }

    /// <summary>
    /// A Logger basing on the .net Trace system, including the follow feature:
    /// 1. support category
    /// 2. support formatting
    /// 3. a persist log file in [LocalApplicationData]/Ralnotro/[ApplicationName].log, created by Init()
    /// </summary>
    public static class HttpLogger
    {
        /// <summary>
        /// Until Init changes it, T messages are dropped and everything else is written.
        /// </summary>
        private static LogLevel _level = LogLevel.D;
        public static readonly long StartTime = DateTime.Now.Ticks;

        private static TextWriterTraceListener twtl;
        private static FileStream fs;

        /// <summary>
        /// For a static method, Synchronized locks on the type, so lines from concurrent threads
        /// are written one at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        [DebuggerStepThrough]
        private static void Write( LogLevel level, string category, string format, params object[] args)
        {
            // Example: with the configured level at D (3), a T (4) message gives 3 < 4 and
            // returns.
            if (_level < level)
                return;

            // Any exception from formatting or output is swallowed, so logging never throws to the
            // caller.
            try
            {
                string str = string.Empty;

                // With no args, the text is used verbatim, so braces in it cannot cause a
                // FormatException. For example, E("Net", "{x}") writes "E - 12:00:00.000 - Net -
                // {x}".
                if (args.Length == 0)
                    str = level.ToString() + " - "
                             + Now() + " - "
                             + category + " - "
                             + format;
                else
                    str = level.ToString() + " - "
                          + Now() + " - "
                          + category + " - "
                          + string.Format(format, args);

                // Trace.WriteLine reaches every registered listener, including the file listener
                // once Init has run.
                Trace.WriteLine(str);

                if (AppVariables.HttpLogEnabled)
                {
                    CustomLogManager.Log("Http", str);   
                }
              
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This is true at every defined level, because E is the lowest value.
        /// </summary>
        public static bool IsE
        {
            get { return _level >= LogLevel.E; }
        }

        [DebuggerStepThrough]
        public static void E(string category, object value)
        {
            // A null value is logged as the literal text "null". No args are passed, so the text
            // is written verbatim.
            Write(LogLevel.E, category, value != null ? value.ToString() : "null");
        }

        [DebuggerStepThrough]
        public static void E(string category, string format, params object[] args)
        {
            Write(LogLevel.E, category, format, args);
        }

        public static bool IsW
        {
            get { return _level >= LogLevel.W; }
        }

        [DebuggerStepThrough]
        public static void W(string category, object value)
        {
            Write(LogLevel.W, category, value != null ? value.ToString() : "null");
        }

        [DebuggerStepThrough]
        public static void W(string category, string format, params object[] args)
        {
            Write(LogLevel.W, category, format, args);
        }

        public static bool IsI
        {
            get { return _level >= LogLevel.I; }
        }

        [DebuggerStepThrough]
        public static void I(string category, object value)
        {
            Write(LogLevel.I, category, value != null ? value.ToString() : "null");
        }

        [DebuggerStepThrough]
        public static void I(string category, string format, params object[] args)
        {
            Write(LogLevel.I, category, format, args);
        }

        public static bool IsD
        {
            get { return _level >= LogLevel.D; }
        }

        [DebuggerStepThrough]
        public static void D(string category, object value)
        {
            Write(LogLevel.D, category, value != null ? value.ToString() : "null");
        }

        [DebuggerStepThrough]
        public static void D(string category, string format, params object[] args)
        {
            Write(LogLevel.D, category, format, args);
        }

        public static bool IsT
        {
            get { return _level >= LogLevel.T; }
        }

        [DebuggerStepThrough]
        public static void T(string category, object value)
        {
            Write(LogLevel.T, category, value != null ? value.ToString() : "null");
        }

        [DebuggerStepThrough]
        public static void T(string category, string format, params object[] args)
        {
            Write(LogLevel.T, category, format, args);
        }

        /// <summary>
        /// Only the local time of day is written, to the millisecond. Init logs the date once.
        /// </summary>
        private static string Now()
        {
            return DateTime.Now.ToString("HH:mm:ss.fff");
        }

        #region Initialization

        public static void Init(LogLevel level)
        {
            _level = level;

            string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ralnotro");
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            string appName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().CodeBase);
            string fileName = Path.Combine(directory, appName + ".log");

            //if log file exist, delete it
            if (File.Exists(fileName))
                File.Delete(fileName);

            // FileShare.ReadWrite lets other processes open the log while it is being written.
            fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            twtl = new TextWriterTraceListener(fs);
            Trace.Listeners.Add(twtl);
            Trace.AutoFlush = true;

            I("Logger", "Today is: {0}", DateTime.Today.ToShortDateString());
            I("Logger", "Add Output: {0}", fileName);

            // The format is passed with no args, so the message is just a line break that
            // separates the header.
            I("Logger", "\r\n");
        }


        #endregion

        /// <summary>
        /// Skipping 1 frame leaves out this method. The true argument asks for file and line
        /// numbers where symbols exist.
        /// </summary>
        public static StackTrace GetStackTrace()
        {
            //the first one is the current method
            StackTrace st = new StackTrace(1, true);
            return st;
        }

        public static String GetStackTraceAsString()
        {
            StackTrace st = GetStackTrace();
            // A null thread name concatenates as empty, giving " @". Frame 0 below is this method,
            // because GetStackTrace skipped only its own frame.
            StringBuilder sb = new StringBuilder(" @" + Thread.CurrentThread.Name + "\n");

            for (int i = 0; i < st.FrameCount; i++)
            {
                StackFrame sf = st.GetFrame(i);

                StringBuilder param = new StringBuilder();
                MethodBase method = sf.GetMethod();
                var parms = method.GetParameters();
                foreach (ParameterInfo parm in parms)
                {
                    if (param.Length > 0)
                        param.Append(",");
                    // Parameters are joined as "Type name" with commas and no spaces, for example
                    // "String category,Object value".
                    param.AppendFormat("{0} {1}", parm.ParameterType.Name, parm.Name);
                }

                sb.AppendFormat("{0}.{1}({2}) - {3} ({4})\n",
                    sf.GetMethod().ReflectedType.FullName,
                    sf.GetMethod().Name,
                    param.ToString(),
                    Path.GetFileName(sf.GetFileName()),
                    sf.GetFileLineNumber());
                // A frame without source information is still printed. The listing then ends with
                // "...", so any deeper frames are cut off.
                if (sf.GetFileName() == null || sf.GetFileName().Length == 0)
                {
                    sb.Append("...");
                    break;
                }
            }

            return sb.ToString();
        }
    }
}
