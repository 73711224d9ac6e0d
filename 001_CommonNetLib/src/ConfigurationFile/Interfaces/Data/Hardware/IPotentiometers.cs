/*
 * A group of potentiometers, kept as a list.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware
{
    public interface IPotentiometers
    {
        List<IPotentiometer> PotentiometerList { get; }
    }
}
