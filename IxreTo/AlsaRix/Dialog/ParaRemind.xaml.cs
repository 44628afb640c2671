/*
 * Shows a purchase reminder whose labels depend on AppGlobal.ParaBuyFinished and the logged-in
 * user's Days. The window redraws those labels when it loads and again whenever the login service
 * raises OnPayIndexChange. OK returns true when purchasing is not open yet or the user has days
 * left, and false otherwise. Cancel always returns false. The buy link opens the pay page with the
 * session token, but only once purchasing is open.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BLL;
using Common.Util;
using Entity;
using IxreTo.AlsaRix.Core;
using Newtonsoft.Json.Linq;
using LogHelper;
using System.Security.Policy;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// ParaRemind.xaml 的交互逻辑
    /// </summary>
    public partial class ParaRemind : Window
    {
        /// <summary>
        /// Built once when the type is first used. A missing UserAddress setting concatenates as
        /// empty, leaving just the hash route.
        /// </summary>
        public static string payurl = ConfigurationManager.AppSettings["UserAddress"] + "/#/buyIndex";
        public ParaRemind()
        {
            InitializeComponent();
            buttonCancel.Click += ButtonCancel_Click;
            buttonOK.Click += ButtonOK_Click;
            this.Loaded += ParaRemind_Loaded;
            labelToBuyLink.MouseLeftButtonUp += LabelToBuyLink_MouseLeftButtonUp;
            // 增加判断--限时免费 可购买
            BLLFactory.Instance.Login.OnPayIndexChange += Login_OnPayIndexChange;
        }
        // 用于环境配置信息更新时立刻刷新显示
        private void Login_OnPayIndexChange(Entity.User obj)
        {
            this.Dispaly();
        }
        private void LabelToBuyLink_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The click does nothing unless purchasing is open and a token exists. The URL passed
            // on is payurl + "?token=" + token, which opens in the system's default handler.
            if (AppGlobal.ParaBuyFinished && !String.IsNullOrEmpty(ServiceProxy.DispatcherConverter.Token))
            {
                Process.Start(payurl + "?token=" + ServiceProxy.DispatcherConverter.Token);
            }
        }

        private void ParaRemind_Loaded(object sender, RoutedEventArgs e)
        {
            Dispaly();
        }
        /// <summary>
        /// Covers three states. When purchasing is open and Days is above 0, only the three buy
        /// labels show. When purchasing is open and Days is 0 or less, the purchased label and link
        /// show. When purchasing is not open, the link shows the limited-time text and the
        /// purchased label is Hidden, so it still keeps its layout space.
        /// </summary>
        private void Dispaly()
        {
            if (AppGlobal.ParaBuyFinished)
            {
                if (BLLFactory.Instance.Login.LoginUser.Days > 0)
                {
                    labelPurchased.Visibility = System.Windows.Visibility.Collapsed;
                    labelToBuyLink.Visibility = System.Windows.Visibility.Collapsed;
                    labelToBuy1.Visibility = System.Windows.Visibility.Visible;
                    labelToBuy2.Visibility = System.Windows.Visibility.Visible;
                    labelToBuy3.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    labelPurchased.Visibility = System.Windows.Visibility.Visible;
                    labelToBuyLink.Visibility = System.Windows.Visibility.Visible;
                    labelToBuy1.Visibility = System.Windows.Visibility.Collapsed;
                    labelToBuy2.Visibility = System.Windows.Visibility.Collapsed;
                    labelToBuy3.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                labelPurchased.Visibility = System.Windows.Visibility.Hidden;
                labelToBuyLink.Visibility = System.Windows.Visibility.Visible;
                labelToBuyLink.Content = "限时免费";
                labelToBuy1.Visibility = System.Windows.Visibility.Collapsed;
                labelToBuy2.Visibility = System.Windows.Visibility.Collapsed;
                labelToBuy3.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Uses the same branches as Dispaly, so the dialog result matches what the labels show.
        /// </summary>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            if (AppGlobal.ParaBuyFinished)
            {
                if (BLLFactory.Instance.Login.LoginUser.Days > 0)
                {
                    this.DialogResult = true;
                }
                else
                {
                    this.DialogResult = false;
                }
            }
            else
            {
                this.DialogResult = true;
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
