/*
 * Fetches the user's funds and the user's profile from the engine service over HTTP. Each request
 * runs on its own newly started task, so the caller is not blocked. The base address comes from
 * the EngineAddress app setting, and the session token is appended to a form-style query string.
 * When a reply has Code 0, the funds fields are copied into the shared CapitalDto instance and
 * OnCapital fires, while user data goes straight to OnGetUserInfo subscribers. Failures are only
 * logged, so subscribers hear nothing when a request fails.
 */
using Common.Util;
using Core.Dto;
using Core.Model;
using Newtonsoft.Json;
using ServiceProxy;
using System;
using System.Configuration;
using System.Threading.Tasks;
using ELREVIA;

namespace BLL
{
    /// <summary>
    /// 资金业务类
    /// </summary>
    public class BLLCapital
    {
        /// <summary>
        /// 资金数据
        /// </summary>
        public CapitalDto CapitalDto { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BLLCapital()
        {
            // The fetch copies into this instance instead of replacing it, so a reference taken
            // earlier still shows later results unless the setter swaps the object.
            this.CapitalDto = new CapitalDto();

        }

        #region HTTP

        /// <summary>
        /// 触发获取资金信息数据http通知
        /// </summary>
        public event Action OnCapital;

        /// <summary>
        /// http获取资金数据
        /// </summary>
        public void GetCapitalHttp()
        {
            // The task is created and then started explicitly, so OnCapital is raised from the
            // task's thread rather than the caller's, and UI subscribers must marshal back
            // themselves.
            Task task = new Task(() =>
            {
                try
                {
                    string baseUrl = ConfigurationManager.AppSettings["EngineAddress"];
                    string body = "from=pc&userToken=" + DispatcherConverter.Token;

                    string result = HttpWebRequestHelper.HttpGet(baseUrl + "/user/getUserMoney.in", body);

                    Resp<CapitalDto> resp = JsonConvert.DeserializeObject<Resp<CapitalDto>>(result);

                    // Any other Code, or a reply that deserializes to null, leaves CapitalDto
                    // unchanged and raises no event.
                    if (resp != null && resp.Code == 0)
                    {
                        // Only these four fields are copied; every other field of CapitalDto keeps
                        // its previous value.
                        this.CapitalDto.AfterMoney = resp.Data.AfterMoney;
                        this.CapitalDto.UsableMoney = resp.Data.UsableMoney;
                        this.CapitalDto.SafeLevel = resp.Data.SafeLevel;
                        this.CapitalDto.OrderFreezeMoney = resp.Data.OrderFreezeMoney;
                        OnCapitalResultHttp();
                    }
                }
                catch (Exception ex)
                {
                    AppGlobal.Logger.Error("H获取用户资金信息:", ex);
                }
            });
            task.Start();
        }

        /// <summary>
        /// 获取资金技术返回http通知
        /// </summary>
        private void OnCapitalResultHttp()
        {
            if (OnCapital != null) OnCapital();
        }

        /// <summary>
        /// http通知获取用户信息
        /// </summary>
        public event Action<UserDto> OnGetUserInfo;

        /// <summary>
        /// http获取用户信息
        /// </summary>
        public void GetUserInfoHttp()
        {
            Task task = new Task(() =>
            {
                try
                {
                    string baseUrl = ConfigurationManager.AppSettings["EngineAddress"];
                    string body = "from=pc&userToken=" + DispatcherConverter.Token;

                    string result = HttpWebRequestHelper.HttpGet(baseUrl + "/user/getUserByMyself.in", body);

                    Resp<UserDto> resp = JsonConvert.DeserializeObject<Resp<UserDto>>(result);

                    if (resp != null && resp.Code == 0)
                    {
                        // Unlike funds, user data is not cached on this class; subscribers receive
                        // the deserialized object directly.
                        if (OnGetUserInfo != null) OnGetUserInfo(resp.Data);
                    }
                }
                catch (Exception ex)
                {
                    AppGlobal.Logger.Error("H获取用户信息失败:", ex);
                }
            });
            task.Start();
        }

        #endregion
    }
}
