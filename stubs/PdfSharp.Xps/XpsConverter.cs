// Stand-in for PdfSharp.Xps (not available here): only XpsConverter.Convert, which AlsaRix's PdfXpsHelper calls.
// Converting XPS to PDF is beyond a stand-in, so Convert throws NotSupportedException. PdfXpsHelper.Save catches
// every exception and shows its message in an error box ("保存PDF出错"), so the user learns that no PDF was
// written and where the XPS file it had already saved lies; no placeholder PDF pretends to be the statement.
using System;

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        public static void Convert(string xpsFilename, string pdfFilename, int docIndex)
        {
            throw new NotSupportedException(string.Format(
                "此版本不能把 XPS 转换为 PDF（PdfSharp.Xps 仅为替代品），未生成 {1}。XPS 文件在：{0}\n" +
                "PDF export is not available in this build (PdfSharp.Xps is a stand-in); {1} was not written. The XPS file is at: {0}",
                xpsFilename, pdfFilename));
        }
    }
}
