/*
 * Shared base for staged data loading. Subclasses call IncreaseProgress at each step to raise
 * OnProgress with a running step number, and call FinishLoad to raise OnFinish. The static
 * ReloadFlag and ReloadFinishedFlag are shared by every instance and decide whether finishing is
 * reported.
 */
using Common.Enum;
using Common.Util;
using Entity;
using ServiceProxy;
using System;

namespace BLL.LoginManager
{
    public abstract class DataLoadManagerBase
    {
        protected int _progressIndex = 0;

        public event Action<string, int> OnProgress;
        public event Action OnFinish;

        public static bool ReloadFlag { get; set; }

        public static bool ReloadFinishedFlag { get; set; }

        public int LoadProgressCount
        {
            get;
            protected set;
        }

        protected void IncreaseProgress(string progressMsg)
        {
            // The counter is incremented before it is reported, so the first report after a reset
            // to 0 carries 1.
            _progressIndex++;
            if (OnProgress != null)
                OnProgress.Invoke(progressMsg, _progressIndex);
        }

        protected void FinishLoad()
        {
            // OnFinish is raised when not reloading, or when reloading and the reload is marked
            // finished; while a reload is unfinished, nothing is raised.
            if (ReloadFlag && ReloadFinishedFlag)
            {
                if (OnFinish != null)
                    OnFinish.Invoke();
            }
            if (!ReloadFlag)
            {
                if (OnFinish != null)
                    OnFinish.Invoke();
            }

        }

        public abstract void LoadDatas();
    }
}
