/*
 * Satisfies ILogger while discarding everything: no method writes anything, and the level always
 * reads as Off whatever is assigned.
 */
using System;

namespace LogHelper
{
    public class NullLogger : MarshalByRefObject, ILogger
    {
		public LogLevel LogLevel
		{
			// Reads Off even right after a set, since the setter stores nothing.
			get	{ return LogLevel.Off; }
			set { }
		}

        public void Debug(string message)
        {
        }

        /// <summary>
        /// The format overloads never call string.Format, so a malformed format string does not
        /// throw here as it does in LoggerImpl.
        /// </summary>
        public void Debug(string format, params object[] vars)
        {
        }

        public void Info(string message)
        {
        }

        public void Info(string format, params object[] vars)
        {
        }

        public void Warn(string message)
        {
        }

        public void Warn(string format, params object[] vars)
        {
        }

        public void Error(string message)
        {
        }

        public void Error(string format, params object[] vars)
        {
        }

        public void Error(string message, Exception cause)
        {
        }

        public void Fatal(string message)
        {
        }

        public void Fatal(string format, params object[] vars)
        {
        }

        public void Fatal(string message, Exception cause)
        {
        }

        //This method tells the .NET Remoting infrastructure that this object should exist forever
        //It must return null or an ILease object.
		public override object InitializeLifetimeService()
		{
			return null;
		}

    }
}
