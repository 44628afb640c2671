/*
 * Saves a WPF visual as a PDF by first writing it into a temporary XPS package and then converting
 * that file with PdfSharp.Xps.
 */
using System;
using System.Text;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Media;
using System.IO;
using System.Windows;
///
/// XPS转PDF,非线程安全
///
using PdfSharp.Xps;

namespace PublicClient.UI
{
    public class PdfXpsHelper
    {

        public static void Save(Visual visual, string filename)
        {
            try
            {
                string tmpXPSfile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "report.xps");
                //保存到XPS
                if (System.IO.File.Exists(tmpXPSfile))
                {
                    // The fixed temporary file is removed first so the new package is not opened
                    // on top of stale content.
                    System.IO.File.Delete(tmpXPSfile);
                }
                XpsDocument xpsd = new XpsDocument(tmpXPSfile, System.IO.FileAccess.ReadWrite);
                SaveVisual(XpsDocument.CreateXpsDocumentWriter(xpsd), visual);
                // The package is closed before conversion so the converter reads a complete file.
                xpsd.Close();
                //转换为PDF
                XpsConverter.Convert(tmpXPSfile, filename, 0);
            }
            catch (Exception e)
            {
                // Any failure is shown in a message box over the main window and is not passed
                // back to the caller.
                MessageBoxHelper.Error("保存PDF出错", e.Message, System.Windows.Application.Current.MainWindow);
            }
        }
        /// <summary>
        /// The visual must be a FrameworkElement. Its Width and Height are pinned to the current
        /// rendered size so the written page matches the screen, and the element keeps those fixed
        /// sizes afterwards.
        /// </summary>
        static private void SaveVisual(XpsDocumentWriter xpsdw, Visual v)
        { (v as FrameworkElement).Width = (v as FrameworkElement).ActualWidth; (v as FrameworkElement).Height = (v as FrameworkElement).ActualHeight;  
        Visual _v = v as FrameworkElement; xpsdw.Write(_v); return; }
    }
}
