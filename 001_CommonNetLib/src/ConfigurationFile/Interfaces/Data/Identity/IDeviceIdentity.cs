/*
 * Identity section of a device profile: vendor, product family and name, order number and firmware
 * version. Device family, product text and product URL are lists of labels, each carrying its
 * language.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.Common.Files.Interfaces;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Identity
{
    public interface IDeviceIdentity
    {
        String VendorName { get; }
        List<ILabel> DeviceFamily { get; }
        String ProductFamily { get; }
        String ProductName { get; }
        List<ILabel> ProductText { get; }
        List<ILabel> ProductUrl { get; }
        String ProductPicture { get; }
        Int32 OrderNumber { get; }
        IFirmwareVersion Version { get; }
    }
}
