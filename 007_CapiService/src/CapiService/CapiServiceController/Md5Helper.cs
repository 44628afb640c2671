/*
 * Returns the MD5 hash of the text as 32 lowercase hex digits without dashes. The bytes come from
 * Encoding.Default, so non-ASCII input can hash differently on other platforms.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace ServiceController
{
    public class Md5Helper
    {
        public static string Encrypt(string text)
        {
            byte[] source = Encoding.Default.GetBytes(text);
            MD5 md5 = new MD5CryptoServiceProvider();
            text = BitConverter.ToString(md5.ComputeHash(source));
            text = text.Replace("-", "").ToLower();
            return text;
        }
    }
}
