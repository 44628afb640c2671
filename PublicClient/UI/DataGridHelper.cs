/*
 * Extension helpers for the WPF DataGrid that fetch a row container by index and bind a text
 * column to InstrumentCode.
 */
using System.Windows.Controls;
using Entity;
using System.Windows.Data;
using Telerik.Windows.Controls;

namespace PublicClient.UI
{
    public static class DataGridHelper
    {
        /// <summary>
        /// 获取rowIndex所对应的DataGridRow对象。如果为空的话，说明需要进行UpdateLayout
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public static DataGridRow GetDataGridRow(this DataGrid dataGrid,int rowIndex)
        {
            // ContainerFromIndex returns null while the row has not been generated, for example
            // when it is scrolled out of view under virtualization. UpdateLayout forces generation
            // and the lookup is then tried once more, so the result can still be null.
            var dataGridRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            if (dataGridRow == null)
            {
                dataGrid.UpdateLayout();
                dataGridRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            }
            return dataGridRow;
        }
        public static void SetMatchingUI(DataGridTextColumn column)
        {   
            column.Binding = new  Binding("InstrumentCode");
        }
    }
}
