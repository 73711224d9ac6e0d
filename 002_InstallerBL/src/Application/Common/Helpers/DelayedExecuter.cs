/*
 * Blocks the calling thread for the given milliseconds, then starts the action as a task and hands
 * that task to TaskHelper.LogExceptions under the source name.
 */
using InstallerNetLib.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace InstallerBL.Application.Common.Helpers
{
    public static class DelayedExecuter
    {
        public static void Execute(string source, Action action, int timeoutInMilliseconds)
        {
            Thread.Sleep(timeoutInMilliseconds);            
            TaskHelper.LogExceptions(Task.Factory.StartNew(action), source);
        }
    }
}
