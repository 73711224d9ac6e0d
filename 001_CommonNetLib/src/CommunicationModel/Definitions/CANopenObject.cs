/*
 * Identifies one CANopen object dictionary entry by a 16-bit index and an 8-bit sub-index. For
 * axes above 1, the constructor shifts the index so callers can pass axis 1 addresses for any
 * axis. After construction the mapped pair never changes, and it is the only input to equality and
 * hashing, so instances can serve as dictionary keys.
 */
using System;

namespace CommonNetLib.CommunicationModel.Definitions {

    public class CANopenObject {
        private const ushort Axis1StartIndexManufacturerSpecific = 0x3000;
        private const ushort Axis1LastIndexManufacturerSpecific = 0x32FF;
        private const ushort Axis1StartIndexCIA402ProfileSpecific = 0x6000;
        private const ushort Axis1LastIndexCIA402ProfileSpecific = 0x67FF;
        private readonly ushort _index;
        private readonly byte _subIndex;

        public CANopenObject(ushort index, byte subIndex, ushort axisId = 0) {
            MapAxisObjectIndex(ref index, axisId);
            _index = index;
            _subIndex = subIndex;
        }


        public ushort Index {
            get { return _index; }
        }

        public byte SubIndex {
            get { return _subIndex; }
        }

        /// <summary>
        /// Axes 0 and 1 get no offset. For axisId above 1, indices in 0x3000–0x32FF move by
        /// (axisId-1)*0x300, indices in 0x6000–0x67FF move by (axisId-1)*0x800, and any other index
        /// stays as passed. Example: 0x6040 on axis 3 becomes 0x6040 + 0x1000 = 0x7040.
        /// Convert.ToUInt16 throws OverflowException once the offset passes 65535, from axis 33 in
        /// the profile range.
        /// </summary>
        private void MapAxisObjectIndex(ref ushort index, ushort axisId)
        {
            ushort axisOffset = 0x000; // offset for axis 0

            if (axisId > 1)
            {
                // Manufacturer specific object
                if ((Axis1StartIndexManufacturerSpecific <= index) && (Axis1LastIndexManufacturerSpecific >= index))
                {
                    axisOffset = Convert.ToUInt16((axisId - 1) * 0x300);
                }
                // CIA 402 profile specific object
                else if ((Axis1StartIndexCIA402ProfileSpecific <= index) && (Axis1LastIndexCIA402ProfileSpecific >= index))
                {
                    axisOffset = Convert.ToUInt16((axisId - 1) * 0x800);
                }
            }

            // In an unchecked context the cast keeps only the low 16 bits of the sum.
            index = (ushort)(index + axisOffset);
        }

        #region Object equals

        public override int GetHashCode() {
            // Index is widened to int before the shift, so each pair gives a distinct value; for
            // example, 0x6040 with sub-index 0x01 gives 0x604001.
            return (Index << 8) + SubIndex;
        }

        public override bool Equals(object other) {
            bool eq = false;
            CANopenObject otherCANopenObject;

            if ((otherCANopenObject = other as CANopenObject) != null) {
                // Compares the mapped values, so an object built as (0x7040, 0) equals one built
                // as (0x6040, 0, axis 3).
                eq = this.Index.Equals(otherCANopenObject.Index) && this.SubIndex.Equals(otherCANopenObject.SubIndex);
            }

            return eq;
        }
        #endregion
    }

}
