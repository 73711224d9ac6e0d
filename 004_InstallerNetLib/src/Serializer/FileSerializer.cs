/*
 * Writes and reads objects of type T as XML through DataContractSerializer. Both methods report
 * success by their return value and log a caught failure with the current source and the file
 * name. Exception types outside the listed ones reach the caller.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using InstallerNetLib.Logging;

namespace InstallerNetLib.Serializer
{
    /// <summary>
    /// Writes and reads [DataContract] objects as XML files.
    /// </summary>
    public class FileSerializer : IFileSerializer
    {
        public bool SerializeObject<T>(T objectToSerialize, string fileName)
        {
            try
            {
                // XmlWriter.Create overwrites an existing file; leaving the using block flushes
                // and closes it before true is returned.
                using (var writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
                {
                    new DataContractSerializer(typeof(T)).WriteObject(writer, objectToSerialize);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is SerializationException)
            {
                SessionLogger.Exception($"{WixLogger.CurrentSource} '{fileName}'", e);
                return false;
            }
        }

        public bool DeserializeFile<T>(string fileName, out T deserializedObject)
        {
            // On failure the out value is default(T), which is null for a reference type.
            deserializedObject = default(T);
            try
            {
                using (var reader = XmlReader.Create(fileName))
                {
                    deserializedObject = (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is SerializationException || e is XmlException)
            {
                SessionLogger.Exception($"{WixLogger.CurrentSource} '{fileName}'", e);
                return false;
            }
        }
    }
}
