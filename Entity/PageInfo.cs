/*
 * Holds one page of results of type T along with its paging numbers, filled from an optional
 * ProtoBody_PageInfo struct. Each property notifies only when its value changes. Update copies
 * another page into this instance, so bound views refresh in place without being given a new
 * object.
 */
using System.Collections.Generic;
using Common.Constant;
using Common.Struct;

namespace Entity
{
    /// <summary>
    /// 分页数据类
    /// </summary>
    public class PageInfo<T> : PropertyChangedBase
    {
        private int _recordCount;
        /// <summary>
        /// 总记录数
        /// </summary>
        public int RecordCount
        {
            get { return _recordCount; }
            set
            {
                if (value != _recordCount)
                {
                    _recordCount = value;
                    NotifyPropertyChanged("RecordCount");
                }
            }
        }

        private int _pageSize;
        /// <summary>
        /// 页大小
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                if (value != _pageSize)
                {
                    _pageSize = value;
                    NotifyPropertyChanged("PageSize");
                }
            }
        }

        private int _pageIndex;
        /// <summary>
        /// 页索引，从1开始
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                if (value != _pageIndex)
                {
                    _pageIndex = value;
                    NotifyPropertyChanged("PageIndex");
                }
            }
        }

        private List<T> _dataList;
        /// <summary>
        /// 数据列表
        /// </summary>
        public List<T> DataList
        {
            get { return _dataList; }
            set
            {
                // The list is compared by reference, so adding items to the same list instance
                // raises no notification.
                if (value != _dataList)
                {
                    _dataList = value;
                    NotifyPropertyChanged("DataList");
                }
            }
        }

        public PageInfo()
        {

        }

        /// <summary>
        /// A null struct leaves all three counters at 0, while DataList is assigned in either case.
        /// </summary>
        public PageInfo(ProtoBody_PageInfo? pageInfo, List<T> dataList)
        {
            if (pageInfo != null)
            {
                RecordCount = pageInfo.Value.recordCount;
                PageSize = pageInfo.Value.pageSize;
                // The stored index is one less than the received pageIndex: a received 3 is stored
                // as 2, and a received 0 becomes -1.
                PageIndex = pageInfo.Value.pageIndex - 1;
            }

            DataList = dataList;

        }

        public PageInfo(ProtoBody_PageInfo? pageInfo)
            : this(pageInfo, null)
        {

        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="other"></param>
        public void Update(PageInfo<T> other)
        {
            // Copies the counters through the setters. DataList then takes other's list reference,
            // so both pages share one list afterwards.
            RecordCount = other.RecordCount;
            PageSize = other.PageSize;
            PageIndex = other.PageIndex;
            RecordCount = other.RecordCount;
            DataList = other.DataList;
        }
    }
}
