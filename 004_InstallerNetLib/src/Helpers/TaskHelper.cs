/*
 * Supports diagnostics around tasks: it builds an identifier string for the current process and
 * thread, and logs task faults.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using InstallerNetLib.Logging;

namespace InstallerNetLib.Helpers
{
    public static class TaskHelper
    {
        public static string GetProcessAndThreadInfo()
        {
            return string.Format("ProcessId = {0} ThreadId ={1}", Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// The continuation runs only when the task faults, synchronously on the completing thread.
        /// The returned task is that continuation, and it ends canceled if the original task
        /// succeeded or was canceled.
        /// </summary>
        public static Task LogExceptions(this Task task, string source)
        {
            return task.ContinueWith(currentTask =>
                                     {
                                         LogTaskExceptions(currentTask, source);
                                     }, TaskContinuationOptions.NotOnRanToCompletion | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously);
        }


        public static void LogTaskExceptions(this Task task, string source)
        {
            // Flatten unwraps nested AggregateExceptions so each leaf exception is logged on its
            // own, numbered from 1, and reading Exception marks the fault as observed. A null
            // task, or one without a fault, logs nothing.
            var aggregateException = task?.Exception?.Flatten();
            if ( aggregateException != null )
            {
                var exceptionNumber = 1;
                foreach ( Exception innerException in aggregateException.InnerExceptions )
                {
                    WixLogger.Exception(source, string.Format("AggregateException Exception no. {0} of type {1} with message {2} with Callstack {3}", exceptionNumber++, innerException.GetType(), innerException.Message, innerException.StackTrace));
                }
            }
        }
    }
}
