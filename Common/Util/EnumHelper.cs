/*
 * Reflection helpers that read attributes off enum members, chiefly DescriptionAttribute. They let
 * display text be looked up per value or built into a description-to-value table. A separate
 * helper maps WPF keys to short labels for number and keypad keys.
 */
using System;
using System.Windows.Input;

using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Common.Util
{
    public static class EnumHelper
    {
        public static T GetEnumAttribute<T>(System.Enum enumValue) where T : Attribute
        {
            Type type = enumValue.GetType();
            // GetName returns null for a value with no declared member, such as a cast integer or
            // combined flags, and the method then returns null instead of reflecting.
            string value = System.Enum.GetName(type, enumValue);

            if (value == null)
                return null;

            // Only attributes placed directly on the member's field are read, without inherited
            // ones, and the first one of type T is returned.
            foreach (var obj in type.GetField(value).GetCustomAttributes(typeof(T), false))
            {
                if (obj is T)
                {
                    return (T)obj;
                }
            }
            return null;
        }

        public static string GetDescription(this System.Enum enumValue)
        {
            DescriptionAttribute attribute = GetEnumAttribute<DescriptionAttribute>(enumValue);

            if (attribute == null)
            {
                return null;
            }

            return attribute.Description;
        }

        public static Dictionary<string, T> GetEnumDescriptionValues<T>() where T : struct
        {
            Dictionary<string, T> dict = new Dictionary<string, T>();
            // A non-enum T returns an empty table. Each member's description becomes the key, so
            // two members sharing a description leave only the later one, and a member with no
            // Description gives a null key, which makes the indexer throw.
            if (typeof(System.Enum) != typeof(T).BaseType)
                return dict;
            foreach (object item in System.Enum.GetValues(typeof(T)))
            {
                string key = ((System.Enum)item).GetDescription();
                T val = (T)item;
                dict[key] = val;
            }
            return dict;
        }

        public static string GetKeyString(this Key key)
        {
            // NumPad3 becomes 小键盘3; for D0 to D9 the letter D is dropped, so D7 becomes 7.
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
            {
                return key.ToString().Replace("NumPad", "小键盘");
            }

            if (key >= Key.D0 && key <= Key.D9)
            {
                return key.ToString().Replace("D", "");
            }

            switch (key)
            {
                case Key.Add:
                    {
                        return "小键盘+";
                    }

                case Key.Subtract:
                    {
                        return "小键盘-";
                    }

                case Key.Multiply:
                    {
                        return "小键盘*";
                    }

                case Key.Divide:
                    {
                        return "小键盘/";
                    }

                case Key.Decimal:
                    {
                        return "小键盘.";
                    }

                default:
                    {
                        return key.ToString();
                    }
            }
        }
    }
}
