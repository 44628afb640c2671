using System;

namespace BLL
{
    /// <summary>
    /// 任务队列
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TaskQuque<T>
    {
        /// <summary>
        /// 当前任务
        /// </summary>
        private Task<T> _currentTask;

        /// <summary>
        /// 下个任务
        /// </summary>
        private Task<T> _nextTask;

        /// <summary>
        /// 设置队列中下个运行的任务
        /// </summary>
        /// <param name="task"></param>
        public void SetNextTask(Task<T> task)
        {
            // Only one pending task is kept. Setting another before this one starts replaces it.
            _nextTask = task;

            //如果当前没有任务，就直接执行这个任务
            if (_currentTask == null)
            {
                DoTask();
            }
        }

        /// <summary>
        /// 运行任务
        /// </summary>
        /// <returns>true:表示执行了任务，false:没有执行任务</returns>
        public bool DoTask()
        {
            if (_nextTask == null)
            {
                return false;
            }

            _currentTask = _nextTask;
            // This is cleared before Do so that a task set from inside Do is kept as the next one.
            // That task waits, because _currentTask is already set.
            _nextTask = null;
            _currentTask.Do();

            return true;
        }

        /// <summary>
        /// 通知已经完成任务
        /// </summary>
        public void NotifyTaskDone()
        {
            // Until this is called no further task starts, even if one is pending.
            _currentTask = null;
            DoTask();
        }
    }

    public class Task<T>
    {
        /// <summary>
        /// 任务状态
        /// </summary>
        public enum TaskStatus
        {
            UnDo = 0,
            Doing,
            Done
        }

        /// <summary>
        /// 任务Id 
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 任务具体内容
        /// </summary>
        public T Content { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public TaskStatus Status { get; set; }

        /// <summary>
        /// 执行任务
        /// </summary>
        public event Action OnDo;

        /// <summary>
        /// Without handlers this does nothing, and the queue still counts the task as running.
        /// </summary>
        public void Do()
        {
            if (OnDo != null)
            {
                OnDo();
            }
        }
    }
}
