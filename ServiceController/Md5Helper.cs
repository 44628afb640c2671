/*
 * Returns the MD5 hash of a string as 32 lowercase hex characters. The text is encoded with
 * Encoding.Default, so the same string can give different bytes, and so a different hash, where
 * the default encoding differs.
 */
using System;
using System.Text;

namespace ServiceController
{
    public class Md5Helper
    {
        /// <summary>
        /// md5静态方法，便于调用
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string Encrypt(string text)
        {
            //将要加密的字符串转换为byte数组，否则无法进行加密
            Byte[] Splaintext = System.Text.Encoding.Default.GetBytes(text);

            //创建MD5对象
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

            //传入要加密的值，返回加密值
            text = BitConverter.ToString(md5.ComputeHash(Splaintext));

            //如果是操作数据库密钥或找回密码等操作，使用下面这段将MD5密码小写
            text = text.Replace("-", "").ToLower();
            // BitConverter gives pairs such as "0A-1B"; removing the dashes and lowercasing turns
            // that into "0a1b".
            return text;
        }
    }   
}
