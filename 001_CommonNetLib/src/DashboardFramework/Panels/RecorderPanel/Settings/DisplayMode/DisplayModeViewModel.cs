/*
 * Lets a view switch a fixed-division plot between linear and sample-and-hold drawing through two
 * commands that are always enabled. Both commands lead into one helper that calls SetSampleAndHold
 * on the plot model given to the constructor, and with a null plot model they do nothing.
 */
using System.Windows.Input;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.Models;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.DisplayMode
{
    public class DisplayModeViewModel : ModelBase
    {
        private ICommand _linearDisplayModeClickedCommand;
        private ICommand _sampleAndHoldDisplayModeClickedCommand;

        public FixDivPlotModel PlotModel { get; private set; }

        public ICommand LinearDisplayModeClickedCommand
        {
            // Created lazily on first read and then reused, so every binding gets the same command
            // instance.
            get { return _linearDisplayModeClickedCommand ?? (_linearDisplayModeClickedCommand = new DelegateCommand(OnLinearDisplayModeClicked, () => true)); }
        }

        public ICommand SampleAndHoldDisplayModeClickedCommand
        {
            get { return _sampleAndHoldDisplayModeClickedCommand ?? (_sampleAndHoldDisplayModeClickedCommand = new DelegateCommand(OnSampleAndHoldDisplayModeClickedCommand, () => true)); }
        }

        private void OnSampleAndHoldDisplayModeClickedCommand()
        {
            SampleAndHold(true);
        }

        private void OnLinearDisplayModeClicked()
        {
            SampleAndHold(false);
        }

        public DisplayModeViewModel(FixDivPlotModel plotModel)
        {
            PlotModel = plotModel;
        }

        /// <summary>
        /// Linear passes false and sample-and-hold passes true; the null check makes clicks do
        /// nothing when no plot model was supplied.
        /// </summary>
        private void SampleAndHold(bool sampleHold)
        {
            if (PlotModel != null)
            {
                PlotModel.SetSampleAndHold(sampleHold);
            }
        }
    }
}
