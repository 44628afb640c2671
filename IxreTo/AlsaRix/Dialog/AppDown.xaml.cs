/*
 * Shows a dialog whose image is downloaded when the window loads. The Loaded handler picks one of
 * three image addresses from GlobalCache.SoftType, and GetImageFromResponse fetches the bytes with
 * a small retry loop. The handler then decodes those bytes into imageAppDown. If the download
 * yields null, the handler returns and the image stays empty.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Net;
using System.IO;
using IxreTo.AlsaRix.Core;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// AppDown.xaml 的交互逻辑
    /// </summary>
    public partial class AppDown : Window
    {
        public AppDown()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(AppDown_Loaded);
        }

        void AppDown_Loaded(object sender, RoutedEventArgs e)
        {
            String url = "http://download.example/cfd-app.png";
            // Both sides are upper-cased, so the match ignores case. When SoftType matches neither
            // value, the first address is kept.
            if (GlobalCache.SoftType.ToUpper() == "Futures".ToUpper())
            {
                url = "http://download.example/futures-app.png";
            }
            if (GlobalCache.SoftType.ToUpper() == "CFDOnly".ToUpper())
            {
                url = "http://download.example/cfd-only-app.png";
            }
            byte[] imageBy = GetImageFromResponse(url);
            // Null means the request failed, either after its retries or with an error that is not
            // retried.
            if (imageBy == null)
            {
                return;
            }
            MemoryStream stream = new MemoryStream(imageBy);
            // BitmapFrame.Create decodes the downloaded bytes from the in-memory stream.
            imageAppDown.Source = BitmapFrame.Create(stream);
        }

        /// <summary>  
        /// 输入一个URL，返回图片数据  
        /// </summary>  
        public static byte[] GetImageFromResponse(string url, string cookie = null)
        {
            // Counts failed tries. The first failure makes it 1 and the second makes it 2, and
            // both continue. The third makes it 3, which is not below 3, so at most three requests
            // are made.
            int attempts = 0;
            while (true)
            {
                try
                {
                    WebRequest request = WebRequest.Create(url);
                    // The cookie is optional and is only sent when it is not blank.
                    if (!string.IsNullOrWhiteSpace(cookie))
                    {
                        request.Headers[HttpRequestHeader.Cookie] = cookie;
                    }
                    using (Stream responeStream = request.GetResponse().GetResponseStream())
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            byte[] buffer = new byte[1024];
                            int size;
                            // Copies the response in 1024-byte chunks until Read returns 0 at the
                            // end of the stream.
                            while ((size = responeStream.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                ms.Write(buffer, 0, size);
                            }
                            return ms.ToArray();
                        }
                    }
                }
                catch (System.Net.WebException ex) 
                {
                    // Only a WebException whose message exactly equals this localized text is
                    // retried. Any other WebException returns null at once, and other exception
                    // types propagate to the caller.
                    if (ex.Message == "基础连接已经关闭: 发送时发生错误。" && ++attempts < 3)
                    {
                        continue;
                    }
                    return null;
                }
            }
        }

    }
}
