/*
 * Manages the saved custom pages held in GlobalCache.CustomViewList, which the grid displays.
 * Clicking a row copies its name into the text box. Delete removes the selected page and rewrites
 * the whole list as JSON to GlobalCache.CustomPagePath. Save writes nothing itself; it hands the
 * entered name back through CustomViewName and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxreTo.AlsaRix.Core;
using Newtonsoft.Json;
using System.IO;
using IxreTo.AlsaRix.Views;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// CustomViewManager.xaml 的交互逻辑
    /// </summary>
    public partial class CustomViewManager : Window
    {
        /// <summary>
        /// Assigned only when Save passes the empty-name check.
        /// </summary>
        public String CustomViewName { get; set; }

        public CustomViewManager()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(CustomViewManager_Loaded);
            this.buttonSave.Click += new RoutedEventHandler(ButtonSave_Click);
            this.buttonCancel.Click += new RoutedEventHandler(ButtonCancel_Click);
            this.buttonDelete.Click += new RoutedEventHandler(ButtonDelete_Click);
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            CustomViewPage SelectedViewPage = this.dataGridCustomView.SelectedItem as CustomViewPage;
            if (SelectedViewPage == null)
            {
                return;
            }
            if (MessageBox.Show("确认删除自定义页面[" + SelectedViewPage.ViewName + "]？", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // The grid is bound to this same list, so the selected object is the instance that
                // gets removed.
                GlobalCache.CustomViewList.Remove(SelectedViewPage);
                // OpenOrCreate keeps the old file contents. SetLength trims the file to the new
                // size before writing; without it, a shorter JSON would leave stale trailing
                // bytes.
                using (FileStream stream = new FileStream(GlobalCache.CustomPagePath, FileMode.OpenOrCreate))
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    // Ignoring reference loops keeps serialization from throwing on objects that
                    // point back to themselves.
                    settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                    byte[] byteValue = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(GlobalCache.CustomViewList, settings));
                    stream.SetLength(byteValue.Length);
                    stream.Write(byteValue, 0, byteValue.Length);
                }
                // Rebinds the grid so the deleted page disappears from view.
                ReflushDate();
                
            }
        }

        private void ButtonCancel_Click(object sender,RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Only an empty string is rejected; a name made of spaces passes.
            if (string.IsNullOrEmpty(this.textBoxViewName.Text))
            {
                MessageBox.Show("页面名称不能为空", "系统提示", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.None, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            this.CustomViewName = this.textBoxViewName.Text;
            this.DialogResult = true;
        }

        private void CustomViewManager_Loaded(object sender,RoutedEventArgs e)
        {
            ReflushDate();
        }

        private void ReflushDate()
        {
            
            // Clearing ItemsSource first forces the grid to re-read the list. Assigning the same
            // instance again would not refresh it.
            this.dataGridCustomView.ItemsSource = null;
            this.dataGridCustomView.ItemsSource = GlobalCache.CustomViewList;
        }

        private void dataGridCustomView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Fills the name box from the clicked row. Nothing changes when no row is selected.
            CustomViewPage SelectedViewPage = this.dataGridCustomView.SelectedItem as CustomViewPage;
            if (SelectedViewPage != null)
            {
                this.textBoxViewName.Text = SelectedViewPage.ViewName;
            }
        }
    }
}
