/*
 * Turns JSON bytes into a T with DataContractJsonSerializer. Any failure, including malformed JSON
 * or a null array, returns default(T): null for reference types and a zeroed value for structs.
 */
using System.Runtime.Serialization.Json;
using System.IO;

namespace ServiceController.Helper
{
    public class JsonHelper
    {
        public static T GetObject<T>(byte[] data)
        {
            DataContractJsonSerializer Serializer = new DataContractJsonSerializer(typeof(T));

            try
            {
                MemoryStream mStream = new MemoryStream(data);
                return (T)Serializer.ReadObject(mStream);
            }
            catch
            {
                return default(T);
            }
        }
    }
}
