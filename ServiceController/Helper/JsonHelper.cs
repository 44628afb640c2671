/*
 * Deserializes JSON bytes into T with DataContractJsonSerializer. Any failure, including null
 * input or malformed JSON, yields default(T), which is null for reference types, so callers cannot
 * tell a failure from a JSON null.
 */
using System;
using System.Runtime.Serialization.Json;
using System.IO;

namespace ServiceController.Helper
{
    public class JsonHelper
    {
        public static T GetObject<T>(Byte[] data)
        {
            var ser = new DataContractJsonSerializer(typeof(T));
            try
            {
                var mem = new MemoryStream(data);
                return (T)ser.ReadObject(mem);
            }
            catch
            {
                return default(T);
            }
        }
    }
}
