using System;
using CommonNetLib.MvvmFramework.Models;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;


namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.MappableParameters
{
    /// <summary>
    /// List entry for one parameter that can be mapped, with the text used for filtering and
    /// sorting.
    /// </summary>
    public class PdoMappableParameterViewModel : ModelBase
    {
        /// <summary>
        /// Get the PdoMappableParamter from the Configuration.
        /// </summary>
        public PdoMappableParameter Parameter { get; private set; }

        /// <summary>
        /// Only set when a parameter is given to the constructor; stays null otherwise.
        /// </summary>
        public Func<PdoMappableParameter, bool> CanAssignParameter { get; private set; }

        #region Properties

        public string Name
        {
            get
            {
                string stringName = string.Empty;
                if (Parameter != null)
                {
                    stringName = Parameter.Name;
                }

                return stringName;
            }
        }

        /// <summary>
        /// Hex index and subindex with a trailing space, e.g. index 0x6040 and subindex 0 give
        /// "6040-00 ".
        /// </summary>
        public string Index { get; private set; }

        public uint Bytes
        {
            get
            {
                uint usedBytes = 0;
                if (Parameter != null)
                {
                    usedBytes = Parameter.SizeInBytes;
                }
                return usedBytes;
            }
        }

        /// <summary>
        /// Sorting by this string orders by size first, then by name.
        /// </summary>
        public string BytesName { get { return BuildStringForSortingByBytesAndName(); } }

        #endregion

        #region Constructors

        /// <summary>
        /// Create an Instance of a PdoMappableParameterViewModel.
        /// </summary>
        /// <param name="parameter">The PdoMappablePrameter</param>
        /// <param name="canAssignParameter">The assign mode (e.g. for RPDO, TPDO)</param>
        public PdoMappableParameterViewModel(PdoMappableParameter parameter, Func<PdoMappableParameter, bool> canAssignParameter)
        {
            // With a null parameter Index, Parameter and CanAssignParameter all stay null, and
            // Name, Bytes and BytesName give empty or zero.
            if (parameter != null)
            {
                Index = string.Format("{0}-{1} ", parameter.Index.ToString("X4"), parameter.SubIndex.ToString("X2"));
                Parameter = parameter;
                CanAssignParameter = canAssignParameter;
            }
        }

        #endregion

        #region Methods

        private string BuildStringForSortingByBytesAndName()
        {
            string resultSortingString = string.Empty;
            if (Parameter != null)
            {
                // Size is padded to five digits so the text sorts like a number: 2 bytes gives
                // "00002_Name", which sorts before "00010_Name".
                resultSortingString = string.Format("{0}_{1}", Parameter.SizeInBytes.ToString("D5"), Parameter.Name);
            }

            return resultSortingString;
        }

        /// <summary>
        /// Returns the filter string for the given object. This method can/should be
        /// overridden in derived classes (to get e.g. more than the name as filter string).
        /// </summary>
        public override string GetFilterText()
        {
            // Both name and hex index are in the filter text, so the user can filter by either.
            return Name + " " + Index;
        }

        #endregion
  } // class PdoMappableParameterViewModel
}
