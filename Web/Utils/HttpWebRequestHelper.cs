/*
 * Sends HTTP POST and GET requests and returns the response body decoded as UTF-8. Each method
 * runs its request inside a Task and then blocks on Task.Result, so the caller waits just as it
 * would for a direct synchronous call. Both timeouts are fixed at 5000 ms and keep-alive is turned
 * off, so each call uses a fresh connection. No exceptions are caught here: a failure inside the
 * task comes out of Result wrapped in an AggregateException. PlaceholderUtils has no members.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Web.Utils
{
    class PlaceholderUtils
    {
    }
    public class HttpWebRequestHelper
    {
        public static string HttpPost(string Url, string postDataStr)
        {
            Task<string> task = new Task<string>(()=>
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Timeout = 5000;
                request.ReadWriteTimeout = 5000;
                request.KeepAlive = false;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                Encoding encoding = Encoding.UTF8;
                byte[] buffer = encoding.GetBytes(postDataStr);
                // The length is counted in UTF-8 bytes, so a non-ASCII character such as é counts
                // as two.
                request.ContentLength = buffer.Length;
                System.IO.Stream newStream = request.GetRequestStream();
                newStream.Write(buffer, 0, buffer.Length);
                newStream.Close();
                HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                Stream otherstream = httpResponse.GetResponseStream();
                StreamReader reader = new StreamReader(otherstream, encoding);
                string retString = reader.ReadToEnd();
                reader.Close();
                otherstream.Close();
                return retString;
            });
            task.Start();
            // Result blocks until the task ends and rethrows any failure, such as a WebException
            // for a 404, inside an AggregateException.
            return task.Result;
        }


        public static string HttpGet(string Url, string postDataStr)
        {
            Task<string> task = new Task<string>(()=>
            {
                // The '?' is added only when postDataStr is not "": "id=5" gives Url + "?id=5",
                // while null gives Url + "?".
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
                request.Method = "GET";
                request.Timeout = 5000;
                request.ReadWriteTimeout = 5000;
                request.KeepAlive = false;
                request.ContentType = "text/html;charset=UTF-8";

                HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse();
                Stream otherstream = httpResponse.GetResponseStream();
                StreamReader reader = new StreamReader(otherstream, Encoding.GetEncoding("utf-8"));
                string retString = reader.ReadToEnd();
                reader.Close();
                otherstream.Close();
                return retString;
            });
            task.Start();
            return task.Result;
            
        }

    }
}
