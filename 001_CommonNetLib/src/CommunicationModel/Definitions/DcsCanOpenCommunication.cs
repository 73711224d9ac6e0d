/*
 * Builds the fixed set of communication-profile object addresses in the 0x1000–0x1AFF area. They
 * are created without an axis id, so no index is shifted, and every instance holds equal objects.
 * The fields are readonly and set only in the constructor.
 */
namespace CommonNetLib.CommunicationModel.Definitions {
    public class DcsCanOpenCommunication {
        public readonly CANopenObject DeviceType;
        public readonly CANopenObject ErrorRegister;
        public readonly CANopenObject ManufacturerDeviceName;
        public readonly CANopenObject HeartbeatTimeConsumer1;
        public readonly CANopenObject HeartbeatTimeConsumer2;
        public readonly CANopenObject HeartbeatTimeProducer;
        public readonly CANopenObject IdentityProductCode;
        public readonly CANopenObject IdentityRevisionNumber;
        public readonly CANopenObject CobIdServerToClient;
        public readonly CANopenObject CobIdClientToServer;

        public readonly CANopenObject ReceivePdoParameterMin;
        public readonly CANopenObject ReceivePdoParameterMax;
        public readonly CANopenObject TransmitPdoParameterMin;
        public readonly CANopenObject TransmitPdoParameterMax;
        public readonly CANopenObject ReceivePdoMappingMin;
        public readonly CANopenObject ReceivePdoMappingMax;
        public readonly CANopenObject TransmitPdoMappingMin;
        public readonly CANopenObject TransmitPdoMappingMax;
        
        public DcsCanOpenCommunication() {
            DeviceType = new CANopenObject(0x1000, 0x00);
            ErrorRegister = new CANopenObject(0x1001, 0x00);
            ManufacturerDeviceName = new CANopenObject(0x1008, 0x00);

            // The two consumer entries are separate objects that share index 0x1016 and differ
            // only by sub-index.
            HeartbeatTimeConsumer1 = new CANopenObject(0x1016, 0x01);
            HeartbeatTimeConsumer2 = new CANopenObject(0x1016, 0x02);
            HeartbeatTimeProducer = new CANopenObject(0x1017, 0x00);

            IdentityProductCode = new CANopenObject(0x1018, 0x02);
            IdentityRevisionNumber = new CANopenObject(0x1018, 0x03);

            // Both COB-ID entries share index 0x1200 and are told apart only by sub-indices 1 and
            // 2. The sub-index is the only thing Equals compares besides the index.
            CobIdClientToServer = new CANopenObject(0x1200, 0x01);
            CobIdServerToClient = new CANopenObject(0x1200, 0x02);

            // Each Min/Max pair marks the lowest and highest index and sub-index of one 256-index
            // block starting at 0x1400, 0x1600, 0x1800 or 0x1A00. As hash values the receive
            // parameter pair runs from 0x140000 to 0x14FFFF, so any entry of that block hashes
            // between them.
            ReceivePdoParameterMin = new CANopenObject(0x1400, 0x00);
            ReceivePdoParameterMax = new CANopenObject(0x14FF, 0xFF);
            ReceivePdoMappingMin = new CANopenObject(0x1600, 0x00);
            ReceivePdoMappingMax = new CANopenObject(0x16FF, 0xFF);
            TransmitPdoParameterMin = new CANopenObject(0x1800, 0x00);
            TransmitPdoParameterMax = new CANopenObject(0x18FF, 0xFF);
            TransmitPdoMappingMin = new CANopenObject(0x1A00, 0x00);
            TransmitPdoMappingMax = new CANopenObject(0x1AFF, 0xFF);

        }
        

    }
}
