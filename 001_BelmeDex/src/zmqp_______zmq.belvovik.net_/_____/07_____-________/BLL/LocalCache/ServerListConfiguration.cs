/*
 * Saves and loads server address lists grouped by name in an INI-format file, with one section per
 * group and one key per server name whose value is "ip:port". SaveAll writes the whole map after
 * recreating the file, and GetAll reads every section back through GetServerList. Names and
 * addresses round-trip as long as the address part contains no colon.
 */
using Common.Util;
using System;
using System.Collections.Generic;
using System.IO;
using Entity;

namespace BLL.LocalCache
{
    /// <summary>
    /// 服务器列表配置缓存
    /// </summary>
    public static class ServerListConfiguration
    {
        static INIFileOperator _iniFileOperator;

        /// <summary>
        /// 构造器
        /// </summary>
        static ServerListConfiguration()
        {
            _iniFileOperator = new INIFileOperator(Path.Combine(AppGlobal.ApplicationDataPath, @"PCServerList.ini"));
            _iniFileOperator.CreateFileWhileNotExists();
        }

        public static void SaveAll(Dictionary<string, List<ServerInfo>> serverListMap)
        {
            // The file is recreated once per save, before the loops write any key.
            _iniFileOperator.ReCreateFile();

            foreach (KeyValuePair<string, List<ServerInfo>> kv in serverListMap)
            {
                string section = kv.Key;
                List<ServerInfo> serverList = kv.Value;
                foreach (ServerInfo server in serverList)
                {
                    string value = string.Format("{0}:{1}", server.Ip, server.Port);
                    _iniFileOperator.WriteString(section, server.ServerName, value);
                }
            }
        }

        public static Dictionary<string, List<ServerInfo>> GetAll()
        {
            Dictionary<string, List<ServerInfo>> serverListMap = new Dictionary<string, List<ServerInfo>>();
            List<string> sections = _iniFileOperator.ReadSections();
            foreach (string section in sections)
            {
                List<ServerInfo> serverList = GetServerList(section);
                serverListMap[section] = serverList;
            }

            return serverListMap;
        }

        public static List<ServerInfo> GetServerList(string section)
        {
            List<ServerInfo> serverList = new List<ServerInfo>();
            Dictionary<string, string> serverMap = _iniFileOperator.ReadSectionKeyValues(section);
            foreach (var kv in serverMap)
            {
                string name = kv.Key;
                string value = kv.Value;
                // Splitting on ':' expects one colon: a value with none makes ipPort[1] throw, and
                // with extra colons everything after the second part is ignored.
                string[] ipPort = value.Split(':');
                string ip = ipPort[0];
                int port = 0;
                // A non-numeric port leaves port at 0, because TryParse sets its out value to 0
                // when it fails.
                int.TryParse(ipPort[1], out port);

                ServerInfo server = new ServerInfo()
                {
                    ServerName = name,
                    Ip = ip,
                    Port = port,
                };
                serverList.Add(server);
            }

            return serverList;
        }
    }
}
