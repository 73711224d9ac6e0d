using System.Collections.Generic;
using System.Text;

namespace InstallerNetLib.Helpers
{
    /// <summary>
    /// Info about temporary executables and temporary files.
    /// </summary>
    public class ProcessTreeInfo
    {
        /// <summary>
        /// Compact name of InstallerApp. 
        /// Can be used in process filtering.
        /// </summary>
        public string InstallerCompactName { get; set; }

        /// <summary>
        /// Temporary executable filenames
        /// </summary>
        public List<string> TemporaryExecutableFileNames { get; set; }

        /// <summary>
        /// Temporary filenames
        /// </summary>
        public List<string> TemporaryFileNames { get; set; }
   
        /// <summary>
        /// Each name is followed by ", ", and a null list is printed as "null", e.g. ["a.exe"] with
        /// null temp files gives "[ProcessTreeInfo: TempExeFilenames:a.exe, TempFilenames:null]".
        /// InstallerCompactName is not included.
        /// </summary>
        public override string ToString()
        {
            var result = new StringBuilder();
            result.Append("[ProcessTreeInfo: TempExeFilenames:");
            if (TemporaryExecutableFileNames != null)
            {
                foreach (var filename in TemporaryExecutableFileNames)
                {
                    result.Append(filename + ", ");
                }
            }
            else
            {
                result.Append("null");
            }
            result.Append("TempFilenames:");
            if (TemporaryFileNames != null)
            {
                foreach (var filename in TemporaryFileNames)
                {
                    result.Append(filename + ", ");
                }
            }
            else
            {
                result.Append("null");
            }
            result.Append("]");
            return result.ToString();
        }      
    }
}
