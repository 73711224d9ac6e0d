/*
 * Reads the DependentProcess children of a node, then checks or closes their running processes.
 * Every query asks the operating system again: RunningProcesses asks each entry,
 * IsOneOrMoreProcessesRunning counts that result, and CloseRunningProcesses closes what it finds
 * and then asks once more. Its return value therefore reflects the state after the close attempt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// The DependentProcesses element of a release header.
    /// </summary>
    public class DependentProcesses : PayloadElement
    {
        /// <summary>
        /// The longest wait for each process to exit after a close request. Waits add up per
        /// process, so three stubborn processes can take up to 15 seconds.
        /// </summary>
        private const int CloseTimeoutMilliseconds = 5000;

        public DependentProcesses(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public List<DependentProcess> Processes { get; } = new List<DependentProcess>();

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            // Clearing first makes a repeated read replace the list instead of appending to it.
            Processes.Clear();
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name == nameof(DependentProcess))
                {
                    var process = new DependentProcess(ErrorManagerEvents, this, MediaReader);
                    process.Read(childNode);
                    Processes.Add(process);
                }
            }
        }

        public bool IsOneOrMoreProcessesRunning()
        {
            return RunningProcesses().Count > 0;
        }

        public List<DependentProcess> RunningProcesses()
        {
            // An entry counts as running while at least one process with its name exists.
            return Processes.FindAll(process => process.FindRunningProcesses().Length > 0);
        }

        /// <summary>
        /// Closes the running processes the way each one asks for.
        /// </summary>
        /// <returns>True when processes are still running afterwards.</returns>
        public bool CloseRunningProcesses()
        {
            foreach (DependentProcess dependentProcess in RunningProcesses())
            {
                // Processes are looked up again here, so an entry whose process ended in the
                // meantime simply has nothing to iterate.
                foreach (Process process in dependentProcess.FindRunningProcesses())
                {
                    try
                    {
                        if (dependentProcess.CloseMode == ProcessCloseMode.CloseMainWindow)
                        {
                            // CloseMainWindow only asks the process to close. It may stay open,
                            // and the final check then reports it.
                            process.CloseMainWindow();
                        }
                        else
                        {
                            process.Kill();
                        }

                        // WaitForExit returns false on timeout without throwing. Its result is
                        // ignored, and the final check decides.
                        process.WaitForExit(CloseTimeoutMilliseconds);
                    }
                    catch (Exception exception)
                    {
                        // A failure on one process, for example because it already exited or
                        // access is denied, is logged, and the loop goes on with the next process.
                        WixLogger.Exception(GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name, exception);
                    }
                }
            }

            // True means something is still running, such as a program that ignored
            // CloseMainWindow or did not exit within the timeout.
            return IsOneOrMoreProcessesRunning();
        }
    }
}
