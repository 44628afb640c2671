/*
 * Wraps a log4net logger that writes to a date- and size-rolling file. The file sits in a folder
 * built from a base path and a dotted class name, and messages are filtered by this class's own
 * LogLevel before log4net sees them. Each setting that shapes the file is kept in a field, and
 * ResetLogger applies it through GetILogger, which keeps one log4net repository per class name
 * under a static lock. Loggers can be chained: a child copies its folder and settings from its
 * father, writes each message, then repeats it to the father. The static GetLoggerInstance
 * overloads all end in the four-argument string overload.
 */
using System;
using System.IO;
using log4net;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System.Text;
using log4net.Appender;


namespace LogHelper {
    public class Logger : ILogger {
        /// <summary>
        /// Log calls write through this object and, when IsThreadSafe is true, lock on it; log4net
        /// returns the same object for the same repository and name, so Logger instances with one
        /// class name share this lock.
        /// </summary>
        private log4net.Core.ILogger logger;
        /// <summary>
        /// Passed to log4net with each event as the type that marks the caller boundary; it stays
        /// null unless a Type-based GetLoggerInstance overload sets it.
        /// </summary>
        private Type classType = null;

        /// <summary>
        /// Lower enum values are more severe, so this holds the least severe kind still written;
        /// Debug lets every message kind through.
        /// </summary>
        private LogLevel logLevel = LogLevel.Debug;
        /// <summary>
        /// Read from the static property when the instance is built, so a later change to
        /// CustomPLogPath does not move existing loggers.
        /// </summary>
        private string logPath = ApplicationDataLogPath;  
        /// <summary>
        /// In megabytes: GetILogger multiplies by 1024 * 1024, so 5 gives 5242880 bytes per file
        /// before a size roll.
        /// </summary>
        private int maxLogFileSize = 5;
        /// <summary>
        /// Stays empty for the constructors that take no class name, which gives an empty
        /// repository name and puts files directly in logPath.
        /// </summary>
        private string fullClassName = "";
        private string patternLayoutFormat = PatternLayoutEnum.DefaultLayout;
        private bool isThreadSafe = true;
        private bool isRecordFatherLog = true;
        private bool isRecordSubLog = true;

        private Logger fatherLogger;

        public Logger() {
            this.ResetLogger();
        }

        public Logger(string logFilePath) {
            this.logPath = logFilePath;
            this.ResetLogger();
        }

        public Logger(string logFilePath, LogLevel level) {
            this.logPath = logFilePath;
            this.logLevel = level;
             
            this.ResetLogger();
        }

        public Logger(string className,string logFilePath, LogLevel level) {
            this.fullClassName = className;
            this.logPath = logFilePath;
            this.logLevel = level;
            this.ResetLogger();
        }

        /// <summary>
        /// Runs after every change to a file-shaping field; GetILogger reconfigures an existing
        /// repository with this class name in place, so the change also reaches every other Logger
        /// sharing that name.
        /// </summary>
        private void ResetLogger(){
            this.logger = GetILogger(this.fullClassName, this.logPath, this.logLevel,this.maxLogFileSize, this.patternLayoutFormat);
        }

        public bool IsRecordSubLog {
            get { return isRecordSubLog; }
            set { isRecordSubLog = value; }
        }

        public bool IsRecordFatherLog {
            get { return isRecordFatherLog; }
            set { isRecordFatherLog = value; }
        }
        /// <summary>
        /// Only read when a message is written, so unlike the setters below it needs no
        /// ResetLogger.
        /// </summary>
        public bool IsThreadSafe {
            get { return isThreadSafe; }
            set { this.isThreadSafe = value; }
        }

        public LogLevel LogLevel {
            get { return logLevel; }
            // The level is not handed to GetILogger's log4net setup; filtering happens in the
            // Is...Enabled properties, while this call re-activates the appender.
            set { this.logLevel = value; this.ResetLogger(); }
        }

