/*
 * Describes a named custom layout as a tree of FourGird nodes that Newtonsoft.Json can save. Each
 * node has two sizes, two FourPanel settings and two nested FourGird slots, plus a FourParent link
 * back up the tree. The WPF Border and Grid references are skipped by the serializer, so a saved
 * layout keeps only numbers, flags and panel settings, and its controls must be attached again
 * after loading.
 */
using System.Windows.Controls;

namespace IxreTo.AlsaRix.Views {
    #region 布局

    public class CustomViewPage {
        public string ViewName { get; set; }

        public FourGird View { get; set; } = new FourGird();
    }

    public class FourGird {
        public double GridLength00 { get; set; }

        public double GridLength01 { get; set; }
        public int Level { get; set; }

        public bool TopLevel { get; set; }
        public int CurrentR { get; set; }
        public int CurrentC { get; set; }
        /// <summary>
        /// Excluded from JSON, so after deserializing, this and the other Border and Grid
        /// properties stay null until a view assigns them.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public Border Panel00 { get; set; }
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public Border Panel01 { get; set; }
        public FourPanel FourPanel00 { get; set; }

        public FourPanel FourPanel01 { get; set; }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public Grid Grid00 { get; set; }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public Grid Grid01 { get; set; }

        public FourGird FourGird00 { get; set; }

        public FourGird FourGird01 { get; set; }

        public FourGird FourParent { get; set; }

        /// <summary>
        /// This is a public field rather than a property, but Newtonsoft.Json still serializes it
        /// by default; it starts as true for new nodes.
        /// </summary>
        public bool HorizontalFlag = true;
    }

    public class FourPanel {
        ///<summary>
        /// 是否为空
        ///</summary>
        public bool EmptyFlag { get; set; }
        ///<summary>
        /// 自定义名称
        ///</summary>
        public string PanelName { get; set; }

        ///<summary>
        /// 指定合约
        ///</summary>
        public string GoodsNo { get; set; }

        ///<summary>
        /// 绑定主力合约
        ///</summary>
        public string CurrentDominantContract { get; set; }

        public int PanelType { get; set; }

        public Common.Enum.EnumKType KLineType { get; set; }
    }
    #endregion
}
