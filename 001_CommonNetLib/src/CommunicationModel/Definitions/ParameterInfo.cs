/*
 * Identifies an object entry by an index and subindex pair that cannot change. Equality and
 * hashing both use only that pair, so two instances with the same pair act as one key in
 * dictionaries and sets.
 */
namespace CommonNetLib.CommunicationModel.Definitions
{
    public class ParameterInfo
    {
        #region Fields

        readonly ushort _index;
        readonly byte _subIndex;

        #endregion

        #region Constructors

        public ParameterInfo(ushort index, byte subIndex)
        {
            _index = index;
            _subIndex = subIndex;
        }

        #endregion

        #region Properties

        public ushort Index
        {
            get { return _index; }
        }

        public byte SubIndex
        {
            get { return _subIndex; }
        }

        #endregion

        #region Overridden methods

        public override int GetHashCode()
        {
            // Index fills bits 8 to 23 and SubIndex bits 0 to 7, so each pair gets a distinct
            // value. For example, 0x3012 with 0x0A gives 0x30120A.
            return (Index << 8) + SubIndex;
        }

        public override bool Equals(object other)
        {
            var x = false;
            // Null, or an argument that is not a ParameterInfo, leaves x false.
            var p = other as ParameterInfo;
            if (p != null)
            {
                x = Index.Equals(p.Index) && SubIndex.Equals(p.SubIndex);
            }

            return x;
        }

        #endregion
    }
}