        public string LogPath {
            get {
                // Gives the folder files go to, with a trailing backslash, built as GetILogger
                // builds it: base "C:\Logs" with class "A.B" gives "C:\Logs\A\B\". The setter
                // stores only the base, so the value read back is longer than the value written.
                if (this.fullClassName.Equals("")) {
                    return this.logPath + "\\";
                }
                else {
                    return this.logPath + "\\" + this.fullClassName.Replace('.', '\\') + "\\";
                }
            }
            set { this.logPath = value; this.ResetLogger(); }
        }

        public int MaxLogFileSize {
            get { return maxLogFileSize; }
            set {
                maxLogFileSize = value;
                this.ResetLogger();
            }
        }


        public Type ClassType {
            get { return classType; }
        }

      
        public string PatternLayoutFormat {
            get { return patternLayoutFormat; }
            set {
                this.patternLayoutFormat = value;
                this.ResetLogger();
            }
        }

        public bool IsDebugEnabled {
            get {
                // A kind is on when logLevel is at or above its value: with Warn (3), Fatal, Error
                // and Warn pass while Info (4) and Debug (5) are dropped, and Off (0) turns every
                // kind off. A null logger also reports off.
                if (this.logger == null || this.logLevel < LogLevel.Debug) {
                    return false;
                }
                return true;
            }
        }

        public bool IsErrorEnabled {
            get {
                if (this.logger == null || this.logLevel < LogLevel.Error) {
                    return false;
                }
                return true;
            }
        }

        public bool IsFatalEnabled {
            get {
                if (this.logger == null || this.logLevel < LogLevel.Fatal) {
                    return false;
                }
                return true;
            }
        }

        public bool IsInfoEnabled {
            get {
                if (this.logger == null || this.logLevel < LogLevel.Info) {
                    return false;
                }
                return true;
            }
        }

        public bool IsWarnEnabled {
            get {
                if (this.logger == null || this.logLevel < LogLevel.Warn) {
                    return false;
                }
                return true;
            }
        }

        public Logger FatherLogger {
            get {
                return this.fatherLogger;
            }
            set {
                this.fatherLogger = value;
                // With a null father the current settings are kept and only rebuilt.
                if (value!=null) {
                    // The father's folder without its trailing backslash becomes this logger's
                    // base: father "A" at "C:\Logs" has LogPath "C:\Logs\A\", so a child "B.C"
                    // writes to "C:\Logs\A\B\C\".
                    this.logPath = this.fatherLogger.LogPath.Substring(0,this.fatherLogger.LogPath.Length-1);
                    this.logLevel = fatherLogger.LogLevel;
                    this.patternLayoutFormat = this.fatherLogger.PatternLayoutFormat;
                    this.isThreadSafe = this.fatherLogger.IsThreadSafe;
                    // IsRecordSubLog and MaxLogFileSize are not copied; the child keeps its own
                    // values for those.
                    this.isRecordFatherLog = this.fatherLogger.IsRecordFatherLog;
                }  
              
                this.ResetLogger();
            }
        }

        #region Static method
        /// <summary>
        /// Overrides the default base folder for loggers built afterwards; null or empty falls back
        /// to the common application data folder.
        /// </summary>
        public static string CustomPLogPath { get; set; }

        public static string ApplicationDataLogPath{
            get {
                  if (string.IsNullOrEmpty(CustomPLogPath)) {
                      // Joined with backslashes, so the result is a Windows-style path.
                      return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Futures\\Log";
                  }
                  else {
                      return CustomPLogPath;
                  }
            }
        }
        /// <summary>
        /// classType is set after the instance is built; it is only read when a message is written,
        /// so no rebuild is needed.
        /// </summary>
        public static Logger GetLoggerInstance(Type userType) {
            Logger instance = Logger.GetLoggerInstance(userType.FullName);
            instance.classType = userType;            
            return instance;
        }

        public static Logger GetLoggerInstance(Type userType, LogLevel level) {
            Logger instance = Logger.GetLoggerInstance(userType.FullName, level);
            instance.classType = userType;
            return instance;
        }

        public static Logger GetLoggerInstance(Type userType, string logPath) {
            Logger instance = Logger.GetLoggerInstance(userType.FullName, logPath);
            instance.classType = userType;
            return instance;
        }

