/*
 * Describes one server endpoint, its name, IP text and port, for binding; each setter stores the
 * value and notifies only on a real change, comparing strings by value.
 */
namespace Entity
{
    /// <summary>
    /// 服务器信息
    /// </summary>
    public class ServerInfo : PropertyChangedBase
    {
        private string _serverName;
        private string _ip;
        private int _port;

        /// <summary>
        /// 服务器名
        /// </summary>
        public string ServerName
        {
            get { return _serverName; }
            set
            {
                if (value != _serverName)
                {
                    _serverName = value;
                    NotifyPropertyChanged("ServerName");
                }
            }
        }
        /// <summary>
        /// ip
        /// </summary>
        public string Ip
        {
            get { return _ip; }
            set
            {
                if (value != _ip)
                {
                    _ip = value;
                    NotifyPropertyChanged("Ip");
                }
            }
        }
        /// <summary>
        /// 端口
        /// </summary>
        public int Port
        {
            get { return _port; }
            set
            {
                // Assigning the same port twice notifies once, and a first assignment of 0
                // notifies not at all because the field already holds 0.
                if (value != _port)
                {
                    _port = value;
                    NotifyPropertyChanged("Port");
                }
            }
        }
    }
}
