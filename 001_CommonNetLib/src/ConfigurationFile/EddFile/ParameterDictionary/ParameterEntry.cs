/*
 * Declares an empty public class with no members or behavior.
 */
namespace CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary
{
	public class ParameterEntry
	{
	}
}