        public static Logger GetLoggerInstance(Type userType, string logPath, LogLevel level) {
            Logger instance = Logger.GetLoggerInstance(userType.FullName, logPath, level);
            instance.classType = userType;
            return instance;
        }

        public static Logger GetLoggerInstance(Type userType, Logger father) {
            Logger instance = Logger.GetLoggerInstance(userType.FullName, father);
            instance.classType = userType;
            return instance;
        }

        public static Logger GetLoggerInstance(string userDefType) {
            return Logger.GetLoggerInstance(userDefType, Logger.ApplicationDataLogPath, LogLevel.Debug, null);
        }

        public static Logger GetLoggerInstance(string userDefType, LogLevel level) {
            return Logger.GetLoggerInstance(userDefType, Logger.ApplicationDataLogPath, level, null);
        }

        public static Logger GetLoggerInstance(string userDefType, string logPath) {
            return Logger.GetLoggerInstance(userDefType, logPath, LogLevel.Debug, null);
        }

        public static Logger GetLoggerInstance(string userDefType, string logPath, LogLevel level) {
            return Logger.GetLoggerInstance(userDefType, logPath, level, null);
        }

        public static Logger GetLoggerInstance(string userDefType, Logger fatherLogger) {
            // Passes the father's full LogPath and level, but the FatherLogger setter run inside
            // the next overload then replaces logPath with that folder minus its trailing
            // backslash.
            return Logger.GetLoggerInstance(userDefType, fatherLogger.LogPath, fatherLogger.logLevel,fatherLogger);
        }

      
        public static Logger GetLoggerInstance(string fullClassName, string logPath, LogLevel level,Logger fatherLogger) {
            // When the father does not record sub logs, no new logger is made and the father
            // itself is returned, so the caller's messages land in the father's files.
            if (fatherLogger!=null &&(!fatherLogger.IsRecordSubLog)) {
                return fatherLogger;
            }
            // Initialization runs in order: the constructor builds a log4net logger, the
            // initializer builds it again with size 5 and the default layout, and the FatherLogger
            // setter, run last, copies the father's settings and rebuilds once more.
            return new Logger(fullClassName, logPath, level) {
                logger = GetILogger(fullClassName, logPath, level,5, PatternLayoutEnum.DefaultLayout),
                FatherLogger = fatherLogger
            };
        }

        /// <summary>
        /// Serializes every scan and creation of repositories across all instances, so two threads
        /// asking for a new class name cannot both miss it in the scan and both try to create it.
        /// </summary>
        private static readonly object repositoryLock = new object();

