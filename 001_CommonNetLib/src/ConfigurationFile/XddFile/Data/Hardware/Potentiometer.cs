/*
 * Read-only pair of a unique id and a separate Id string for one potentiometer. Potentiometers
 * collects these into a list.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Hardware
{

    public class Potentiometer : IPotentiometer
    {
        #region Properties
        public string UniqueId { get; }
        public string Id { get; }
        #endregion

        #region Life-cycle
        public Potentiometer(string uniqueId, string id)
        {
            UniqueId = uniqueId;
            Id = id;
        }
        #endregion
    }

}
