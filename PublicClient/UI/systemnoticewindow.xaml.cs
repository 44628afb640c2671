/*
 * Shows system notices in a small window that setText slides up from below the screen to the
 * bottom-right of the work area, holds briefly, then slides back down and closes. Two dispatcher
 * timers run in sequence: the open timer raises the window and, once it reaches StopTop, starts
 * the close timer. Clicking the title stops both timers, enlarges the window and shows the full
 * notice stored by setText. LoginShowAllNotice instead lists several notices in a fixed large
 * window with no animation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PublicClient.UI
{
    /// <summary>
    /// systemnoticewindow.xaml 的交互逻辑
    /// </summary>
    public partial class SystemNoticeWindow : Window
    {
        /// <summary>
        /// Notice last passed to setText; RefreshUIText reads it, so the title click assumes
        /// setText ran first.
        /// </summary>
        private Entity.SystemNotice info_;
        private DispatcherTimer openTimer = new DispatcherTimer();//弹出系统消息
        private DispatcherTimer ClossTimer = new DispatcherTimer();
        public double StopTop { get; set; }
        /// <summary>
        /// Makes the title click act only once per window.
        /// </summary>
        private bool is_clicked_;
        public SystemNoticeWindow()
        {
            InitializeComponent();
            this.icon.Source = new BitmapImage(new Uri(IxreTo.AlsaRix.Controls.TitleBar.path, UriKind.Relative));
            is_clicked_ = false;
        }

        /// <summary>
        /// Builds one tab-indented block per notice (title, time, content, dashed separator); an
        /// empty list leaves the text empty. No timers start, so the window stays where it is
        /// placed here.
        /// </summary>
        public void LoginShowAllNotice(List<Entity.SystemNotice> infos)
        {
            string ss = "";
            foreach (var info in infos){
                ss += "\t\t\t\t";
                ss += info.Title;
                ss += "\n";
                ss += "\t\t\t\t\t\t\t\t";
                ss += info.Time;
                ss += "\n";
                ss += "  ";
                ss += info.Content;
                ss += "\n";
                ss += "-------------------------------------------------------------";
                ss += "\n";
            }
            ContentText.Text = ss;
            this.Width = 600;
            this.Height = 450;
            this.Left = 300;
            this.Top = 100;
        }
        /// <summary>
        /// 设置提示窗口内容
        /// </summary>
        /// <param name="info"></param>
        public void setText(Entity.SystemNotice info)
        {
            info_ = info;
            this.Title = info.Title;
            string ss = "";           
            ss += "\t\t\t\t\t";
            ss += info.Time;          
            ss += "\n";
            // Content longer than 100 characters is cut for the popup, e.g. 250 characters become
            // the first 100 plus "..."; the full text appears after a title click.
            if (info.Content.Length>100){
                ss += info.Content.Substring(0, 100); 
                ss += "...\n";
            }
            else{
                ss += info.Content;
            }
            ContentText.Text = ss;
            Popup();
        }

        private void btnTitle_Click(object sender, RoutedEventArgs e)
        {
            if (is_clicked_){
                return;
            }
            is_clicked_ = true;
            btnTitle.IsEnabled = false;
            // Stopping both timers keeps the window from sliding away or closing while the user
            // reads.
            openTimer.Stop();
            ClossTimer.Stop();
            this.Width = 600;
            this.Height = 450;
            this.Left = 300;
            this.Top = 100;
            RefreshUIText();
        }
        private void RefreshUIText() {
            btnTitle.Visibility = System.Windows.Visibility.Collapsed;
            string info_text = "";
            info_text += "\t\t\t" + info_.Title;
            info_text += "\n";
            info_text += "\t\t\t\t\t\t\t";
            info_text += info_.Time;
            info_text += "\n";
            info_text += "   " + info_.Content;          
            ContentText.Text = info_text;               
        }
        public void Popup()
        {
            openTimer.Interval = TimeSpan.FromMilliseconds(273);//打开倒记时间设为273毫秒 
            openTimer.Tick += new EventHandler(OpenTimer_Tick);
            //一段时间让窗口自动关闭
            ClossTimer.Interval = TimeSpan.FromMilliseconds(2273);
            ClossTimer.Tick += new EventHandler(ClossTimer_Tick);
            //设置右下角像素
            this.Left = System.Windows.SystemParameters.WorkArea.Width - this.Width;
            // Starts just below the primary screen so the first open ticks slide it into view.
            this.Top = System.Windows.SystemParameters.PrimaryScreenHeight;
            // Example: work area height 1040 and window height 200 give StopTop 840, so from a
            // screen height of 1080 it rises 240 px, which is 48 steps of 5 px.
            StopTop = SystemParameters.WorkArea.Height - this.Height;//获取我们消息对话框一共可以上浮的距离
            openTimer.Start();
        }

        void OpenTimer_Tick(object sender, EventArgs e)
        {
            if (this.Top > this.StopTop)
            {
                // The first tick waits 273 ms; later steps run every 10 ms.
                this.openTimer.Interval = TimeSpan.FromMilliseconds(10);
                // Math.Max clamps the last step so Top lands exactly on StopTop.
                this.Top = Math.Max(this.StopTop, this.Top - 5);
                return;
            }
            this.openTimer.Stop();
            this.ClossTimer.Start();
        }
        private void ClossTimer_Tick(object sender, EventArgs e)
        {
            if (this.Top < System.Windows.SystemParameters.PrimaryScreenHeight){
                // The first close tick comes after a 2273 ms pause, then the window drops 5 px
                // every 10 ms until it is off screen.
                this.ClossTimer.Interval = TimeSpan.FromMilliseconds(10);
                this.Top = this.Top + 5;
                return;
            }
            this.ClossTimer.Stop();
            this.Close();
        }

        private void StartDrag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e){
            try{
                // DragMove throws InvalidOperationException when the left button is no longer
                // pressed, so the exception is swallowed.
                this.DragMove();
            }
            catch{
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
    }
}
