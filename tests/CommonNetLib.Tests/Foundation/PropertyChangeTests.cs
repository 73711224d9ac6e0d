/*
 * Checks that FixDivTriggerInfo raises PropertyChanged once per set property, named after that
 * property, in the order the setters ran.
 */
using System.Collections.Generic;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Legend;
using Xunit;

namespace CommonNetLib.Tests.Foundation
{
    public class PropertyChangeTests
    {
        [Fact]
        public void ModelRaisesPropertyChangedForEachSetProperty()
        {
            var trigger = new FixDivTriggerInfo();
            var changed = new List<string>();
            trigger.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            trigger.Name = "Trigger";
            trigger.Mode = "Edge";

            // Two sets give two events, each named exactly as its property.
            Assert.Equal(new[] { "Name", "Mode" }, changed);
        }
    }
}
