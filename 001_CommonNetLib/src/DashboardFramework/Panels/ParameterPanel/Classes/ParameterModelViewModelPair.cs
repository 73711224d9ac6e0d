namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes
{
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
    using CommonNetLib.Controls.Parameters;

    /// <summary>
    /// Provides a reference to the <c>ParameterEntryRowModel</c> and <c>ParameterViewModelBase</c> used on each row
    /// of the grid. This is mainly a means to simplify traversing items on a row.
    /// </summary>
    public class ParameterModelViewModelPair
    {
        /// <summary>
        /// Gets or sets the model used on this row.
        /// </summary>
        public IParameterModel Model { get; set; }

        /// <summary>
        /// Gets or sets the row model used on this row.
        /// </summary>
        public ParameterEntryRowModel RowModel { get; set; }

        /// <summary>
        /// Gets or sets the view model used on this row.
        /// </summary>
        public ParameterViewModelBase ViewModel { get; set; }

        /// <summary>
        /// Reads the data of the parameter.
        /// </summary>
        /// <returns>True if ok, false in case of error.</returns>
        public bool Read()
        {
            // False when no view model is attached. Otherwise it is the result of InitModelData.
            bool ok = false;

            if (this.ViewModel != null)
            {
                ok = this.ViewModel.InitModelData();
            }

            return ok;
        }
    }
}
