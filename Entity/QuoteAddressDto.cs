/*
 * Host and port pair, neither checked here.
 */
namespace Entity
{
    /// <summary>
    /// 行情服务器地址(IP可为域名)
    /// </summary>
    public class QuoteAddressDto
    {
        public string IP { get; set; }

        public int Port { get; set; }
    }
}
