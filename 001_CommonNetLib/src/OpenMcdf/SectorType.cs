namespace OpenMcdf
{
    /// <summary>
    ///  Identifies CFSector Types
    /// </summary>
	internal enum SectorType
	{
        /// <summary>
        /// Kind of sector, which decides how its contents are read.
        /// </summary>
        Normal,
        Mini,
        FAT,
        DIFAT,
        RangeLockSector,
        Directory
	}
}
