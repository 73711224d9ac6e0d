/*
 * Identifies an EtherCAT device type by an unsigned product code and revision number, plus string
 * content. Inside this namespace the name Type resolves to this class rather than to System.Type,
 * even though System is imported.
 */
using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT.Device
{
    public class Type : IType
    {
        public Type(uint productCode, uint revisionNo, string content)
        {
            ProductCode = productCode;
            RevisionNo = revisionNo;
            Content = content;
        }

        public uint ProductCode { get; }

        public uint RevisionNo { get; }

        public string Content { get; }
    }
}
