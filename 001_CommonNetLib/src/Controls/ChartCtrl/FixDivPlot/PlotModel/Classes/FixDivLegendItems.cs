/*
 * Ordered, indexable list of legend series entries with standard Collection behavior.
 */
namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel.Classes
{
    public class FixDivLegendItems : System.Collections.ObjectModel.Collection<Legend.FixDivSerieInfo>
    { }
}
