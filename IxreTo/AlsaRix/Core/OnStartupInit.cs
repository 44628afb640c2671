/*
 * Runs the one-time startup sequence. It checks a remote version file and may hand over to an
 * external updater and exit. It then records the start time, creates the data, system and
 * thumbnail directories, points the logger at the log directory, and loads alerts, fonts,
 * indicator parameters and custom pages into GlobalCache or FontManager, falling back to defaults
 * when a file is empty or unreadable. One HttpClient is shared by the update check and the final
 * step, which fetches the trading server address and writes it into an INI file. The order matters
 * because the loaders open files inside directories created earlier.
 */
using IxreTo.Core;
using IxreTo.AlsaRix.Dialog;
using Common.Model;
using IxreTo.AlsaRix.Views;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace IxreTo.AlsaRix.Core
{
    /// <summary>
    /// Holds only static members. SavePara and the four registry readers are public; the other
    /// steps are private and are reached only through Init.
    /// </summary>
    public  class OnStartupInit
    {
        /// <summary>
        /// Steps run in a fixed order. The update check comes first, so a process that is about to
        /// exit does no other work. Directory creation comes next, because each loader opens its
        /// file with OpenOrCreate, which fails when the directory is missing and would send that
        /// loader to its defaults. The server address comes last. Any exception that no step
        /// catches leaves Init to its caller.
        /// </summary>
        public static void Init()
        {
            // One client serves both network calls. Both block on Wait, so Init runs synchronously
            // on the calling thread.
            HttpClient client = new HttpClient();

            CheckUpdate(client);

            // The start time is kept as text: a two-digit year, month and day, then 24-hour time
            // with seconds.
            GlobalCache.StartDate = DateTime.Now.ToString("yy-MM-dd HH:mm:ss");

            // Alert history always starts empty; nothing here loads earlier entries.
            GlobalCache.QuoteAlertHisList = new List<QuoteAlertHis>();


            // Each directory gets its own try, so a failure on one does not stop the others.
            // Errors are ignored here, and any later failure to open a file there is left to the
            // step that opens it.
            try
            {
                System.IO.Directory.CreateDirectory(global::Core.Setting.DataDirSetting.ApplicationDataPath);
                Ycfm.Utils.AccessControlHelper.AddSecurityControll2Directory(global::Core.Setting.DataDirSetting.ApplicationDataPath);
            }
            catch
            { }


            try
            {
                System.IO.Directory.CreateDirectory(global::Core.Setting.DataDirSetting.ApplicationSystemPath);
                Ycfm.Utils.AccessControlHelper.AddSecurityControll2Directory(global::Core.Setting.DataDirSetting.ApplicationSystemPath);
            }
            catch
            { }


            try
            {
                System.IO.Directory.CreateDirectory(global::Core.Setting.DataDirSetting.ApplicationThumbPath);
                Ycfm.Utils.AccessControlHelper.AddSecurityControll2Directory(global::Core.Setting.DataDirSetting.ApplicationThumbPath);
            }
            catch
            { }


            // The log path is set after the directories exist and before the loaders run.
            SetLogPath();

            InitAlert();

            InitFont();

            InitPara();

            InitCustomPage();

            // Runs last. Unlike the other steps, it lets exceptions other than
            // UnauthorizedAccessException propagate, and a denied access ends the process.
            SaveTradeAddress(client);
        }

        private static void SetLogPath()
        {
            try
            {
                // Any failure leaves the logger's path as it was, and startup continues.
                LogHelper.Logger.CustomPLogPath = global::Core.Setting.DataDirSetting.ApplicationLogPath;
            }catch { }
        }

        private static void CheckUpdate(HttpClient client)
        {
            try
            {
              
                // The UpAddress app setting names a text file, which is fetched as a string; the
                // call blocks until it arrives. A missing setting, network error or timeout lands
                // in the empty catch, and the check is skipped.
                var task = client.GetStringAsync(ConfigurationManager.AppSettings["UpAddress"]);
                task.Wait();
                string newv = task.Result.Split('\n').Where(s => s.StartsWith("ProductVersion = ")).FirstOrDefault().Substring(17).Trim();
                string currV = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Plain string inequality: any difference, newer or older, triggers the update. To
                // match, the remote value must be written exactly as the assembly's four-part
                // version string.
                if (newv != currV)
                {
                    // updater.exe is resolved against the current working directory. The process
                    // then ends with exit code 0, so the return is never reached and no later
                    // startup step runs.
                    Process.Start("updater.exe");
                    Environment.Exit(0);
                    return;
                }
            }
            catch
            { }


            try
            {
                // Separately looks for another installation recorded under the first registry key.
                // When its stored Version is exactly 3.1.1 and a Path is recorded, its updater.exe
                // is started, and this process keeps running.
                var version = GetVersion();
                if (version == "3.1.1")
                {
                    var dir = GetPath();
                    if (!string.IsNullOrEmpty(dir))
                    {
                        Process.Start(dir + "/updater.exe");
                    }
                }
            }
            catch { }

            try
            {
                // Same check for the installation recorded under the CFD key. It has its own try,
                // so a failure in one check does not skip the other.
                var version = GetCfdVersion();
                if (version == "3.1.1")
                {
                    var dir = GetCfdPath();
                    if (!string.IsNullOrEmpty(dir))
                    {
                        Process.Start(dir + "/updater.exe");
                    }
                }
            }
            catch { }

        }

        /// <summary>
        /// Reads the Path value from the current user's key. It returns an empty string when the
        /// key or the value is absent, so callers test with IsNullOrEmpty.
        /// </summary>
        public static string GetPath()
        {
            string keyPath = @"Software\期货模拟";
            RegistryKey currentUserKey = Registry.CurrentUser.OpenSubKey(keyPath);
            if (currentUserKey != null)
            {
                var value = currentUserKey.GetValue("Path");
                if (value != null)
                {
                    return value.ToString();
                }
                else
                    return string.Empty;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Same lookup as GetPath, but for the Version value; a non-string value is returned
        /// through ToString.
        /// </summary>
        public static string GetVersion()
        {
            string keyPath = @"Software\期货模拟";
            RegistryKey currentUserKey = Registry.CurrentUser.OpenSubKey(keyPath);
            if (currentUserKey != null)
            {
                var value = currentUserKey.GetValue("Version");
                if (value != null)
                {
                    return value.ToString();
                }
                else
                    return string.Empty;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Counterpart of GetPath for the CFD key, with the same empty-string result when the key
        /// or value is missing.
        /// </summary>
        public static string GetCfdPath()
        {
            string keyPath = @"Software\CFD模拟";
            RegistryKey currentUserKey = Registry.CurrentUser.OpenSubKey(keyPath);
            if (currentUserKey != null)
            {
                var value = currentUserKey.GetValue("Path");
                if (value != null)
                {
                    return value.ToString();
                }
                else
                    return string.Empty;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Counterpart of GetVersion for the CFD key; CheckUpdate compares its result with 3.1.1.
        /// </summary>
        public static string GetCfdVersion()
        {
            string keyPath = @"Software\CFD模拟";
            RegistryKey currentUserKey = Registry.CurrentUser.OpenSubKey(keyPath);
            if (currentUserKey != null)
            {
                var value = currentUserKey.GetValue("Version");
                if (value != null)
                {
                    return value.ToString();
                }
                else
                    return string.Empty;
            }
            else
                return string.Empty;
        }



        /// <summary>
        /// Fetches a JSON description of the trading server from the TradeAddress setting and
        /// resolves its host. It then writes the same address and port into four site entries of
        /// PCServerList.ini in the system directory.
        /// </summary>
        private static void SaveTradeAddress(HttpClient client)
        {
            try
            {
                var task = client.GetStreamAsync(ConfigurationManager.AppSettings["TradeAddress"]);
                // The response stream is read by DataContractJsonSerializer into ServerModel; only
                // data.ip and data.port are used.
                DataContractJsonSerializer deseralizer = new DataContractJsonSerializer(typeof(ServerModel));
                task.Wait();
                var obj = (ServerModel)deseralizer.ReadObject(task.Result);
                Common.Util.INIFileOperator INIOptReader = new Common.Util.INIFileOperator(System.IO.Path.Combine(global::Core.Setting.DataDirSetting.ApplicationSystemPath, "PCServerList.ini"));
                // GetHostAddresses accepts either a host name or an address literal, and only the
                // first returned address is used.
                var IPstring = Dns.GetHostAddresses(obj.data.ip);
                // All four site keys in the same section get an identical value. For port 8000,
                // each entry becomes the first resolved address followed by ":8000".
                INIOptReader.WriteString("交易服务器", "上海站点", $"{IPstring[0]}:{obj.data.port}");
                INIOptReader.WriteString("交易服务器", "北京站点", $"{IPstring[0]}:{obj.data.port}");
                INIOptReader.WriteString("交易服务器", "深圳站点", $"{IPstring[0]}:{obj.data.port}");
                INIOptReader.WriteString("交易服务器", "香港站点", $"{IPstring[0]}:{obj.data.port}");
            }
            catch (UnauthorizedAccessException)
            {
                // The dialog is shown modally, and the process exits with code 0 whichever way it
                // is closed.
                AccessExceptioConfirmn dialog = new AccessExceptioConfirmn();
                if (dialog.ShowDialog().Value)
                {
                    Environment.Exit(0);
                }
                else
                {
                    Environment.Exit(0);
                }
            }
        }


        /// <summary>
        /// Loads saved quote alerts into GlobalCache.QuoteAlertList and always leaves it non-null:
        /// an empty file, a null result or any exception yields an empty dictionary.
        /// </summary>
        private static void InitAlert()
        {
            string JsonString = null;

            JsonString = null;
            try
            {
                string FileName = "UserAlert.dll";
                // The file name depends on GlobalCache.SoftType as it stands when Init runs, so
                // that value has to be set beforehand for the CFDOnly file to be chosen.
                if (GlobalCache.SoftType == "CFDOnly")
                {
                    FileName = "AlertCFDOnly.User";
                }
                // On first run, OpenOrCreate creates an empty file, which reads back as an empty
                // string and takes the empty-dictionary branch.
                using (System.IO.FileStream fs = new System.IO.FileStream(global::Core.Setting.DataDirSetting.ApplicationSystemPath + "\\" + FileName, System.IO.FileMode.OpenOrCreate))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(fs, System.Text.Encoding.UTF8))
                        JsonString = sr.ReadToEnd();
                }
                if (JsonString != null && JsonString.Length > 0)
                {
                    JsonSerializer JsonS = new JsonSerializer();
                    System.IO.TextReader textReader = new System.IO.StringReader(JsonString);
                    // Expects a JSON object whose property names become the dictionary keys and
                    // whose values are QuoteAlert objects.
                    Dictionary<string, QuoteAlert> temp = JsonS.Deserialize(new JsonTextReader(textReader), typeof(Dictionary<string, QuoteAlert>)) as Dictionary<string, QuoteAlert>;
                    if (temp != null)
                        GlobalCache.QuoteAlertList = temp;
                    else
                        GlobalCache.QuoteAlertList = new Dictionary<string, QuoteAlert>();
                }
                else
                    GlobalCache.QuoteAlertList = new Dictionary<string, QuoteAlert>();
            }
            catch
            {
                GlobalCache.QuoteAlertList = new Dictionary<string, QuoteAlert>();
            }
        }

        /// <summary>
        /// Loads font settings into FontManager.Instance and calls Init on it. When the file is
        /// empty or loading fails, Init runs on the existing instance, and that state is serialized
        /// back to the file.
        /// </summary>
        private static void InitFont()
        {
            string JsonString = null;
            try
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(global::Core.Setting.DataDirSetting.ApplicationSystemPath + "\\UserFont.dll", System.IO.FileMode.OpenOrCreate))
                {
                    // A single Read of at most 20000 bytes; only the bytes returned by that one
                    // call are decoded.
                    byte[] data = new byte[20000];
                    int len = fs.Read(data, 0, 20000);
                    JsonString = System.Text.Encoding.UTF8.GetString(data, 0, len);
                }
                if (JsonString != null && JsonString.Length > 0)
                {
                    JsonSerializer JsonS = new JsonSerializer();
                    System.IO.TextReader textReader = new System.IO.StringReader(JsonString);
                    // Deserialization replaces the whole instance, so any state on the previous
                    // instance is discarded before Init runs.
                    FontManager.Instance = JsonS.Deserialize(new JsonTextReader(textReader), typeof(FontManager)) as FontManager;
                    FontManager.Instance.Init();
                }
                else
                {
                    // First-run path: the empty file just created is filled with the state Init
                    // sets up.
                    FontManager.Instance.Init();
                    using (System.IO.FileStream fs = new System.IO.FileStream(global::Core.Setting.DataDirSetting.ApplicationSystemPath + "\\" + "UserFont.dll", System.IO.FileMode.OpenOrCreate))
                    {
                        byte[] writedata = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(FontManager.Instance));
                        // SetLength trims the file to the new content. OpenOrCreate does not
                        // truncate, so a shorter write would otherwise leave old bytes at the end.
                        fs.SetLength(writedata.Length);
                        fs.Write(writedata, 0, writedata.Length);
                    }
                }
            }
            catch
            {
                // Fallback on any error: the same reset and write-back as the empty-file path,
                // with its own try so a failing write is dropped.
                FontManager.Instance.Init();
                try
                {
                    using (System.IO.FileStream fs = new System.IO.FileStream(global::Core.Setting.DataDirSetting.ApplicationSystemPath + "\\" + "UserFont.dll", System.IO.FileMode.OpenOrCreate))
                    {
                        byte[] writedata = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(FontManager.Instance));
                        fs.SetLength(writedata.Length);
                        fs.Write(writedata, 0, writedata.Length);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Loads 42 integer indicator settings into GlobalCache from UserPara.dll, in the exact
        /// order SavePara writes them. A missing, empty or malformed file sets the built-in
        /// defaults and saves them.
        /// </summary>
        private static void InitPara()
        {
            string JsonString = null;
            try
            {
                // A read failure is swallowed and leaves JsonString null, which takes the default
                // branch below. The content is pipe-delimited text.
                using (System.IO.FileStream fs = new System.IO.FileStream(global::Core.Setting.DataDirSetting.ApplicationSystemPath + "\\UserPara.dll", System.IO.FileMode.OpenOrCreate))
                {
                    // A single Read of at most 2000 bytes; 42 integers with separators take at
                    // most 504 bytes.
                    byte[] data = new byte[2000];
                    int len = fs.Read(data, 0, 2000);
                    JsonString = System.Text.Encoding.UTF8.GetString(data, 0, len);
                }
            }
            catch { }
            if (JsonString != null && JsonString.Length > 0)
            {
                int i = 0;
                try
                {
                    // Splitting on '|' gives 43 parts for a file written by SavePara, because of
                    // the trailing '|'; the last, empty part is never read. Values are read in
                    // sequence with i++, so the order below must match SavePara exactly, e.g.
                    // "5|10|20|30|60|26|..." puts 5 in MA1 and 26 in BollN.
                    var ends = JsonString.Split('|');
                    GlobalCache.MA1 = int.Parse(ends[i++]);
                    GlobalCache.MA2 = int.Parse(ends[i++]);
                    GlobalCache.MA3 = int.Parse(ends[i++]);
                    GlobalCache.MA4 = int.Parse(ends[i++]);
                    GlobalCache.MA5 = int.Parse(ends[i++]);

                    GlobalCache.BollN = int.Parse(ends[i++]);
                    GlobalCache.BollM = int.Parse(ends[i++]);
                    GlobalCache.BollP = int.Parse(ends[i++]);

                    GlobalCache.MACD_Short = int.Parse(ends[i++]);
                    GlobalCache.MACD_Long = int.Parse(ends[i++]);
                    GlobalCache.MACD_M = int.Parse(ends[i++]);

                    GlobalCache.RS_1 = int.Parse(ends[i++]);
                    GlobalCache.RS_2 = int.Parse(ends[i++]);
                    GlobalCache.RS_3 = int.Parse(ends[i++]);

                    GlobalCache.KDJ_N = int.Parse(ends[i++]);
                    GlobalCache.KDJ_M1 = int.Parse(ends[i++]);
                    GlobalCache.KDJ_M2 = int.Parse(ends[i++]);

                    GlobalCache.DMI_N = int.Parse(ends[i++]);
                    GlobalCache.DMI_M = int.Parse(ends[i++]);

                    GlobalCache.BBI_N1 = int.Parse(ends[i++]);
                    GlobalCache.BBI_N2 = int.Parse(ends[i++]);
                    GlobalCache.BBI_N3 = int.Parse(ends[i++]);
                    GlobalCache.BBI_N4 = int.Parse(ends[i++]);

                    GlobalCache.DMA_SHORT = int.Parse(ends[i++]);
                    GlobalCache.DMA_LONG = int.Parse(ends[i++]);
                    GlobalCache.DMA_M = int.Parse(ends[i++]);

                    GlobalCache.BIAS_L1 = int.Parse(ends[i++]);
                    GlobalCache.BIAS_L2 = int.Parse(ends[i++]);
                    GlobalCache.BIAS_L3 = int.Parse(ends[i++]);

                    GlobalCache.WR_N = int.Parse(ends[i++]);
                    GlobalCache.ATR_N = int.Parse(ends[i++]);
                    GlobalCache.CCI_N = int.Parse(ends[i++]);

                    GlobalCache.CR_N = int.Parse(ends[i++]);
                    GlobalCache.CR_M1 = int.Parse(ends[i++]);
                    GlobalCache.CR_M2 = int.Parse(ends[i++]);
                    GlobalCache.CR_M3 = int.Parse(ends[i++]);
                    GlobalCache.CR_M4 = int.Parse(ends[i++]);

                    GlobalCache.PSY_N = int.Parse(ends[i++]);
                    GlobalCache.PSY_M = int.Parse(ends[i++]);

                    GlobalCache.BDT_N = int.Parse(ends[i++]);
                    GlobalCache.BDT_M = int.Parse(ends[i++]);
                    GlobalCache.BDT_N2 = int.Parse(ends[i++]);
                }
                catch
                {
                    // Any parse error, or too few parts (IndexOutOfRangeException), lands here.
                    // Every value is reset, even those already parsed, and SavePara then
                    // overwrites the file.
                    GlobalCache.MA1 = 5;
                    GlobalCache.MA2 = 10;
                    GlobalCache.MA3 = 20;
                    GlobalCache.MA4 = 30;
                    GlobalCache.MA5 = 60;

                    GlobalCache.BollN = 26;
                    GlobalCache.BollM = 26;
                    GlobalCache.BollP = 2;

                    GlobalCache.MACD_Short = 12;
                    GlobalCache.MACD_Long = 26;
                    GlobalCache.MACD_M = 9;

                    GlobalCache.RS_1 = 6;
                    GlobalCache.RS_2 = 12;
                    GlobalCache.RS_3 = 24;

                    GlobalCache.KDJ_N = 9;
                    GlobalCache.KDJ_M1 = 3;
                    GlobalCache.KDJ_M2 = 3;

                    GlobalCache.DMI_N = 14;
                    GlobalCache.DMI_M = 6;

                    GlobalCache.BBI_N1 = 3;
                    GlobalCache.BBI_N2 = 6;
                    GlobalCache.BBI_N3 = 12;
                    GlobalCache.BBI_N4 = 24;

                    GlobalCache.DMA_SHORT = 10;
                    GlobalCache.DMA_LONG = 50;
                    GlobalCache.DMA_M = 10;

                    GlobalCache.BIAS_L1 = 6;
                    GlobalCache.BIAS_L2 = 12;
                    GlobalCache.BIAS_L3 = 24;

                    GlobalCache.WR_N = 14;
                    GlobalCache.ATR_N = 26;
                    GlobalCache.CCI_N = 14;

                    GlobalCache.CR_N = 26;
                    GlobalCache.CR_M1 = 5;
                    GlobalCache.CR_M2 = 10;
                    GlobalCache.CR_M3 = 20;
                    GlobalCache.CR_M4 = 40;

                    GlobalCache.PSY_N = 12;
                    GlobalCache.PSY_M = 6;

                    GlobalCache.BDT_N = 18;
                    GlobalCache.BDT_M = 9;
                    GlobalCache.BDT_N2 = 31;
                    SavePara();
                }
            }
            else
            {
                // Empty or unreadable file: the same defaults as the catch above, written out so
                // the next start reads them back.
                GlobalCache.MA1 = 5;
                GlobalCache.MA2 = 10;
                GlobalCache.MA3 = 20;
                GlobalCache.MA4 = 30;
                GlobalCache.MA5 = 60;

                GlobalCache.BollN = 26;
                GlobalCache.BollM = 26;
                GlobalCache.BollP = 2;

                GlobalCache.MACD_Short = 12;
                GlobalCache.MACD_Long = 26;
                GlobalCache.MACD_M = 9;

                GlobalCache.RS_1 = 6;
                GlobalCache.RS_2 = 12;
                GlobalCache.RS_3 = 24;

                GlobalCache.KDJ_N = 9;
                GlobalCache.KDJ_M1 = 3;
                GlobalCache.KDJ_M2 = 3;

                GlobalCache.DMI_N = 14;
                GlobalCache.DMI_M = 6;

                GlobalCache.BBI_N1 = 3;
                GlobalCache.BBI_N2 = 6;
                GlobalCache.BBI_N3 = 12;
                GlobalCache.BBI_N4 = 24;

                GlobalCache.DMA_SHORT = 10;
                GlobalCache.DMA_LONG = 50;
                GlobalCache.DMA_M = 10;

                GlobalCache.BIAS_L1 = 6;
                GlobalCache.BIAS_L2 = 12;
                GlobalCache.BIAS_L3 = 24;

                GlobalCache.WR_N = 14;
                GlobalCache.ATR_N = 26;
                GlobalCache.CCI_N = 14;

                GlobalCache.CR_N = 26;
                GlobalCache.CR_M1 = 5;
                GlobalCache.CR_M2 = 10;
                GlobalCache.CR_M3 = 20;
                GlobalCache.CR_M4 = 40;

                GlobalCache.PSY_N = 12;
                GlobalCache.PSY_M = 6;

                GlobalCache.BDT_N = 18;
                GlobalCache.BDT_M = 9;
                GlobalCache.BDT_N2 = 31;
                SavePara();
            }
        }

        /// <summary>
        /// Writes all 42 values as '|'-terminated integers, in the order InitPara reads them. Any
        /// error is ignored.
        /// </summary>
        public static void SavePara()
        {
            try
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(global::Core.Setting.DataDirSetting.ApplicationSystemPath + "\\UserPara.dll", System.IO.FileMode.OpenOrCreate))
                {
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(
                        string.Format("{0}|{1}|{2}|{3}|{4}|", GlobalCache.MA1, GlobalCache.MA2, GlobalCache.MA3, GlobalCache.MA4, GlobalCache.MA5)+

                        string.Format("{0}|{1}|{2}|", GlobalCache.BollN, GlobalCache.BollM, GlobalCache.BollP) +

                        string.Format("{0}|{1}|{2}|", GlobalCache.MACD_Short, GlobalCache.MACD_Long, GlobalCache.MACD_M) +

                        string.Format("{0}|{1}|{2}|", GlobalCache.RS_1, GlobalCache.RS_2, GlobalCache.RS_3) +

                        string.Format("{0}|{1}|{2}|", GlobalCache.KDJ_N, GlobalCache.KDJ_M1, GlobalCache.KDJ_M2) +
                        string.Format("{0}|{1}|", GlobalCache.DMI_N, GlobalCache.DMI_M) +
                        string.Format("{0}|{1}|{2}|{3}|", GlobalCache.BBI_N1, GlobalCache.BBI_N2, GlobalCache.BBI_N3, GlobalCache.BBI_N4) +
                        string.Format("{0}|{1}|{2}|", GlobalCache.DMA_SHORT, GlobalCache.DMA_LONG, GlobalCache.DMA_M) +
                        string.Format("{0}|{1}|{2}|", GlobalCache.BIAS_L1, GlobalCache.BIAS_L2, GlobalCache.BIAS_L3) +
                        string.Format("{0}|", GlobalCache.WR_N) +
                        string.Format("{0}|", GlobalCache.ATR_N) +
                        string.Format("{0}|", GlobalCache.CCI_N) +
                        string.Format("{0}|{1}|{2}|{3}|{4}|", GlobalCache.CR_N, GlobalCache.CR_M1, GlobalCache.CR_M2, GlobalCache.CR_M3, GlobalCache.CR_M4) +
                        string.Format("{0}|{1}|", GlobalCache.PSY_N, GlobalCache.PSY_M) +
                        string.Format("{0}|{1}|{2}|", GlobalCache.BDT_N, GlobalCache.BDT_M, GlobalCache.BDT_N2));
                    // Truncates to the new length before writing. OpenOrCreate keeps the old
                    // bytes, and a shorter string would otherwise leave a stale tail that adds
                    // extra parts after splitting.
                    fs.SetLength(data.Length);
                    fs.Write(data, 0, data.Length);
                }
            }
            catch { }
        }

        #region 自定编辑页面

        //初始化自定义页面
        private static void InitCustomPage()
        {
            // Loads saved custom pages into GlobalCache.CustomViewList. An empty file, a null
            // result or any exception leaves an empty list rather than null.
            string JsonString = null;

            try
            {
                // GlobalCache.CustomPagePath is used as a full path as is; on first run,
                // OpenOrCreate makes an empty file there, which gives an empty list.
                using (System.IO.FileStream fs = new System.IO.FileStream(GlobalCache.CustomPagePath, System.IO.FileMode.OpenOrCreate))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(fs, System.Text.Encoding.UTF8))
                        JsonString = sr.ReadToEnd();
                }
                if (JsonString != null && JsonString.Length > 0)
                {
                    JsonSerializer JsonS = new JsonSerializer();
                    System.IO.TextReader textReader = new System.IO.StringReader(JsonString);
                    // Expects a JSON array of CustomViewPage objects.
                    List<CustomViewPage> temp = JsonS.Deserialize(new JsonTextReader(textReader), typeof(List<CustomViewPage>)) as List<CustomViewPage>;
                    if (temp != null)
                        GlobalCache.CustomViewList = temp;
                    else
                        GlobalCache.CustomViewList = new List<CustomViewPage>();
                }
                else
                    GlobalCache.CustomViewList = new List<CustomViewPage>();
            }
            catch
            {
                GlobalCache.CustomViewList = new List<CustomViewPage>();
            }
        }

        #endregion
    }
}
