/*
 * About dialog that sets its caption text from the soft type in GlobalCache and the ServerEnv app
 * setting, then appends a trimmed assembly version. Clicks counted on a text block reveal
 * GlobalCache.StartDate and can close the dialog with a true result.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using IxreTo.AlsaRix.Core;

namespace IxreTo.AlsaRix.Dialog
{
    public partial class AboutUs : Window
    {
        /// <summary>
        /// Counts left clicks on the text block across the window's lifetime and is never reset.
        /// </summary>
        private int ClickCount;

        public AboutUs()
        {
            InitializeComponent();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Topmost = true;
            string env = ConfigurationManager.AppSettings["ServerEnv"];
            // If no soft type and env pair matches, the caption keeps its XAML text, and the
            // version is still appended.
            if (GlobalCache.SoftType == "Futures")
            {
                if (env == "lyzg")
                {
                    this.HelpContent.Text = "远航资产";
                }
                else if (env == "prod")
                {
                    this.HelpContent.Text = "期货推手";
                }
                else if (env == "youcheng")
                {
                    this.HelpContent.Text = "北辰行情分析系统";
                }
                else if (env == "test")
                {
                    this.HelpContent.Text = "期货模拟";
                }
            }
            else if (GlobalCache.SoftType == "CFD")
            {
                if (env == "prod")
                {
                    this.HelpContent.Text = "CFDTrade";
                }
                else if (env == "test")
                {
                    this.HelpContent.Text = "CFD模拟";
                }
            }
            else if (GlobalCache.SoftType == "CFDOnly")
            {
                if (env == "prod")
                {
                    this.HelpContent.Text = "CFDTrade精简版";
                }
                else if (env == "test")
                {
                    this.HelpContent.Text = "CFD模拟精简版";
                }
            }

            string ver = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            this.HelpContent.Text = this.HelpContent.Text + "-Ver " + ver.TrimEnd('0').TrimEnd('.');
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ClickCount++;
            // Every eighth click (8, 16, 24…) shows and refreshes the start date.
            if ((this.ClickCount % 8) == 0)
            {
                this.StartDate.Visibility = Visibility.Visible;
                this.StartDate.Text = GlobalCache.StartDate;
            }

            // The fifteenth click sets a true DialogResult, which closes a modal window, so the
            // start date has been shown once by then.
            if ((this.ClickCount % 15)==0)
            {
                this.DialogResult = true;
            }
        }
    }
}
