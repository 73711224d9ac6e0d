using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using CommonNetLib.Common;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace InstallerNetLib.Common
{
    /// <summary>
    /// <remarks>
    /// This work-around for finding the parent process can be used when the
    /// current process is started as a task from the command prompt. The start commands within the task uses the 
    /// parent process information to shutdown the parent process (e.g. command prompt). 
    /// </remarks>
    /// </summary>
    public static class ProcessExtensions
    {
        /// <summary>
        /// Returns the parent process for another process ( which it won't tell you, in a moment our extension method will do just this ).
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public static Process Parent(this Process process)
        {
            var result = default(Process);
            if (FindIndexedProcessName(process.Id, out var indexedProcessName))
            {
                result = FindPidFromIndexedProcessName(indexedProcessName);
            }
            return result;
        }

        /// <summary>
        /// Finds the index process name. In the .Net Framework, the characters <code>'('</code>, <code>')'</code>, <code>'#'</code>, 
        /// <code>'\\'</code>, <code>'/'</code> cannot be used in the instance name. In this case, replaces these characters with '_'.
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="indexedProcessName">name of the indexed process.</param>
        /// <returns></returns>
        private static bool FindIndexedProcessName(Int32 pid, out string indexedProcessName)
        {
            var result = false;
            // Throws if pid no longer names a running process.
            var processName = Process.GetProcessById(pid).ProcessName;
            indexedProcessName = null;
            if (!string.IsNullOrEmpty(processName))
            {
                var processesByName = Process.GetProcessesByName(processName);
                for (var processIndex = 0; processIndex < processesByName.Length; processIndex++)
                {
                    indexedProcessName = processIndex == 0 ? processName : $"{processName}#{processIndex}";
                    var processId = CreatePerformanceCounter("ID Process", indexedProcessName);
                    if (processId != null)
                    {
                        // The counter value is a float; it is cast to int to compare with the
                        // process id.
                        if ((int)processId.NextValue() == pid)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null on failure, for example when counters are unavailable or the instance is
        /// gone, so callers must check for null.
        /// </summary>
        private static PerformanceCounter CreatePerformanceCounter(string counterName, string processName)
        {
            PerformanceCounter result = null;
            try
            {
                var stopWatch = Stopwatch.StartNew();
                result = new PerformanceCounter("Process", counterName, processName);
                LogMessageCreatedPerformanceCounter(
                                                    MethodBase.GetCurrentMethod()?.Name,
                                                    counterName,
                                                    processName,
                                                    stopWatch);
            }
            catch (Exception exception)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, exception);
            }
            return result;
        }

        /// <summary>
        /// In the .Net Framework, the characters <code>'('</code>, <code>')'</code>, <code>'#'</code>, <code>'\\'</code>,
        /// <code>'/'</code> cannot be used in the instance name. In this case, replaces these characters with '_'.
        ///	Reference: http://support.microsoft.com/Default.aspx?scid=kb;EN-US;q316435&gt;I<br/>
        ///	References: http://www.csharphelp.com/archives4/archive856.html <br/>
        ///	http://microsoft.apollotrend.net/default.aspx?function=search.ArticleContent.aspx&amp;articleID=q316435
        /// </summary>
        /// <example>
        /// Consider an application with the following instances:  application, application, application(c:\foo)
        /// The indexPath Instances are:
        /// (blank)
        /// #1
        /// _c__foo_
        /// </example>
        /// <param name="indexedProcessName"></param>
        /// <returns>The process based on the performance counter instance name.</returns>
        private static Process FindPidFromIndexedProcessName(String indexedProcessName)
        {
            var result = default(Process);
            try
            {
                var parentId = CreatePerformanceCounter("Creating Process ID", indexedProcessName);
                if (parentId != null)
                {
                    result = Process.GetProcessById((int)parentId.NextValue());
                }
            }
            catch (ArgumentException exception)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, exception);
            }
            return result;
        }

        private static void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        /// <summary>
        /// When an ArgumentException is logged, the current stack trace is written first as one
        /// line, then the exception.
        /// </summary>
        private static void LogException(string methodName, ArgumentException argumentException)
        {
            Logging.WixLogger.Exception(GetClassMethodInfo(methodName), WixLogger.GetStringAsOneLineString(Environment.StackTrace));
            WixLogger.Exception(GetClassMethodInfo(methodName), argumentException);
        }

        private static void LogMessageCreatedPerformanceCounter(string methodName, string counterName, string processName, Stopwatch stopWatch)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $@"Created Process Performance Counter {counterName} on process name {processName} in {stopWatch.ElapsedMilliseconds} ms.");
        }

        private static string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.DeclaringType, methodName);
        }
    }
}
