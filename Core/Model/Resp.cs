/*
 * Generic response wrapper pairing a status code and error text with a typed payload.
 */
namespace Core.Model
{
    public class Resp<T>
    {
        public int Code { get; set; }
        public string ErrorMsg { get; set; }
        public T Data { get; set; }
    }
}
