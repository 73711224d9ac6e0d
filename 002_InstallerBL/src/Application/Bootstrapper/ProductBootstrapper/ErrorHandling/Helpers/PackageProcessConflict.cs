using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Helpers
{
    /// <summary>
    /// Collects the processes that block one package's file and lists each running program by name
    /// only once.
    /// </summary>
    public class PackageProcessConflict
    {
        public PackageProcessConflict(string packageId, string filePath)
        {
            PackageId = packageId;
            FilePath = filePath;
            Processes = new List<Process>();
        }

        public string PackageId { get; }
        public string FilePath { get; }
        private List<Process> Processes { get; }

        public void AddProcess(Process process)
        {
            Processes.Add(process);
        }

        /// <summary>
        /// Builds a string which describes the blocking processes.
        /// In case of multiple running process of the same name the process name occurs only once.
        /// </summary>
        /// <returns>List of blocking processes</returns>
        public string GetApplications()
        {
            StringBuilder applications = new StringBuilder();

            // The distinct list already holds only running processes, but each one is checked
            // again here because a process may exit between the two checks.
            List<Process> runningProcesses = FindDistinctListOfRunningProcesses();
            if(runningProcesses != null)
            {
                // appCount includes processes that may have exited since filtering, so if the last
                // entry has exited the text ends with a trailing ", ". For example, with "a" and
                // "b" and "b" gone, the result is "a, ".
                int appCount = runningProcesses.Count;
                int appIndex = 1;
                foreach (Process process in runningProcesses)
                {
                    // Exited processes do not advance appIndex, so separators follow only the
                    // running entries.
                    if (process.IsRunning())
                    {
                        if (appCount > appIndex)
                        {
                            applications.Append(process.ProcessName + ", ");
                        }
                        else
                        {
                            applications.Append(process.ProcessName ?? "");
                        }
                        appIndex++;
                    }
                }
            }

            return applications.ToString();
        }

        /// <summary>
        /// Determines the package process confclit item.
        /// </summary>
        /// <returns>Count of the package proces process.</returns>
        public int GetApplicationCount()
        {
            int count = 0;

            if (Processes != null)
            {
                count = Processes.Count;
            }

            return count;
        }

        /// <summary>
        /// Filters the list of blocking processes in a way such that a process with a certain name can only occur once.
        /// </summary>
        /// <returns>A distinct list of processes.</returns>
        private List<Process> FindDistinctListOfRunningProcesses()
        {
            // The dictionary keeps the first running process for each name. Duplicates are
            // compared by exact, case-sensitive name. A null ProcessName would make ContainsKey
            // throw.
            Dictionary<string, Process> processMap = new Dictionary<string, Process>();

            if (Processes != null)
            {
                foreach (Process process in Processes)
                {
                    if (process.IsRunning())
                    {
                        if (!processMap.ContainsKey(process.ProcessName))
                        {
                            processMap.Add(process.ProcessName, process);
                        }
                    }
                }
            }

            return processMap.Values.ToList<Process>();
        }
    }
}