        /// <summary>
        /// Finds a repository whose name equals the class name; a match has its appender
        /// reconfigured in place, and no match creates a new repository with a rolling file
        /// appender on its root.
        /// </summary>
        private static log4net.Core.ILogger GetILogger(string fullClassName, string logPath, LogLevel level,int maxFileSize, string layout) {
            lock (repositoryLock) {
            log4net.Core.ILogger logger = null;
            Hierarchy hierarchy = null;
            log4net.Repository.ILoggerRepository[] repositories = LogManager.GetAllRepositories();
            bool isExist=false;
            for (int i = 0; i < repositories.Length; i++) {

                // Every repository is cast to Hierarchy; a repository of another kind would throw
                // InvalidCastException.
                hierarchy = (Hierarchy) repositories[i];
                if (hierarchy.Name.Equals(fullClassName)) {
                    isExist = true;
                    logger = hierarchy.GetLogger(fullClassName);
                    // Relies on the first appender being the RollingFileAppender that the creation
                    // branch below adds to each repository it makes.
                    RollingFileAppender roller = (RollingFileAppender)logger.Repository.GetAppenders()[0];
                    if (fullClassName.Equals("")) {
                        // File is a folder path ending in a backslash; with StaticLogFileName
                        // false, log4net appends the date pattern to it to name each file.
                        roller.File = logPath + "\\";
                    }
                    else {
                        roller.File = logPath + "\\" + fullClassName.Replace('.', '\\') + "\\";
                    }
                    roller.ImmediateFlush = false;
                    roller.MaxFileSize = maxFileSize * 1024 * 1024;
                    PatternLayout patternLayout = (PatternLayout)roller.Layout;
                    patternLayout.ConversionPattern = layout;
                    patternLayout.ActivateOptions();
                    // ActivateOptions follows the property changes because log4net applies layout
                    // and appender settings only when it is called; the layout is activated before
                    // the appender that uses it.
                    roller.ActivateOptions();
                }
            }
            if (!isExist) {

                #region  //启用服务配置信息

                // Named after the class name so the scan above finds it on the next call with the
                // same name.
                hierarchy = (Hierarchy)LogManager.CreateRepository(fullClassName);

                RollingFileAppender roller = new RollingFileAppender();
                if (fullClassName.Equals("")) {
                    roller.File = logPath + "\\";
                }
                else {
                    roller.File = logPath + "\\" + fullClassName.Replace('.', '\\') + "\\";
                }
                roller.ImmediateFlush = false;
                roller.AppendToFile = true;
                // The backslash makes g a literal instead of a date specifier, so each file is
                // named by the day stamp followed by ".log".
                roller.DatePattern = "yyyy-MM-dd.lo\\g";
                roller.CountDirection = -1;
                roller.StaticLogFileName = false;
                // A negative value keeps every size-rolled backup instead of deleting old ones.
                roller.MaxSizeRollBackups = -1;
                // Composite rolls both when the day changes and when a file reaches MaxFileSize.
                roller.RollingStyle = RollingFileAppender.RollingMode.Composite;
                roller.MaxFileSize = maxFileSize * 1024 * 1024;



                roller.Encoding = Encoding.Default;
                // MinimalLock opens the file only for each write, so other processes can open the
                // same log file between writes.
                roller.LockingModel = new FileAppender.MinimalLock();
                PatternLayout patternLayout = new PatternLayout();
                patternLayout.ConversionPattern = layout;
                patternLayout.ActivateOptions();
                roller.Layout = patternLayout;
                roller.ActivateOptions();
                // Added to the root, so the logger fetched below, and any other logger in this
                // repository, inherits this appender.
                hierarchy.Root.AddAppender(roller);

                hierarchy.Configured = true;
                #endregion
                logger = hierarchy.GetLogger(fullClassName);
            }
            return logger;
            }
        }

        #endregion


        #region ILog Method
        public void Debug(String logInfo) {
            if (this.IsDebugEnabled) {
                if (isThreadSafe) {
                    // Every Logger with the same class name locks this same log4net object, so
                    // their writes are serialized together.
                    lock (logger) {
                        logger.Log(this.classType, Level.Debug, logInfo, null);
                    }
                }
                else {
                    logger.Log(this.classType, Level.Debug, logInfo, null);
                }

                // The father is reached only after this logger's own check passed, and it applies
                // its own check and forwards to its own father, so a message climbs the whole
                // chain while each level allows it.
                if (this.isRecordFatherLog && this.fatherLogger!=null) {
                    this.fatherLogger.Debug(logInfo);
                }
            }
        }

