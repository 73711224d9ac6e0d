/*
 * Holds a device's identifying data as read-only values set once by the constructor: vendor,
 * device and product family, product name, product text and links, picture, order number and
 * firmware version. Device family, product text and product links are lists of ILabel, the type
 * LabelParser builds from content and a language attribute, while the other names are single
 * strings.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Identity;
using CommonNetLib.Common.Files.Interfaces;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Identity
{
    public class DeviceIdentity : IDeviceIdentity
    {
        #region Properties
        public String VendorName { get; }
        public List<ILabel> DeviceFamily { get; }
        public String ProductFamily { get; }
        public String ProductName { get; }
        public List<ILabel> ProductText { get; }
        public List<ILabel> ProductUrl { get; }
        public String ProductPicture { get; }
        /// <summary>
        /// The order number is held as a 32-bit integer, so whoever builds this object must already
        /// have converted it, and a number outside the Int32 range can't be stored here.
        /// </summary>
        public Int32 OrderNumber { get; }
        public IFirmwareVersion Version { get; }
        #endregion

        #region Life-cycle
        /// <summary>
        /// No argument is checked. The label lists are stored by reference, so the caller's later
        /// edits to them show through this object.
        /// </summary>
        public DeviceIdentity(String vendorName, List<ILabel> deviceFamily, String productFamily, String productName, List<ILabel> productText, List<ILabel> productUrl, String productPicture, Int32 orderNumber, IFirmwareVersion version)
        {
            VendorName = vendorName;
            DeviceFamily = deviceFamily;
            ProductFamily = productFamily;
            ProductName = productName;
            ProductText = productText;
            ProductUrl = productUrl;
            ProductPicture = productPicture;
            OrderNumber = orderNumber;
            Version = version;
        }
        #endregion
    }
}
