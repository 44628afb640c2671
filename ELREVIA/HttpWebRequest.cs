/*
 * Sends HTTP POST and GET requests synchronously and returns the response body as a UTF-8 string,
 * or an empty string when any exception occurs. Both methods build an HttpWebRequest, apply each
 * timeout only when it is positive, and read the whole response with a StreamReader. They then
 * close the response, abort the request and close the streams in a finally block, which runs on
 * success as well as on failure. POST writes the form body as UTF-8 bytes with a matching
 * Content-Length, while GET appends the data to the URL as a query string.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
namespace ELREVIA
{
    public class HttpWebRequestHelper
    {
        /// <summary>
        /// Both timeouts are in milliseconds, and zero or a negative value keeps the HttpWebRequest
        /// default. postDataStr is written unchanged, so any URL encoding of it is up to the
        /// caller.
        /// </summary>
        public static string HttpPost(string Url, string postDataStr, int timeout = 10000, int readWriteTimeout = 10000)
        {

            HttpWebRequest request = null;
            HttpWebResponse httpResponse = null;
            Stream requestStream = null;
            Stream otherstream = null;
            string retString = string.Empty;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(Url);
                if (timeout > 0)
                {
                    request.Timeout = timeout;
                }
                if (readWriteTimeout > 0)
                {
                    request.ReadWriteTimeout = readWriteTimeout;
                }
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                Encoding encoding = Encoding.UTF8;
                byte[] buffer = encoding.GetBytes(postDataStr);
                // The length is the byte count, not the character count: "name=é" is 6 characters
                // but 7 UTF-8 bytes.
                request.ContentLength = buffer.Length;
                requestStream = request.GetRequestStream();
                requestStream.Write(buffer, 0, buffer.Length);
                requestStream.Close();
                // GetResponse throws a WebException for error statuses such as 404 or 500, so
                // those end up in the catch.
                httpResponse = (HttpWebResponse)request.GetResponse();
                otherstream = httpResponse.GetResponseStream();
                StreamReader reader = new StreamReader(otherstream, encoding);
                retString = reader.ReadToEnd();
                reader.Close();
                otherstream.Close();
                return retString;
            }
            catch (Exception)
            {

                // An empty result can therefore mean a bad URL, a timeout, an error status or a
                // body that really is empty.
                return string.Empty;
            }
            finally
            {
                // On success the streams were already closed in the try, and closing them again
                // here has no further effect.
                if (httpResponse != null)
                {
                    httpResponse.Close();
                }
                if (request != null)
                {
                    request.Abort();
                }
                if (requestStream != null)
                {
                    requestStream.Close();
                }
                if (otherstream != null)
                {
                    otherstream.Close();
                }
            }
        }


        public static string HttpGet(string Url, string postDataStr, int timeout = 10000, int readWriteTimeout = 10000)
        {

            HttpWebRequest request = null;
            HttpWebResponse httpResponse = null;
            Stream otherstream = null;
            string retString = string.Empty;
            try
            {
                // The query is added after a '?' only when postDataStr is not "": "id=5" gives Url
                // + "?id=5" and "" leaves Url unchanged, while null is not equal to "" and gives
                // Url + "?".
                request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
                if (timeout > 0)
                {
                    request.Timeout = timeout;
                }
                if (readWriteTimeout > 0)
                {
                    request.ReadWriteTimeout = readWriteTimeout;
                }
                request.Method = "GET";
                httpResponse = (HttpWebResponse)request.GetResponse();
                otherstream = httpResponse.GetResponseStream();
                // The body is decoded as UTF-8 whatever charset the server declares.
                StreamReader reader = new StreamReader(otherstream, Encoding.GetEncoding("utf-8"));
                retString = reader.ReadToEnd();
                reader.Close();
                otherstream.Close();
                return retString;
            }
            catch (Exception)
            {

                return string.Empty;
            }
            finally
            {
                if (httpResponse != null)
                {
                    httpResponse.Close();
                }
                if (request != null)
                {
                    request.Abort();
                }
                if (otherstream != null)
                {
                    otherstream.Close();
                }
            }
        }

    }
}
