/*
 * The caller sets NoticeTitle and NotiiceContent before showing the window. On Loaded, the title
 * goes to both the window and its header, and the content is wrapped in a UTF-8 HTML page.
 */
using System.Windows;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// 公告弹窗:标题与公告内容(HTML)
    /// </summary>
    public partial class NoticeWeb : Window
    {
        public int NoticeId { get; set; }
        public string NoticeTitle { get; set; }
        public string NotiiceContent { get; set; }

        public NoticeWeb()
        {
            InitializeComponent();
        }

        private void NoticeWeb_Loaded(object sender, RoutedEventArgs e)
        {
            Title = title.Text = NoticeTitle;
            // The content is inserted as HTML markup; the charset meta makes the browser decode
            // the text as UTF-8.
            content.NavigateToString("<html><head><meta charset=\"utf-8\"></head><body>" + NotiiceContent + "</body></html>");
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
