/*
 * Holds four controller objects at 0x2000, 0x2011 and 0x2201. These indices lie below the 0x3000
 * range, so axisId never shifts them and every axis gets identical addresses.
 */
namespace CommonNetLib.CommunicationModel.Definitions {
    /* axis specific objects */
    public class DcsCommunication {
        public readonly CANopenObject NodeId;
        public readonly CANopenObject ActiveControllerType;
        public readonly CANopenObject PowerSupplyUndervoltageLimit;
        public readonly CANopenObject PowerSupplyOvervoltageLimit;
         
        public DcsCommunication(ushort axisId) {
            NodeId = new CANopenObject(0x2000, 0x00, axisId);
            ActiveControllerType = new CANopenObject(0x2011, 0x00, axisId);
            PowerSupplyUndervoltageLimit = new CANopenObject(0x2201, 0x01, axisId);
            PowerSupplyOvervoltageLimit = new CANopenObject(0x2201, 0x02, axisId);
        }
    }
}
