using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using InstallerNetLib.FileSystem;
using InstallerNetLib.Helpers;

namespace InstallerNetLib.Logging.LogModel
{
    /// <summary>
    /// XML persistence for the log model. Every failure is swallowed and reported only through the
    /// return value.
    /// </summary>
    public static class LogSerializer
    {
        #region Methods

        /// <summary>
        /// Serializes an object as XML.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filepath"></param>
        /// <param name="objectToSerialize"></param>
        /// <returns>A boolean value given the success or failure of the serialization.</returns>
        public static bool SerializeObjectGraph<T>(string filepath, T objectToSerialize)
        {
            bool bRetVal = false;
            try
            {
                // The old file is removed first, so a failed write leaves either no file or a
                // partial one, never the previous content.
                DeleteFile(filepath);
                DirHelper.MakeSureDirectoryExists(Path.GetDirectoryName(filepath));
                using (XmlTextWriter fileWriter = new XmlTextWriter(filepath, System.Text.Encoding.UTF8) { Formatting = Formatting.Indented })
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(fileWriter, objectToSerialize);
                }
                bRetVal = true;
            }
            catch (Exception)
            {
                // do an empty catch so caller does not have to catch serialization issues since the consuming code should not
                // fail to complete an installation.
            }
            return bRetVal;
        }

        /// <summary>
        /// Deserialize a xml file back into a serialized object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filepath"></param>
        /// <param name="deserializedObject"></param>
        /// <returns>A boolean value given the success or failure of the de-serialization.</returns>
        public static bool DeserializeObjectGraph<T>(string filepath, out T deserializedObject)
        {
            bool bRetVal = false;
            // default(T) is null for reference types, so on failure callers get null along with
            // false.
            deserializedObject = default(T);
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(T));
                // The directory is created even on a read, so a missing directory ends up as an
                // empty one and the method returns false.
                DirHelper.MakeSureDirectoryExists(Path.GetDirectoryName(filepath));
                using (XmlReader reader = XmlReader.Create(filepath))
                {
                    deserializedObject = (T)deserializer.Deserialize(reader);
                }
                bRetVal = true;
            }
            catch (Exception)
            {
            }
            return bRetVal;
        }

        /// <summary>
        /// Does nothing when the file is missing. The deletion is logged before it is attempted.
        /// </summary>
        public static void DeleteFile(string filepath)
        {
            if (File.Exists(filepath))
            {
                LogMessageFileDeletion(MethodBase.GetCurrentMethod()?.Name, filepath);
                InstallFileDeleter deleter = new InstallFileDeleter();
                deleter.DeleteFileForced(filepath);
            }
        }
        private static void LogMessageFileDeletion(string methodName, string filepath)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"Deleting \"{filepath}\"");
        }

        private static string GetClassMethodInfo(string methodName)
        {
            // GetCurrentMethod here refers to this helper, and its declaring type is
            // LogSerializer.
            return ReflectHelper.GetClassMethodInfo(MethodInfo.GetCurrentMethod()?.DeclaringType, methodName);
        }

        #endregion
    }
}
