/*
 * Classifies processes by name to tell whether an installer process of this family is running,
 * whether the current process heads its process tree, and which temporary files a renamed
 * bootstrapper left behind. GetProcessType is the shared rule: fixed installer names, the compact
 * name from ProcessTreeInfo, and renamed bootstrappers. IsRenamedBootstrapper detects those either
 * by the temporary name pattern or by the listed temporary executable names. The tree checks walk
 * upward through the Parent() extension and stop at null. Only the top-most check logs, reporting
 * the three levels and their types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using InstallerNetLib.Common;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;

namespace InstallerNetLib.Helpers
{
    public static class ProcessTreeHelper
    {
        /// <summary>
        /// These constants describe renamed temporary copies: "IC", four index characters, then a
        /// postfix. With "_tmp.exe" that is 2 + 4 + 8 = 14 characters, for example
        /// "IC1234_tmp.exe".
        /// </summary>
        private const string TemporaryFileExtension  = "tmp";
        private const string TemporaryFilePrefix     = "IC";
        private const string TemporaryProcessPostfix = "_tmp.exe";
        private const string TemporaryProductSetupPostfix = "_tmp.xml";
        private const int    TemporaryIndexLength = 4;


        /// <summary>
        /// Takes one snapshot of all processes and returns true at the first one classified as
        /// DravovanManagedInstallerProcess.
        /// </summary>
        public static bool IsManagedInstallerProcessRunning(ProcessTreeInfo processTreeInfo)
        {
            bool isManagedProcessRunning = false;
            foreach ( Process runningProcess in Process.GetProcesses().ToList() )
            {
                try
                {
                    if ( IsDravovanManagedInstallerProcess(GetProcessType(runningProcess, processTreeInfo)) )
                    {
                        isManagedProcessRunning = true;
                        break;
                    }
                }
                catch ( InvalidOperationException )
                {
                    // The process exited after the list was taken; where its name is read only now
                    // (Mono), that throws. A process that has exited is no installer process.
                }
            }

            return isManagedProcessRunning;
        }


        /// <summary>
        /// Compares each process name exactly and case-sensitively with the post processor name;
        /// ProcessName carries no ".exe".
        /// </summary>
        public static bool IsPostProcessorProcessRunning()
        {
            bool isPostProcessorProcessRunning = false;
            foreach ( Process runningProcess in Process.GetProcesses().ToList() )
            {
                if ( runningProcess.ProcessName == InstallerConstants.PostProcessorName )
                {
                    isPostProcessorProcessRunning = true;
                    break;
                }
            }

            return isPostProcessorProcessRunning;
        }


        /// <summary>
        /// Checks the current process; the private overload holds the rule.
        /// </summary>
        public static bool IsTopMostDravovanInstallerProcess(ProcessTreeInfo processTreeInfo)
        {
            return IsTopMostDravovanInstallerProcess(Process.GetCurrentProcess(), processTreeInfo);
        }


        /// <summary>
        /// Appends to both lists and never clears them, so callers must pass non-null lists. The
        /// ancestor search starts from the current process, and a setup file counts only when its
        /// name matches the temporary "_tmp.xml" pattern.
        /// </summary>
        public static void FindTemporaryFileNames(Process process, ProcessTreeInfo processTreeInfo, string productSetupFilePath, ref List<string> temporaryFileNames, ref List<string> temporaryExecutableFileNames)
        {
            string temporaryFileName;
            string temporaryExecutableFileName;
            // At most one renamed bootstrapper is found above the current process, giving one
            // entry in each list.
            if ( FindParentTemporaryInstallerProcessName(Process.GetCurrentProcess(), processTreeInfo, out temporaryFileName, out temporaryExecutableFileName) )
            {
                temporaryExecutableFileNames.Add(temporaryExecutableFileName);
                temporaryFileNames.Add(temporaryFileName);
            }

            string newTempSetupFilePath; 
            if ( !string.IsNullOrWhiteSpace(productSetupFilePath) && IsRenamedProductSetupXmlFile(productSetupFilePath, out newTempSetupFilePath) )
            {
                temporaryFileNames.Add(newTempSetupFilePath);
                // The first six characters are the prefix and index, so "IC1234_tmp.xml" also
                // yields "IC1234.tmp".
                temporaryFileNames.Add(newTempSetupFilePath.Substring(0, TemporaryFilePrefix.Length + TemporaryIndexLength) + ".tmp");
            }
        }


        /// <summary>
        ///     Determines whether the specified process is the top most process in a given process tree.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if the specified process is the the top most process in a given process tree; otherwise,
        ///     <c>false</c>.
        /// </returns>
        private static bool IsTopMostDravovanInstallerProcess(Process process, ProcessTreeInfo processTreeInfo)
        {
            bool isTopmost = false;

            // Any exception is logged and leaves the result false.
            try
            {
                // The reflected method name tags each log line, so the source reads
                // "ProcessTreeHelper::IsTopMostDravovanInstallerProcess".
                LogIsTopMostDravovanInstallerProcessCalled(MethodBase.GetCurrentMethod()?.Name);

                // The process itself:
                ProcessType processType = GetProcessType(process, processTreeInfo);

                // The parent process:
                Process parentProcess = null;
                ProcessType parentProcessType = ProcessType.Unknown;
                if ( process != null )
                {
                    parentProcess = process.Parent();
                    parentProcessType = GetParentProcessType(process, processTreeInfo);
                }

                // The parentParentProcess:
                Process parentParentProcess = null;
                ProcessType parentParentProcessType = ProcessType.Unknown;
                // A missing level stays Unknown. A managed bootstrapper started by another managed
                // bootstrapper from a shell is top-most. If the shell is replaced by a third
                // managed process, it is not. A process with no parent never is, because Unknown
                // is not managed.
                if ( parentProcess != null )
                {
                    parentParentProcess = parentProcess.Parent();
                    parentParentProcessType = GetParentProcessType(parentProcess, processTreeInfo);
                }

                // The logging comes before the decision, so the three names appear in the log next
                // to their types.
                LogMessageProcessStack(MethodBase.GetCurrentMethod()?.Name, process, processTreeInfo, parentProcess, parentParentProcess);
                LogMessageProcessStackTypes(MethodBase.GetCurrentMethod()?.Name, processType, parentProcessType, parentParentProcessType );

                // The process and its parent must be managed installer processes, while the grandparent must not be one.
                isTopmost = (processType == ProcessType.DravovanManagedInstallerProcess) 
                            && (parentProcessType == ProcessType.DravovanManagedInstallerProcess) 
                            && (parentParentProcessType != ProcessType.DravovanManagedInstallerProcess);

                LogMessageResult(MethodBase.GetCurrentMethod()?.Name, isTopmost);
            }
            catch ( Exception exception )
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, exception);
            }

            return isTopmost;
        }


        /// <summary>
        /// Searches the parent and up to 20 further ancestors for a renamed bootstrapper and, when
        /// one is found, derives the two temporary names from its process name. No search happens
        /// when the starting process is classified as NonDravovanInstallerProcess, and the method
        /// then returns false.
        /// </summary>
        private static bool FindParentTemporaryInstallerProcessName(Process process, ProcessTreeInfo processTreeInfo, out string tempFileName, out string executableFileName)
        {
            bool isRenamedBootstrapper     = false;
            tempFileName                   = string.Empty;
            executableFileName             = string.Empty;
            int maxIterations              = 0;

            if ( process != null )
            {
                Process parentProcess = process.Parent();
                if ( parentProcess != null )
                {
                    if ( GetProcessType(process, processTreeInfo) != ProcessType.NonDravovanInstallerProcess )
                    {
                        isRenamedBootstrapper = IsRenamedBootstrapper(parentProcess, processTreeInfo);
                        // The walk ends when a renamed bootstrapper is found, when Parent()
                        // returns null at the root, or after 20 steps above the parent.
                        while ( !isRenamedBootstrapper && parentProcess.Parent() != null && maxIterations < 20 )
                        {
                            parentProcess = parentProcess.Parent();
                            if ( GetProcessType(process, processTreeInfo) == ProcessType.NonDravovanInstallerProcess )
                            {
                                break;
                            }

                            isRenamedBootstrapper = IsRenamedBootstrapper(parentProcess, processTreeInfo);
                            maxIterations++;
                        }
                    }


                    if ( isRenamedBootstrapper )
                    {
                        // Process name "IC1234_tmp" gives "IC1234.tmp" and "IC1234_tmp.exe";
                        // ".exe" is added back because ProcessName lacks it.
                        tempFileName = parentProcess.ProcessName.Substring(0, TemporaryFilePrefix.Length + TemporaryIndexLength) + "." + TemporaryFileExtension;
                        executableFileName = parentProcess.ProcessName + ".exe";
                    }
                }
            }

            return isRenamedBootstrapper;
        }


        /// <summary>
        /// Returns Unknown for a null process or one without a parent; otherwise it returns the
        /// parent's GetProcessType result.
        /// </summary>
        private static ProcessType GetParentProcessType(Process process, ProcessTreeInfo processTreeInfo)
        {
            ProcessType parentProcessType = ProcessType.Unknown;
            if ( process != null )
            {
                Process parentProcess = process.Parent();
                if ( parentProcess != null )
                {
                    parentProcessType = GetProcessType(parentProcess, processTreeInfo);
                }

                if ( parentProcess != null )
                {
                    parentProcessType = GetProcessType(parentProcess, processTreeInfo);
                }
            }

            return parentProcessType;
        }


        private static ProcessType GetProcessType(Process process, ProcessTreeInfo processTreeInfo)
        {
            ProcessType processType = ProcessType.Unknown;
            if ( process != null )
            {
                // Names are compared case-sensitively and without ".exe". A renamed bootstrapper
                // also counts as managed. Null gives Unknown, and anything else gives
                // NonDravovanInstallerProcess.
                if ( process.ProcessName == InstallerConstants.InstallerBootstrapperName 
                     || process.ProcessName == processTreeInfo.InstallerCompactName 
                     || process.ProcessName == InstallerConstants.ProductBootstrapperName 
                     || IsRenamedBootstrapper(process, processTreeInfo) )
                {
                    processType = ProcessType.DravovanManagedInstallerProcess;
                }
                else
                {
                    processType = ProcessType.NonDravovanInstallerProcess;
                }
            }

            return processType;
        }


        /// <summary>
        /// True if the name fits the temporary pattern or, with ".exe" appended, equals any entry
        /// of TemporaryExecutableFileNames. That comparison is ordinal and case-sensitive, so
        /// entries need the ".exe" suffix to match. A null processTreeInfo or list leaves only the
        /// pattern test.
        /// </summary>
        private static bool IsRenamedBootstrapper(Process process, ProcessTreeInfo processTreeInfo)
        {
            bool isRenamedBootstrapper = false;
            if ( process != null )
            {
                string processName;
                isRenamedBootstrapper = IsRenamedProcess(process, out processName);
                if ( processTreeInfo?.TemporaryExecutableFileNames != null )
                {
                    foreach ( string temporaryExecutableFileName in processTreeInfo.TemporaryExecutableFileNames )
                    {
                        if ( processName.Equals(temporaryExecutableFileName) )
                        {
                            isRenamedBootstrapper = true;
                        }
                    }
                }
            }

            return isRenamedBootstrapper;
        }


        /// <summary>
        /// Hands back the name with ".exe" appended even when the pattern fails, because the caller
        /// compares it with the listed executable names.
        /// </summary>
        private static bool IsRenamedProcess(Process process, out string processName)
        {
            var isRenamedProcess = false;
            processName = string.Empty;
            if ( process != null )
            {
                processName = process.ProcessName + ".exe";
                int realProcessNameLength = FindTemporaryProcessNameLength();
                // StartsWith and EndsWith without a StringComparison are culture-sensitive and
                // case-sensitive, so "ic1234_tmp.exe" does not match. The length check then
                // rejects extra characters, as in "IC12345_tmp.exe" at 15.
                if ( processName.StartsWith(TemporaryFilePrefix) && processName.EndsWith(TemporaryProcessPostfix) )
                {
                    if ( processName.Length.Equals(realProcessNameLength) )
                    {
                        isRenamedProcess = true;
                    }
                }
            }

            return isRenamedProcess;
        }


        private static int FindTemporaryProcessNameLength()
        {
            return TemporaryFilePrefix.Length + TemporaryIndexLength + TemporaryProcessPostfix.Length;
        }


        /// <summary>
        /// Tests only the file name part of the path: "C:\temp\IC1234_tmp.xml" passes with 14
        /// characters, the right prefix and the right postfix, while "IC1234_setup.xml" fails. The
        /// out value is that file name, not the full path.
        /// </summary>
        private static bool IsRenamedProductSetupXmlFile(string productSetupFilePath, out string productSetupFileName)
        {
            var isRenamedProductSetupXmlFile = false;
            int realProductSetupFileNameLength = TemporaryFilePrefix.Length + TemporaryIndexLength + TemporaryProductSetupPostfix.Length;
            productSetupFileName = string.Empty;
            if ( !string.IsNullOrWhiteSpace(productSetupFilePath) )
            {
                productSetupFileName = Path.GetFileName(productSetupFilePath);
                if ( !string.IsNullOrEmpty(productSetupFileName) && productSetupFileName.StartsWith(TemporaryFilePrefix) )
                {
                    if ( productSetupFileName.Length.Equals(realProductSetupFileNameLength) && productSetupFileName.EndsWith(TemporaryProductSetupPostfix) )
                    {
                        isRenamedProductSetupXmlFile = true;
                    }
                }
            }

            return isRenamedProductSetupXmlFile;
        }


        private static bool IsDravovanManagedInstallerProcess(ProcessType processType)
        {
            return processType == ProcessType.DravovanManagedInstallerProcess;
        }


        /// <summary>
        /// The log helpers all write through WixLogger under a "ProcessTreeHelper::method" source
        /// tag.
        /// </summary>
        private static void LogIsTopMostDravovanInstallerProcessCalled(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "IsTopMostDravovanInstallerProcess Called");
        }


        private static void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }


        private static void LogMessageResult(string methodName, bool result)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"result: {result}");
        }


        private static void LogMessageProcessStack(string methodName, Process process, ProcessTreeInfo processTreeInfo, Process parentProcess, Process parentParentProcess)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Process stack: " + BuildProcessTreeInformationString(process, parentProcess, parentParentProcess, processTreeInfo));
        }


        private static void LogMessageProcessStackTypes(string methodName, ProcessType processType, ProcessType parentProcessType, ProcessType parentParentProcessType)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"Process stack: {processType}, p: {parentProcessType}, pp: {parentParentProcessType}");
        }


        /// <summary>
        /// Produces one line such as "P: Name:setup Type:DravovanManagedInstallerProcess pP: ...
        /// ppP: null ", classifying each level again with GetProcessType.
        /// </summary>
        private static string BuildProcessTreeInformationString(Process process, Process parentProcess, Process parentParentProcess, ProcessTreeInfo processTreeInfo)
        {
            var processStackMessage = new System.Text.StringBuilder();
            processStackMessage.Append("P: " + BuildProcessInformationString(process, processTreeInfo) + " ");
            processStackMessage.Append("pP: " + BuildProcessInformationString(parentProcess, processTreeInfo) + " ");
            processStackMessage.Append("ppP: " + BuildProcessInformationString(parentParentProcess, processTreeInfo) + " ");
            return processStackMessage.ToString();
        }


        private static string BuildProcessInformationString(Process process, ProcessTreeInfo processTreeInfo)
        {
            var processStackMessage = new System.Text.StringBuilder();
            if ( process != null )
            {
                ProcessType processType = GetProcessType(process, processTreeInfo);
                processStackMessage.Append($"Name:{process.ProcessName} Type:{processType}");
            }
            else
            {
                processStackMessage.Append("null");
            }

            return processStackMessage.ToString();
        }


        /// <summary>
        /// The DeclaringType of the current method is this class, so the tag is
        /// "ProcessTreeHelper::" followed by the method name, or "ProcessTreeHelper::Null" for a
        /// null name.
        /// </summary>
        private static string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(MethodInfo.GetCurrentMethod()?.DeclaringType, methodName);
        }
    }
}
