/*
 * Keeps the hotkey tree in an XML file. Load reads a HotKeys root whose Item elements, nested to
 * any depth, become HotKeyItem objects keyed by title. Save writes the same tree back in the same
 * shape, and Restore copies a defaults file over the user file and loads it again. ParseHotKeyItem
 * and CreateItemElement mirror each other recursively, so attributes written by Save parse back to
 * the same values. Load, Save and Restore log exceptions instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Entity;
using System.Xml.Linq;
using System.Windows.Input;
using Common.Util;

namespace BLL.LocalCache
{
    public class HotKeyLocalCache
    {
        public const string MENU_HOTKEY = "菜单热键";
        public const string FUNCTION_HOTKEY = "功能热键";

        string _filePath;
        string _originalFilePath;

        /// <summary>
        /// 第1级根项
        /// </summary>
        public Dictionary<string, HotKeyItem> RootItems { get; set; }

        public HotKeyLocalCache()
        {
            // Both paths are fixed under the application data folder; the second holds the
            // defaults that Restore copies over the first.
            _filePath = Path.Combine(AppGlobal.ApplicationDataPath, @"System\Hotkey.cfg");
            _originalFilePath = Path.Combine(AppGlobal.ApplicationDataPath, @"System\HotKeyOri.cfg");
        }
        /// <summary>
        /// 加载
        /// </summary>
        public void Load()
        {
            try
            {
                // If the file is missing or is not valid XML, this throws before RootItems is
                // replaced, so the items loaded earlier stay.
                XElement xRoot = XDocument.Load(_filePath).Element("HotKeys");

                // A failure after this point leaves RootItems holding only the items parsed so
                // far.
                RootItems = new Dictionary<string, HotKeyItem>();

                IEnumerable<XElement> xItems = xRoot.Elements("Item");
                foreach (XElement xItem in xItems)
                {
                    HotKeyItem rootItem = ParseHotKeyItem(xItem);
                    // Root items are keyed by Title, so a later item with the same title replaces
                    // an earlier one.
                    RootItems[rootItem.Title] = rootItem;
                }
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HotKeyLocalCache.Load()", ex);
            }
        }

        private List<HotKeyItem> GetHotKeyItems(XElement xRoot, string groupName)
        {
            List<HotKeyItem> items = new List<HotKeyItem>();

            IEnumerable<XElement> xItems = xRoot.Element(groupName).Elements("Item");
            foreach (XElement xItem in xItems)
            {
                HotKeyItem item = ParseHotKeyItem(xItem);
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// 解析热键项
        /// </summary>
        /// <param name="xItem"></param>
        /// <returns></returns>
        private HotKeyItem ParseHotKeyItem(XElement xItem)
        {
            // Title is required: without it, .Value on null throws, which aborts the whole Load.
            string title = xItem.Attribute("Title").Value;
            var modifierAttribute = xItem.Attribute("Modifier");
            string modifier = modifierAttribute == null ? "" : modifierAttribute.Value;
            var keyAttribute = xItem.Attribute("Key");
            string key = keyAttribute == null ? "" : keyAttribute.Value;
            var rangeAttribute = xItem.Attribute("Range");
            string range = rangeAttribute == null ? "" : rangeAttribute.Value;
            ModifierKeys modifierKeys;
            // When the attribute is missing or cannot be parsed, Enum.TryParse leaves the default,
            // ModifierKeys.None or Key.None. A combination such as "Control, Shift" parses as
            // flags.
            Enum.TryParse<ModifierKeys>(modifier, out modifierKeys);
            Key enumKey;
            Enum.TryParse<Key>(key, out enumKey);
            string[] rangeStrs = range.Split('-');
            // Range defaults to A to Z, and only a value with exactly one '-' overrides it. For
            // example "D0-D9" gives D0 and D9; a half that cannot be parsed becomes Key.None.
            Key rangeStart = Key.A, rangeEnd = Key.Z;
            if (rangeStrs.Length == 2)
            {
                Enum.TryParse<Key>(rangeStrs[0], out rangeStart);
                Enum.TryParse<Key>(rangeStrs[1], out rangeEnd);
            }

            HotKeyItem rootItem = new HotKeyItem()
            {
                Title = title,
                ModifierKeys = modifierKeys,
                Key = enumKey,
                Range = new Tuple<Key, Key>(rangeStart, rangeEnd)
            };
            var subItems = xItem.Elements("Item");
            // Items stays null when there are no child elements; each child gets ParentItem set to
            // this item.
            if (subItems.Count() > 0)
            {
                rootItem.Items = new List<HotKeyItem>();
                foreach (XElement xItem2 in subItems)
                {
                    HotKeyItem item = ParseHotKeyItem(xItem2);
                    item.ParentItem = rootItem;
                    rootItem.Items.Add(item);
                }
            }

            return rootItem;
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // When no items were ever loaded or assigned, the file is left as it is.
            if (this.RootItems == null)
                return;
            
            try
            {
                XDocument xDoc = new XDocument();
                XElement xRoot = new XElement("HotKeys");

                foreach(HotKeyItem rootItem in this.RootItems.Values)
                {
                    XElement xRootItem = CreateItemElement(rootItem);
                    xRoot.Add(xRootItem);
                }
                
                xDoc.Add(xRoot);
                // Replaces the file with the current tree, with root items in the dictionary's
                // enumeration order.
                xDoc.Save(_filePath);
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HotKeyLocalCache.Save()", ex);
            }
        }
        /// <summary>
        /// 恢复默认
        /// </summary>
        public void Restore()
        {
            try
            {
                // Overwrites the user file with the defaults; if the copy throws, Load is not run
                // and the current items remain.
                File.Copy(_originalFilePath, _filePath, true);
                this.Load();
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HotKeyLocalCache.Restore()", ex);
            }
        }

        private XElement CreateGroupElement(string groupName, List<HotKeyItem> hotKeyItems)
        {
            XElement xRoot = new XElement(groupName);
            foreach (HotKeyItem item in hotKeyItems)
            {
                XElement xItem = CreateItemElement(item);
                xRoot.Add(xItem);
            }
            return xRoot;
        }

        private XElement CreateItemElement(HotKeyItem hotKeyItem)
        {
            XElement xItem = new XElement("Item");

            xItem.Add(new XAttribute("Title", hotKeyItem.Title));
            // ToString writes enum names, for example "Control, Shift" for combined modifiers,
            // which ParseHotKeyItem reads back with Enum.TryParse.
            xItem.Add(new XAttribute("Modifier", hotKeyItem.ModifierKeys.ToString()));
            xItem.Add(new XAttribute("Key", hotKeyItem.Key.ToString()));
            // Written as "Start-End", for example "A-Z", the exact two-part form the parser splits
            // on '-'.
            string range = string.Format("{0}-{1}", hotKeyItem.Range.Item1.ToString(), hotKeyItem.Range.Item2.ToString());
            xItem.Add(new XAttribute("Range", range));

            if (hotKeyItem.Items != null && hotKeyItem.Items.Count > 0)
            {
                foreach (HotKeyItem hItem in hotKeyItem.Items)
                {
                    XElement xItem2 = CreateItemElement(hItem);
                    xItem.Add(xItem2);
                }
            }
            return xItem;
        }

    }
}
