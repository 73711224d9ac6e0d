/*
 * Checks that the recorder's display-mode view model drives a FixDivPlotModel. Its two commands
 * switch SampleAndHold on and off, which is observed through the plot's SampleAndHoldChanged
 * event.
 */
using System.Collections.Generic;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.DisplayMode;
using Xunit;

namespace CommonNetLib.Tests.Foundation
{
    public class CommandTests
    {
        [Fact]
        public void DisplayModeCommandsSwitchThePlotsSampleAndHold()
        {
            var plot = new FixDivPlotModel();
            var displayMode = new DisplayModeViewModel(plot);
            var changes = new List<bool>();
            // Each raise records its new value, so the list holds the switches in order.
            plot.SampleAndHoldChanged += (s, e) => changes.Add(e.NewValue);

            Assert.True(displayMode.SampleAndHoldDisplayModeClickedCommand.CanExecute(null));
            // Sample-and-hold first, then linear, giving true then false.
            displayMode.SampleAndHoldDisplayModeClickedCommand.Execute(null);
            displayMode.LinearDisplayModeClickedCommand.Execute(null);

            Assert.Equal(new[] { true, false }, changes);
        }
    }
}
