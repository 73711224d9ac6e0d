/*
 * Represents one PDO as a parent row in the mapping tree grid, with each mapped parameter held as
 * a MappedParameterModel child row. Adding or deleting a child calls UpdateBytesStatistics
 * afterwards. That method does nothing here, so receive or transmit subclasses can override it to
 * refresh their byte usage display. Moving and restoring rows are passed straight to the base row
 * model.
 */
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Events;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping
{
    public class PdoParameterModel : PdoTreeGridRowModel
    {
        #region Private Member
        
        private Pdo _pdo;
        
        #endregion
        
        #region Constructors

        public PdoParameterModel(Pdo pdo)
        { 
            _pdo = pdo;
        }
        #endregion

        #region Properties
        public Pdo Pdo
        {
            get { return _pdo; }
            set { _pdo = value; OnPropertyChanged("Pdo");}
        }

        private bool _isWritable=true;

        public bool IsWritable
        {
            get { return _isWritable; }
            set { _isWritable = value; OnPropertyChanged("IsWritable");}
        }

        #endregion

        public virtual void InitModelData()
        {
        }


        protected virtual void UpdateBytesStatistics()
        {
        }
        
        /// <summary>
        /// The child gets this row as its parent and the same Pdo. It is added before InitModelData
        /// runs on it, and only then are the byte statistics refreshed.
        /// </summary>
        public void AddParameter(PdoMappableParameter mappableParameter)
        {
            var newRow = new MappedParameterModel(this,Pdo,mappableParameter);
            AddRow(newRow, false);
            
            newRow.InitModelData();
            
            UpdateBytesStatistics();
        }

        public bool DeleteParameter(MappedParameterModel parameter)
        {
            var result = RemoveRow(parameter);
            
            // Statistics are refreshed even when RemoveRow reports false.
            UpdateBytesStatistics();

            return result;
        }

        public bool MoveParameterUp(MappedParameterModel parameter)
        {
            return MoveRowUp(parameter);
        }

        public bool MoveParameterDown(MappedParameterModel parameter)
        {
            return MoveRowDown(parameter);
        }

        public bool RestoreParameter(MappedParameterEventArgs treeGridRowModel)
        {
            return RestoreParameterMapping(treeGridRowModel);
        }
    }
}
