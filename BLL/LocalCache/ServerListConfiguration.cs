/*
 * Stores groups of servers in an INI file, with one section per dictionary key and one key per
 * server name whose value is "ip:port". SaveAll rewrites the file from scratch, and GetAll
 * rebuilds the dictionary section by section through GetServerList.
 */
using Common.Util;
using Core.Setting;
using Entity;
using System;
using System.Collections.Generic;

namespace BLL.LocalCache
{
    /// <summary>
    /// 行情服务器列表配置
    /// </summary>
    public static class ServerListConfiguration
    {
        private static INIFileOperator _iniFileOperator;
        static ServerListConfiguration()
        {
            // The file is PCServerList.ini in the application path, created when the class is
            // first used.
            _iniFileOperator = new INIFileOperator(System.IO.Path.Combine(DataDirSetting.ApplicationSystemPath, "PCServerList.ini"));
            _iniFileOperator.CreateFileWhileNotExists();
        }

        /// <summary>
        /// 保存服务器列表分区
        /// </summary>
        public static void SaveAll(Dictionary<string, List<ServerInfo>> serverListMap)
        {
            //重新创建文件
            _iniFileOperator.ReCreateFile();

            // Because the file was recreated first, any section not present in serverListMap is
            // gone after the save.
            foreach (var kv in serverListMap)
            {
                string sectionName = kv.Key;
                foreach (ServerInfo serverInfo in kv.Value)
                {
                    string keyValue = string.Format("{0}:{1}", serverInfo.Ip, serverInfo.Port);
                    _iniFileOperator.WriteString(sectionName, serverInfo.ServerName, keyValue);
                }
            }
        }

        /// <summary>
        /// 读取全部服务器列表
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, List<ServerInfo>> GetAll()
        {
            Dictionary<string, List<ServerInfo>> serverListMap = new Dictionary<string, List<ServerInfo>>();
            var sections = _iniFileOperator.ReadSections();
            foreach (string sectionName in sections)
            {
                List<ServerInfo> serverList = GetServerList(sectionName);
                serverListMap[sectionName] = serverList;
            }
            return serverListMap;
        }

        /// <summary>
        /// 读取服务器列表
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public static List<ServerInfo> GetServerList(string section)
        {
            List<ServerInfo> serverList = new List<ServerInfo>();
            var serverInfoMap = _iniFileOperator.ReadSectionKeyValues(section);
            foreach (var kv in serverInfoMap)
            {
                string serverName = kv.Key;
                // Splits on every colon, taking the first part as the IP and the second as the
                // port. A value with no colon, or a port that does not parse, gives port 0.
                // Example: "host:abc" gives Ip "host" and Port 0.
                string[] addressParams = kv.Value.Split(':');
                string ip = addressParams[0];
                int port = 0;
                if (addressParams.Length > 1)
                {
                    int.TryParse(addressParams[1], out port);
                }
                ServerInfo serverInfo = new ServerInfo { ServerName = serverName, Ip = ip, Port = port };
                serverList.Add(serverInfo);
            }
            return serverList;
        }
    }
}
