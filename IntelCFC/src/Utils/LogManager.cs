/*
 * Provides a process-wide singleton logger that writes timestamped lines to the console and, when
 * the registry names a file, also appends them to that file, then raises OnLogEvent for
 * subscribers. Telemetry calls raise their own event first and are then logged as ordinary
 * strings. Exceptions are written once per level of the inner-exception chain, each level indented
 * one more space. The log path is read once in the private constructor, and failures reading the
 * registry or appending to the file are swallowed so those steps don't throw.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Intel.CFC.Utils
{
    public class LogEventArgs : EventArgs
    {
        public LogEventArgs()
        {

        }

        public LogEventArgs(DateTime ts, Exception ex, string msg)
        {
            timestamp = ts;
            exception = ex;
            message = msg;
        }

        public DateTime timestamp { get; set; }

        public Exception exception{ get; set; }

        public string message { get; set; }
    }

    public class TelemetryEventArgs : EventArgs
    {
        public TelemetryEventArgs(string strEvent, uint? count)
        {
            this.strEvent = strEvent;
            this.count = count;
        }

        public string strEvent { get; set; }
        public uint? count { get; set; }
    }

    /// <summary>
    /// Primitive logging implementation
    /// </summary>
    public class LogManager
    {
        public event EventHandler<LogEventArgs> OnLogEvent;
        public event EventHandler<TelemetryEventArgs> OnLogTelemetryEvent;

        // singleton instance.
        private static readonly LogManager _instance = new LogManager();

        private LogManager()
        {
            try
            {
                // A missing key yields null and a missing value yields the "" default; writeLog
                // treats both as console-only.
                logFile = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Intel\\Unite", "LogFile", "") as string;
            }
            catch (Exception)
            { }
        }

        public static LogManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public void LogTelemetry(string strEvent, uint? count)
        {
            if (OnLogTelemetryEvent != null)
            {
                OnLogTelemetryEvent(this, new TelemetryEventArgs(strEvent, count));
            }
            // A count of 5 produces "Telemetry: X - 5", while a null count omits the suffix.
            LogString("Telemetry: " + strEvent + (count.HasValue ? " - " + count.ToString() : ""));
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this empty default survives only
        /// if the registry read in the constructor throws.
        /// </summary>
        private string logFile = "";

        public void LogString(string message)
        {
            // Null or empty messages are not written but are still raised to OnLogEvent
            // subscribers.
            if (!String.IsNullOrEmpty(message))
            {
                writeLog(message);
            }
            fireEvent(new LogEventArgs(DateTime.Now, null, message));
        }

        public void LogCodeLocation()
        {
            writeLog(Environment.StackTrace);
            fireEvent(new LogEventArgs(DateTime.Now, null, Environment.StackTrace));
        }

        public void LogException(Exception ex)
        {
            LogException("", ex);
        }

        public void LogException(string Message, Exception ex)
        {
            Exception exn = ex;
            string prefix = "";
            // For example, an exception with one inner exception writes two entries, the second
            // prefixed by one space. Only the outer exception and the caller's message go into the
            // single event.
            while (exn != null)
            {
                writeLog(prefix + "EXCEPTION: "
                    + (String.IsNullOrEmpty(Message) ? "" : Message)
                    + " - " + exn.Message + Environment.NewLine + exn.StackTrace);
                exn = exn.InnerException;
                prefix = prefix + " ";
            }
            fireEvent(new LogEventArgs(DateTime.Now, ex, Message));
        }

        private void writeLog(string str)
        {
            Console.WriteLine("[" + DateTime.Now.ToString() + "] " + str);
            if (!String.IsNullOrEmpty(logFile))
            {
                try
                {
                    File.AppendAllText(logFile, "[" + DateTime.Now.ToString() + "] " + str + Environment.NewLine);
                }
                catch (Exception)
                { }
            }
        }

        private void fireEvent(LogEventArgs args)
        {
            if (OnLogEvent != null)
            {
                OnLogEvent(this, args);
            }
        }
    }
}
