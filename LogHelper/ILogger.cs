using System;

namespace LogHelper
{
    /// <summary>
    /// Only plain-string methods are in the contract. The format-and-arguments overloads on
    /// LoggerImpl and NullLogger can be reached only through those concrete types.
    /// </summary>
    public interface ILogger
    {
		LogLevel LogLevel { get; set; }
        /// <summary>
        /// Debug message
        /// </summary>
        /// <param name="message"></param>
        void Debug(string message);

        /// <summary>
        /// Info message
        /// </summary>
        /// <param name="message"></param>
        void Info(string message);

        /// <summary>
        /// Warn message
        /// </summary>
        /// <param name="message"></param>
        void Warn(string message);

        /// <summary>
        /// Error message
        /// </summary>
        /// <param name="message"></param>
        void Error(string message);
        void Error(string message, Exception cause);

        /// <summary>
        /// Fatal message
        /// </summary>
        /// <param name="message"></param>
        void Fatal(string message);
        void Fatal(string message, Exception cause);
    }

    /// <summary>
    /// Enumeration used by the log message
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Values grow with verbosity, from Off at 0 to All at 6. NullLogger always reports Off.
        /// </summary>
        Off = 0,
        /// <summary> Fatal error </summary>
        Fatal = 1,
        /// <summary> Error message </summary>
        Error = 2,

        /// <summary> Warning message </summary>
        Warn = 3,

        /// <summary> Message </summary>
        Info = 4,

        /// <summary> Debug</summary>
        Debug = 5,
        /// <summary> All messages</summary>
        All = 6
    }
}
