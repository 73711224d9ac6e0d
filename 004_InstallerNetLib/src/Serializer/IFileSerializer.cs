/*
 * Saves an object to a file or loads one back, reporting success as a bool.
 */
namespace InstallerNetLib.Serializer
{
  public interface IFileSerializer
  {
    bool SerializeObject<T>(T objectToSerialize, string fileName);
    bool DeserializeFile<T>(string fileName, out T deserializedObject);
  }
}
