using System.Collections.Generic;
using System.Linq;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Helpers
{
    /// <summary>
    /// Identifies a process only by its id and name; whether it is alive is looked up again on each
    /// call.
    /// </summary>
    public class Process
    {
        public Process(int processId, string processName)
        {
            ProcessId = processId;
            ProcessName = processName;
        }

        public int ProcessId { get; set; }
        public string ProcessName { get; set; }

        /// <summary>
        /// Returns whether the specified process is still running.
        /// </summary>
        /// <returns>True if the process is still running.</returns>
        public bool IsRunning()
        {
            bool isRunning = false;

            // Each check takes a fresh snapshot of all system processes, so calling this often in
            // a loop repeats that work.
            System.Diagnostics.Process runningProcess = GetProcessById(ProcessId);

            if (runningProcess != null)
            {
                // HasExited can throw for processes the installer is not allowed to query; such a
                // process was found in the snapshot, so it is treated as running.
                try
                {
                    isRunning = !runningProcess.HasExited;
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    isRunning = true;
                }
            }

            return isRunning;
        }

        /// <summary>
        /// Find a process with the specified process id.
        /// </summary>
        /// <param name="processId">Process id to look for.</param>
        /// <returns>Found process or null if there is no running process yet.</returns>
        private System.Diagnostics.Process GetProcessById(int processId)
        {
            System.Diagnostics.Process process = null;

            List<System.Diagnostics.Process> runningProcesses = System.Diagnostics.Process.GetProcesses().ToList();

            // The loop does not stop at the first match, so if several entries share an id the
            // last one wins.
            foreach (System.Diagnostics.Process runningProcess in runningProcesses)
            {
                if (runningProcess.Id == processId)
                {
                    process = runningProcess;
                }
            }

            return process;
        }
    }
}
