/*
 * Node of a hot-key tree: Items holds the children and ParentItem points back up, with both links
 * set by whoever builds the tree.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Entity
{
    /// <summary>
    /// 热键项:标题、组合键、可用按键范围及子项
    /// </summary>
    public class HotKeyItem
    {
        public string Title { get; set; }
        public ModifierKeys ModifierKeys { get; set; }
        public Key Key { get; set; }
        public Tuple<Key, Key> Range { get; set; }
        public List<HotKeyItem> Items { get; set; }
        public HotKeyItem ParentItem { get; set; }
    }
}
