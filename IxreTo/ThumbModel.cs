/*
 * Describes a drawn line for saving. A ThumbModel holds the line's name, kind, points and string
 * extras, and each PointModel ties a point to a bar time, a position inside that bar and a price.
 * Only members marked DataMember belong to the data contract, so MomentFlag is never written.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxreTo
{
    /// <summary>
    /// 一条画线:类型、各个点,下单线的附加数据;以 JSON 的 List&lt;ThumbModel&gt; 保存
    /// </summary>
    [DataContract]
    public class ThumbModel
    {
        /// <summary>
        /// 画线的名称(画线时的时间,条件单的下单线为条件单号)
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public LineMode Mode { get; set; }

        [DataMember]
        public List<PointModel> Points { get; set; } = new List<PointModel>();

        /// <summary>
        /// 附加数据:BoardLogCount、IsAction、UpDown
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Dic { get; set; }

        /// <summary>
        /// 临时画上去的线(条件单),不保存
        /// </summary>
        public bool MomentFlag { get; set; }
    }

    /// <summary>
    /// 画线上的一个点:所在K线的时间,在这根K线内的位置(0..1),价格
    /// </summary>
    [DataContract]
    public class PointModel
    {
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public double Offset { get; set; }

        [DataMember]
        public double Value { get; set; }
    }
}
