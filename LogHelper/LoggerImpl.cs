/*
 * Adapts a Logger to the factory's ILogger: each instance builds a Logger named by its id at Debug
 * level with locked writes, then passes every call straight to it. The format overloads run
 * string.Format first, so a malformed format or too few arguments throws FormatException before
 * anything is logged.
 */
using System;

namespace LogHelper
{
    internal class LoggerImpl: MarshalByRefObject, ILogger
    {
        private Logger _logger;

	    public LoggerImpl(string id) {
            // The id becomes the log4net repository name and, with dots turned into backslashes,
            // the subfolder under the default base path.
            _logger = Logger.GetLoggerInstance(id,LogLevel.Debug);
            _logger.IsThreadSafe = true;
        }

	    public LogLevel LogLevel {
	        get	{ return _logger.LogLevel; }
	        set
	        {
	            // An equal level is skipped because Logger's LogLevel setter reconfigures the
	            // log4net appender on every set.
	            if (_logger.LogLevel != value) {
	                _logger.LogLevel = value;	                
	            }
	        }
	    }
        public void Debug(string message) {
            _logger.Debug(message);
        }

        public void Debug(string format, params object[] vars) {
            _logger.Debug(string.Format(format, vars));
        }

        public void Info(string message) {
            _logger.Info(message);
        }

        public void Info(string format, params object[] vars) {
            _logger.Info(string.Format(format, vars));
        }

        public void Warn(string message) {
            _logger.Warn(message);
        }

        public void Warn(string format, params object[] vars) {
            _logger.Warn(string.Format(format, vars));
        }

        public void Error(string message) {
            _logger.Error(message);
        }

        public void Error(string format, params object[] vars) {
            _logger.Error(string.Format(format, vars));
        }

        public void Error(string message, Exception cause) {
           _logger.Error(message, cause);
        }

        public void Fatal(string message) {
            _logger.Fatal(message);
        }

        public void Fatal(string format, params object[] vars) {
            _logger.Fatal(string.Format(format, vars));
        }

        public void Fatal(string message, Exception cause) {
           _logger.Fatal(message, cause);
        }


        //This method tells the .NET Remoting infrastructure that this object should exist forever
        //It must return null or an ILease object.
        public override object InitializeLifetimeService()
        {
            return null;
        }

    }
}
