/*
 * A settings control for choosing self-selected instruments, where the left grid lists the
 * instrument whitelist and the right grid the current choice. Both grids are bound to
 * ObservableCollections built on Loaded, so Add and Delete change the right list in memory only.
 * The change is written back through BLLFactory only when the hosting window calls TriggerEvent
 * with Confirm or Apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Entity;
using BLL;

namespace PublicClient.UI
{
    /// <summary>
    /// SelfInstrumentsSettingCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class SelfInstrumentsSettingCtrl : UserControl, ICommonUIEvent
    {
        private ObservableCollection<InstrumentBaseInfo> _dgLeftDataSource;
        private ObservableCollection<InstrumentBaseInfo> _dgRightDataSource;

        public SelfInstrumentsSettingCtrl()
        {
            InitializeComponent();
            InitUI();

            // Data is loaded on Loaded and not in the constructor, so each time Loaded fires both
            // lists are rebuilt from BLLFactory and any unsaved choices are dropped.
            this.Loaded += SelfInstrumentsSettingCtrl_Loaded;
        }

        private void InitUI()
        {
            // Column 0 of each grid must be a DataGridTextColumn, because it is rebound to
            // InstrumentCode here.
            DataGridHelper.SetMatchingUI(dgLeft.Columns[0] as DataGridTextColumn);
            DataGridHelper.SetMatchingUI(dgRight.Columns[0] as DataGridTextColumn);
        }

        private void SelfInstrumentsSettingCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            List<InstrumentBaseInfo> dataSource = BLLFactory.Instance.InstrumentWhiteList.DataList;
            if (dataSource != null)
            {
                if (IxreTo.AlsaRix.Core.GlobalCache.SoftType == "CFDOnly")
                {
                    // In CFDOnly mode only instruments whose ProductId parses to a value from 1
                    // through 4 are offered, so every ProductId must be numeric.
                    dataSource = dataSource.Where(s => int.Parse(s.ProductId) <= 4 && int.Parse(s.ProductId) > 0).OrderBy(x => x.InstrumentCode).ToList();
                }
                else
                {
                    dataSource = dataSource.OrderBy(x => x.InstrumentCode).ToList();
                }
                _dgLeftDataSource = new ObservableCollection<InstrumentBaseInfo>(dataSource);
            }
            else
            {
                _dgLeftDataSource = new ObservableCollection<InstrumentBaseInfo>();
            }

            dgLeft.ItemsSource = _dgLeftDataSource;

            List<InstrumentBaseInfo> dataSource2 = BLLFactory.Instance.InstrumentSelfChoose.DataList;
            if (dataSource2 != null)
            {
                // Both lists are sorted by InstrumentCode only when they are loaded, and later
                // additions are appended at the end.
                dataSource2 = dataSource2.OrderBy(x => x.InstrumentCode).ToList();
                _dgRightDataSource = new ObservableCollection<InstrumentBaseInfo>(dataSource2);
            }
            else
            {
                _dgRightDataSource = new ObservableCollection<InstrumentBaseInfo>();
            }
            dgRight.ItemsSource = _dgRightDataSource;
        }

        private void dgLeft_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnAdd_Click(sender, e);
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (dgLeft.SelectedItems != null)
            {
                foreach (var item in dgLeft.SelectedItems)
                {
                    InstrumentBaseInfo instrumentBaseInfo= item as InstrumentBaseInfo;
                    // Contains relies on InstrumentBaseInfo equality to skip instruments already
                    // chosen, so repeated adds or double-clicks do not create duplicate entries.
                    if (instrumentBaseInfo!= null
                        && !_dgRightDataSource.Contains(instrumentBaseInfo))
                    {
                        _dgRightDataSource.Add(instrumentBaseInfo);
                    }
                }
            }
        }

        private void dgRight_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnDelete_Click(sender, e);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (dgRight.SelectedItems != null)
            {
                // The selected items are copied first because removing them from the source
                // changes SelectedItems, which would otherwise be enumerated during the removal.
                List<InstrumentBaseInfo> removeItems = new List<InstrumentBaseInfo>();
                foreach (var item in dgRight.SelectedItems)
                {
                    removeItems.Add(item as InstrumentBaseInfo);
                }
                removeItems.ForEach(x => _dgRightDataSource.Remove(x));
            }
        }

        public void TriggerEvent(EnumCommonUIEvents eventCode, object sender, RoutedEventArgs e)
        {
            // Confirm and Apply both save a snapshot of the right list, and all other event codes
            // are ignored.
            if (eventCode == EnumCommonUIEvents.Confirm || eventCode == EnumCommonUIEvents.Apply)
            {
                // 更新自选合约
                List<InstrumentBaseInfo> dataSource = _dgRightDataSource.ToList<InstrumentBaseInfo>();
                BLLFactory.Instance.InstrumentSelfChoose.Update(dataSource);
            }
        }

        private void dataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing one grid clears the selection in the other, so at most one grid shows a
            // selection at a time. Any sender other than dgLeft is treated as the right grid.
            if (sender == dgLeft)
            {
                if (dgRight.SelectedItems.Count > 0)
                {
                    dgRight.UnselectAll();
                }
            }
            else
            {
                if (dgLeft.SelectedItems.Count > 0)
                {
                    dgLeft.UnselectAll();
                }
            }
        }
    }
}
