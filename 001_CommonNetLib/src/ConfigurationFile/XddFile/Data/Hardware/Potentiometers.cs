/*
 * Wraps one list of potentiometers. DeviceHardware holds a list of these wrappers, which gives a
 * two-level structure of groups and entries. The list is kept by reference.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Hardware
{

    public class Potentiometers : IPotentiometers
    {
        #region Properties
        public List<IPotentiometer> PotentiometerList { get; }
        #endregion

        #region Life-cycle
        public Potentiometers(List<IPotentiometer> potentiometerList)
        {
            PotentiometerList = potentiometerList;
        }
        #endregion
    }

}
