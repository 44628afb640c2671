/*
 * Starts a background loop that checks the process's private memory every sleepSpan seconds. Once
 * that memory is above the limit, it forces a full garbage collection, waits for finalizers and,
 * on Windows NT, asks the OS to trim the process working set. Each call to Cracker starts one more
 * endless loop.
 */
using System;
using System.Threading.Tasks;

namespace IxreTo.AlsaRix.Core
{
    public class MemoryMove
    {
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        private static extern bool SetProcessWorkingSetSize(IntPtr proc, int min, int max);
        private static void FlushMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1 for both sizes asks Windows to remove as many pages as possible from
                // the working set.
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
        }
        public static void Cracker(int sleepSpan = 300)
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    try
                    {
                        // sleepSpan is in seconds, so the default of 300 is five minutes.
                        System.Threading.Thread.Sleep(TimeSpan.FromSeconds(sleepSpan));
                        // The limit is 150 × 1024 × 1024 = 157,286,400 bytes.
                        if (System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64 > 150 * 1024 * 1024)
                        {
                            FlushMemory();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            });
        }
    }
}
