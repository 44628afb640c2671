/*
 * Provides gzip helpers built on System.IO.Compression.GZipStream. Compress and Decompress work on
 * byte arrays inside the assembly, and ProxyClient uses Decompress to unpack received bodies. Zip
 * and UnZip use the same format for strings: the text is UTF-8 encoded and compressed, and the
 * compressed bytes are carried in a string with one char per byte.
 */
using System.IO;
using System.Text;
using Common.Util;

namespace ServiceProxy
{
    public static class GZipUtil
    {
        #region 压缩、解压缩
        /// <summary>
        /// Returns the complete gzip stream, header and trailer included, for the given bytes.
        /// </summary>
        internal static byte[] Compress(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (System.IO.Compression.GZipStream compressedzipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress))
                {
                    //把输入流里的东西都写完
                    compressedzipStream.Write(data, 0, data.Length);
                    //一定要关闭这个流，否则从下面转ms到byte[]就转不过来
                    compressedzipStream.Close();
                    // Closing the GZipStream first writes the trailer and also closes ms;
                    // MemoryStream.ToArray still works after the stream is closed.
                    return ms.ToArray();

                }
            }
        }
        /// <summary>
        /// Reverses Compress; it throws if the data is not a valid gzip stream, which
        /// ProxyClient.dealPackNew catches.
        /// </summary>
        internal static byte[] Decompress(byte[] data)
        {
            int iBuffer = 0;
            // The output is read in 100-byte chunks until Read returns 0 at the end of the stream.
            byte[] buffer = new byte[100];
            using (MemoryStream ms = new MemoryStream(data))
            {
                using (System.IO.Compression.GZipStream gzipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress))
                {
                    using (MemoryStream decompressedMs = new MemoryStream())
                    {
                        while ((iBuffer = gzipStream.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            decompressedMs.Write(buffer, 0, iBuffer);
                        }
                        return decompressedMs.ToArray();
                    }
                }
            }
        }

        #endregion


        #region GZipStream压缩

        /// <summary>
        /// Each compressed byte becomes one char with a code from 0 to 255, so the result is not
        /// readable text and only UnZip turns it back.
        /// </summary>
        public static string Zip(string value)
        {
            //Transform the string into byte[]
            byte[] byteArray = Encoding.UTF8.GetBytes(value);

            //Prepare for compress
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.IO.Compression.GZipStream sw = new System.IO.Compression.GZipStream(ms,
                          System.IO.Compression.CompressionMode.Compress);

            //Compress
            sw.Write(byteArray, 0, byteArray.Length);
            //Close, DO NOT FLUSH cause bytes will go missing...
            sw.Close();

            //Transform byte[] zip data to string
            byteArray = ms.ToArray();
            System.Text.StringBuilder sB = new System.Text.StringBuilder(byteArray.Length);
            foreach (byte item in byteArray)
            {
                // Casting a byte to char keeps its numeric value, so byte 200 becomes char code
                // 200.
                sB.Append((char)item);
            }
            //ReleaseObject
            ms.Close();
            sw.Dispose();
            ms.Dispose();
            return sB.ToString();
        }

        /// <summary>
        /// Expects a string made by Zip; each char is cast back to a byte, so any char above 255
        /// loses its high bits.
        /// </summary>
        public static string UnZip(string value)
        {
            //Transform string into byte[]
            byte[] byteArray = new byte[value.Length];
            int index = 0;
            foreach (char item in value.ToCharArray())
            {
                byteArray[index++] = (byte)item;
            }

            //Prepare for decompress
            System.IO.MemoryStream ms = new System.IO.MemoryStream(byteArray);
            System.IO.Compression.GZipStream sr = new System.IO.Compression.GZipStream(ms,
                          System.IO.Compression.CompressionMode.Decompress);

            //Reset variable to collect uncompressed result
            byteArray = new byte[byteArray.Length];
            // Collects the decompressed bytes, read in chunks the size of the compressed input.
            System.IO.MemoryStream outMs = new System.IO.MemoryStream();

            //Decompress
            int rByte;
            while ((rByte = sr.Read(byteArray, 0, byteArray.Length)) != 0)
            {
                outMs.Write(byteArray, 0, rByte);
            }

            //Transform byte[] unzip data to string
            System.Text.StringBuilder sB = new System.Text.StringBuilder(Encoding.UTF8.GetString(outMs.ToArray()));
            // The collected bytes are decoded as UTF-8, matching the encoding used in Zip.
            outMs.Dispose();
            sr.Close();
            ms.Close();
            sr.Dispose();
            ms.Dispose();
            return sB.ToString();
        }

        #endregion
    }

}
