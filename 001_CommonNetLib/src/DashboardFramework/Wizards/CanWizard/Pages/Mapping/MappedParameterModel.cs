using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.TreeGridCtrl;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Controls;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Classes;
using CommonNetLib.Common;


namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping
{
    /// <summary>
    /// Row for one parameter mapped into a Pdo. It keeps its parent row and Pdo so the parent can
    /// still be reached after the parameter is removed from the mapping.
    /// </summary>
    public class MappedParameterModel : PdoTreeGridRowModel
    {
        private readonly PdoParameterModel _parentTreeItemModel;
        private readonly Pdo _parentPdo;
        private PdoMappableParameter _mappableParameter;
        private bool _isWritable;


        /// <summary>
        /// Create an Instance of a MappedParameterModel. It contains the Mapped Parameter
        /// from a Pdo Object. The PData view (PdoParameterModel) have still a reference, if
        /// the any mapped Parameter was removd.
        /// </summary>
        /// <param name="parentModel">The parent model</param>
        /// <param name="parentPdo">The Parent Pdo</param>
        /// <param name="parameter">The PdoMappableParameter</param>
        public MappedParameterModel(PdoParameterModel parentModel, Pdo parentPdo, PdoMappableParameter parameter)
        {
            _parentTreeItemModel = parentModel;
            _parentPdo = parentPdo;
            // All columns but the last are spanned, so the parameter row spreads over the Pdo
            // setting columns.
            SpanMode = TreeGridRowModel.ColumnSpanMode.AllWithoutLastColumn;

            InitializeModel(parameter);
        }

        public PdoParameterModel ParentModel
        {
            get { return _parentTreeItemModel; }
        }

        public Pdo ParentPdo
        {
            get { return _parentPdo; }
        }

        public PdoMappableParameter Parameter
        {
            get { return _mappableParameter; }
            set
            {
                _mappableParameter = value;
                OnPropertyChanged("Parameter");
            }
        }


        public bool IsWritable
        {
            get { return _isWritable; }
            set
            {
                _isWritable = value;
                OnPropertyChanged("IsWritable");
            }
        }

        /// <summary>
        /// Get the used Count of Bytes of an Mapped Parameter
        /// </summary>
        /// <returns>uint</returns>
        public uint UsedBytes
        {
            // Zero while no parameter is set, so sums over the mapped rows can skip the null case.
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
        /// Show the UsedBytes
        /// </summary>
        public string BytesStat
        {
            // Text form of UsedBytes; shows "0" when no parameter is set, never null.
            get
            {
                string usedBytes = null;
                usedBytes = UsedBytes + "";
                return usedBytes;
            }
        }

        /// <summary>
        /// Get the Name of the Mapped Parameter
        /// </summary>
        /// <returns></returns>
        public string Name
        {
            // Empty rather than null when no parameter is set, so bindings and sorting never meet
            // null.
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
        /// Get the Validity for the Pdo if this Parameter is mapped
        /// </summary>
        public PdoBooleanViewModel PdoValid { get; set; }

        /// <summary>
        /// Get the mapped Transmission Type
        /// </summary>
        public ParameterComboViewModel TransmissionViewModel { get; set; }

        /// <summary>
        /// Get the Command Object Identifier for the RPDO cobid_used_updated
        /// </summary>
        public ParameterEditViewModel CobIdViewModel { get; set; }

        /// <summary>
        /// Get the RTR active bit
        /// </summary>
        public RtrActiveViewModel RtrActive { get; set; }

        /// <summary>
        /// Get the Inhibit Time in 100 us
        /// </summary>
        public ParameterEditViewModel InhibitViewModel { get; set; }

        /// <summary>
        /// A null parameter is ignored, which leaves Parameter null and no change event raised.
        /// </summary>
        private void InitializeModel(PdoMappableParameter parameter)
        {
            if (parameter != null)
            {
                Parameter = parameter;
                
            }
        }

        public void InitModelData()
        {

        }
    }
}
