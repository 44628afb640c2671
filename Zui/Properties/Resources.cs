/*
 * Opens the embedded networkerror.wav as a new stream on each read. The caller owns and disposes
 * that stream, and a missing resource yields null.
 */
using System.IO;

namespace Zui.Properties
{
    /// <summary>
    /// 程序内嵌的资源
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// 断线提示音(networkerror.wav)
        /// </summary>
        internal static Stream networkerror
        {
            get { return typeof(Resources).Assembly.GetManifestResourceStream("Zui.Properties.networkerror.wav"); }
        }
    }
}
