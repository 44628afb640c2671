using System;

namespace LogHelper {
    /// <summary>
    /// These are mutable static fields, not constants. DefaultLayout is concatenated once during
    /// static initialization, in declaration order. It must stay below the fields it uses, and it
    /// does not pick up later reassignments. It yields
    /// "[%date{HH:mm:ss,fff}][%5.5level][%thread]:%message%newline".
    /// </summary>
    public class PatternLayoutEnum {
        /// <summary>
        /// All members are static, so an instance carries no state.
        /// </summary>
        public PatternLayoutEnum() {
        }

        /// <summary>
        /// The processor emits the Application Name .  Depending on the domain manager being used,
        /// this might not exist.  Note: %a is the short form of %appdomain.
        /// </summary>
        public static string Appdomain = "%appdomain";

        /// <summary>
        /// %d emits Date and Time Information.
        /// The date format character string represents a .Net date format string.
        /// This string is used to customize the appearance of the date in the log file.
        /// The value is equivalent to <see cref="System.DateTime.ToString(String)">Date.ToString(dateFormatString)</see>.
        /// （HH:mm:ss,fff）
        /// </summary>
        public static string Date = "%date{HH:mm:ss,fff}";


        /// <summary>
        /// Exception information process, this step if it does not exist, and your data does not cause an exception,
        /// no additional information is recorded.
        /// </summary>
        public static string Exception="%exception";

        /// <summary>
        /// The level string is the logging level :DEBUG, INFO, WARN,ERROR, or FATAL.
        /// Note that the five character limit is, strictly speaking, a truncation, and not a padding
        /// 如果内容不够长，不足5个字符长，则自动填加空格。多余长度字符，则自动截取。
        /// </summary>
        public static string Level = "%5.5level";

        /// <summary>
        /// The processor emits the contents of your system log activity in real time.
        /// </summary>
        public static string Message = "%message";

        /// <summary>
        /// The processor emits a line feed.
        /// </summary>
        public static string NewLine= "%newline";

        /// <summary>
        /// Used to insert thread name information.
        /// </summary>
        public static string Thread= "%thread";

        /// <summary>
        /// Pattern for log4net.
        /// Default layout.
        /// </summary>
        public static string DefaultLayout = "[" + Date + "][" + Level + "][" + Thread + "]:" + Message + NewLine;


    }

}
