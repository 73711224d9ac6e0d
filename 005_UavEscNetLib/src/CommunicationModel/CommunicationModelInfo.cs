using UavEscNetLib.CommunicationModel.Definitions;

namespace UavEscNetLib.CommunicationModel
{
    /// <summary>
    /// Communication Model Info class.
    /// </summary>
    public class CommunicationModelInfo
    {
        #region Fields

        /// <summary>
        /// Fixed at construction and passed to the drive object when it is created.
        /// </summary>
        private readonly ushort _axisId;             // The axis number in the product, for example AxisNumber.

        private DcsUavEscDrive _dcsUavEscDrive;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationModelInfo"/> class.
        /// </summary>
        /// <param name="axisId">The axis number in the product, for example AxisNumber.</param>
        public CommunicationModelInfo(ushort axisId)
        {
            _axisId = axisId;
        }

        #endregion

        #region Properties


        #endregion

        /// <summary>
        /// Gets the DCS UavEscDrive object, creating it on first access.
        /// </summary>
        /// <value>
        /// The DCS UavEscDrive object.
        /// </value>
        public DcsUavEscDrive DcsUavEscDrive
        {
            // Created lazily on first access and then reused; the check is not locked, so
            // concurrent first calls may each create an instance.
            get { return _dcsUavEscDrive ?? (_dcsUavEscDrive = new DcsUavEscDrive(_axisId)); }
        }
    }
}
