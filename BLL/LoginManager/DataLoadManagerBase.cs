/*
 * Base for login-time loaders. A subclass runs its steps in LoadDatas, reports each step through
 * IncreaseProgress and signals the end with FinishLoad. LoadProgressCount tells listeners how many
 * progress steps to expect.
 */
using System;

namespace BLL.LoginManager
{
    /// <summary>
    /// 数据加载管理者基类
    /// </summary>
    public abstract class DataLoadManagerBase
    {
        /// <summary>
        /// 登录进度时触发
        /// </summary>
        public event Action<string, int> OnProgress;
        /// <summary>
        /// 登录进度运行次数
        /// </summary>
        public int LoadProgressCount { get; protected set; }

        /// <summary>
        /// Raised only through FinishLoad, so a subclass that stops early never raises it.
        /// </summary>
        public event Action OnFinish;

        public abstract void LoadDatas();

        protected int _progressIndex = 0;
        /// <summary>
        /// 增加加载进度
        /// </summary>
        /// <param name="progressMsg"></param>
        protected void IncreaseProgress(string progressMsg)
        {
            // Incremented before the event is raised, so the first report after a reset to 0
            // carries index 1.
            _progressIndex++;
            if (OnProgress != null)
            {
                OnProgress(progressMsg,_progressIndex);
            }
        }
        /// <summary>
        /// 完成数据下载
        /// </summary>
        protected void FinishLoad()
        {
            if (OnFinish != null)
            {
                OnFinish();
            }
        }

        /// <summary>
        /// 重新加载
        /// </summary>
        public static bool ReloadFlag { get; set; }

        /// <summary>
        /// 重新加载完成
        /// </summary>
        public static bool ReloadFinishedFlag { get; set; }
    }
}
