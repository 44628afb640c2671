/*
 * Keeps a process-wide table of LoggerImpl instances keyed by id, and fills the "Core" entry in
 * the static constructor before any caller can reach it. CreateLogger returns the existing entry
 * for an id or adds one under _instanceLock. GetLogger only looks an id up, and SetLogLevel
 * changes one or every entry. Each entry writes through its own Logger, so an id becomes a log4net
 * repository name and a log subfolder.
 */
using System;
using System.Collections.Generic;

namespace LogHelper {
    public class LogHelperFactory : MarshalByRefObject {
        private static Dictionary<string, LoggerImpl> _loggers = new Dictionary<string, LoggerImpl>();
        private static object _instanceLock = new object();
        private const string CoreId = "Core";

        static LogHelperFactory() {
            _loggers.Add(CoreId, new LoggerImpl(CoreId));
        }

        public static ILogger Logger {
            get {
                return _loggers[CoreId];
            }
        }

        public static ILogger CreateLogger(string id) {
            if (id == null)
                throw new ArgumentNullException("id");

            if (id == string.Empty)
                throw new ArgumentException("Logger id is empty string.");

            lock (_instanceLock) {
                if (!_loggers.ContainsKey(id)) {
                    _loggers.Add(id, new LoggerImpl(id));
                }
                // Concurrent callers asking for the same id get the same instance, because the
                // check and the add happen under one lock.
                return _loggers[id];
            }
        }

        public static ILogger GetLogger(string id) {
            // Returns null for an unknown id instead of creating a logger; a null id throws
            // ArgumentNullException from ContainsKey.
            if (_loggers.ContainsKey(id)) {
                return _loggers[id];
            }

            return null;
        }

        public static void SetLogLevel(LogLevel level) {
            foreach (KeyValuePair<string, LoggerImpl> kv in _loggers) {                
                kv.Value.LogLevel = level;   
            }
        }

        public static void SetLogLevel(string id, LogLevel level) {

            // An id that was never created throws KeyNotFoundException from the dictionary
            // indexer.
            _loggers[id].LogLevel= level;
        }

        //This method tells the .NET Remoting infrastructure that this object should exist forever
        //It must return null or an ILease object.
        public override object InitializeLifetimeService() {
            // say: live forever
            return null;
        }
    }
}
