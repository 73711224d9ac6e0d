/*
 * Writes text to a console output file in the current user's roaming application data folder,
 * creating that folder first if needed and logging the path, any failure and completion.
 */
using InstallerBL.Application.Interfaces;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;
using System;
using System.IO;
using System.Reflection;

namespace InstallerBL.Application.Common.Helpers
{
    public class CommandLineConsoleOutput
    {
        public IApplicationInterface Interface { get; set; }

        /// <summary>
        /// Returns true only when the write completed; append false truncates an existing file.
        /// Errors, including one caused by a failed directory creation, are logged and give false
        /// instead of being thrown.
        /// </summary>
        public bool WriteToConsoleFile(string output, bool append)
        {
            bool isOk = false;
            string outputFilepath = ConsoleOutputPathAndFilename();
            WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, "Writing to console output " + outputFilepath);
            PrepareDirectory(outputFilepath);
            try
            {
                using (var weriter = new StreamWriter(outputFilepath, append))
                {
                    weriter.Write(output);
                    isOk = true;
                }
            }
            catch (Exception ex)
            {
                WixLogger.Exception(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, ex);
            }
            WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, "Finished.");
            return isOk;
        }

        private void PrepareDirectory(string outputFilepath)
        {
            try
            {
                // GetDirectoryName returns null for a root path, in which case no directory is
                // created.
                string directoryPath = Path.GetDirectoryName(outputFilepath);
                if (directoryPath != null)
                {
                    var directoryInfo = new DirectoryInfo(directoryPath);
                    if (!directoryInfo.Exists)
                    {
                        directoryInfo.Create();
                    }
                }
            }
            catch (Exception ex)
            {
                WixLogger.Exception(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Callers can use this to locate the same file that WriteToConsoleFile writes.
        /// </summary>
        public string ConsoleOutputPathAndFilename()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), InstallerConstants.ConsoleOutputFilename);
        }
    }
}