        public void Debug(String logInfo, Exception e) {
            if (this.IsDebugEnabled) {
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Debug, logInfo, e);
                    }
                }
                else {
                    logger.Log(this.classType, Level.Debug, logInfo, e);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Debug(logInfo,e);
                }      
            }
        }

        public void Debug(string fileName, string logInfo) {
            if (this.IsDebugEnabled) {
                // The father receives the prefixed text too, so the file name stays in each
                // forwarded line.
                logInfo = " [" + fileName + "] " + logInfo;
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Debug, logInfo, null);
                    }
                }
                else {
                    logger.Log(this.classType, Level.Debug, logInfo, null);
                }
                if (this.isRecordFatherLog &&  this.fatherLogger!= null) {
                    this.fatherLogger.Debug(logInfo);
                }
            }
        }

        public void Info(String logInfo) {
            if (this.IsInfoEnabled) {
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Info, logInfo, null);
                    }
                }
                else {
                    logger.Log(this.classType, Level.Info, logInfo, null);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Info(logInfo);
                }       
            }
        }

        /// <summary>
        /// The exception goes to the father as well, so its details appear in every file along the
        /// chain.
        /// </summary>
        public void Info(String logInfo, Exception e) {
            if (this.IsInfoEnabled) {
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Info, logInfo, e);
                    }
                } else {
                    logger.Log(this.classType, Level.Info, logInfo, e);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Info(logInfo,e);
                }    
            }
        }

        public void Info(string fileName, string logInfo) {
            if (this.IsInfoEnabled) {
                // Same prefixing as the Debug overload: fileName "Main.cs" with "started" is
                // written as " [Main.cs] started".
                logInfo =  " [" + fileName + "] " + logInfo;
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Info, logInfo, null);
                    }
                } else {
                    logger.Log(this.classType, Level.Info, logInfo, null);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Info(logInfo);
                }       
            }
        }

        public void Warn(String logInfo) {
            if (this.IsWarnEnabled) {
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Warn, logInfo, null);
                    }
                } else {
                    logger.Log(this.classType, Level.Warn, logInfo, null);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Warn(logInfo);
                }       
            }
        }

        public void Warn(String logInfo, Exception e) {
            if (this.IsWarnEnabled) {
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Warn, logInfo, e);
                    }
                } else {
                    logger.Log(this.classType, Level.Warn, logInfo, e);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Warn(logInfo, e);
                }     
            }
        }

        public void Warn(string fileName, string logInfo) {
            if (this.IsWarnEnabled) {
                logInfo =  " [" + fileName + "] " + logInfo;
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Warn, logInfo, null);
                    }
                } else {
                    logger.Log(this.classType, Level.Warn, logInfo, null);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Warn(logInfo);
                }       
            }
        }

        /// <summary>
        /// Error (2) passes for every level from Error up, so only Off and Fatal drop it.
        /// </summary>
        public void Error(String logInfo) {
            if (this.IsErrorEnabled) {
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Error, logInfo, null);
                    }
                } else {
                    logger.Log(this.classType, Level.Error, logInfo, null);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Error(logInfo);
                }       
            }
        }

        public void Error(String logInfo, Exception e) {
            if (this.IsErrorEnabled) {
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Error, logInfo, e);
                    }
                } else {
                    logger.Log(this.classType, Level.Error, logInfo, e);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Error(logInfo,e);
                }     
            }
        }

        public void Error(string fileName, string logInfo) {
            if (this.IsErrorEnabled) {
                // Prefixed before the level check passes on, so the forwarded Error line also
                // carries the file name.
                logInfo =  " [" + fileName + "] " + logInfo;
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Error, logInfo, null);
                    }
                } else {
                    logger.Log(this.classType, Level.Error, logInfo, null);
                }

                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Error(logInfo);
                }       
            }
        }

        /// <summary>
        /// Fatal is 1, so IsFatalEnabled is false only when the level is Off.
        /// </summary>
        public void Fatal(String logInfo) {
            if (this.IsFatalEnabled) {
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Fatal, logInfo, null);
                    }
                } else {
                    logger.Log(this.classType, Level.Fatal, logInfo, null);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Fatal(logInfo);
                }       
            }
        }

        public void Fatal(String logInfo, Exception e) {
            if (this.IsFatalEnabled) {
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Fatal, logInfo, e);
                    }
                } else {
                    logger.Log(this.classType, Level.Fatal, logInfo, e);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Fatal(logInfo,e);
                }      
            }
        }


        public void Fatal(string fileName, string logInfo) {
            if (this.IsFatalEnabled) {
                // Prefixed only after the level check, so a disabled logger builds no string.
                logInfo =  " [" + fileName + "] " + logInfo;
                if (isThreadSafe) {
                    lock (logger) {
                        logger.Log(this.classType, Level.Fatal, logInfo, null);
                    }
                } else {
                    logger.Log(this.classType, Level.Fatal, logInfo, null);
                }
                if (this.isRecordFatherLog && this.fatherLogger!= null) {
                    this.fatherLogger.Fatal(logInfo);
                }       
            }
        }


        
      
        #endregion
    }
}
