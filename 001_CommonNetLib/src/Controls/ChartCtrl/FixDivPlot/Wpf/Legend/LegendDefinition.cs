/*
 * Pairs a string key with a ControlTemplate as two dependency properties, both null until set, so
 * a legend's look can be chosen by key; the class only holds these values and does no lookup
 * itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.Legend
{
    public class LegendDefinition : DependencyObject
    {
        /// <summary>
        /// Inheriting DependencyObject lets both values be set from XAML through bindings or
        /// resources.
        /// </summary>
        public static readonly DependencyProperty LegendKeyProperty =
            DependencyProperty.Register("LegendKey", typeof (string), typeof (LegendDefinition), new PropertyMetadata(null));

        public static readonly DependencyProperty LegendTemplateProperty =
             DependencyProperty.Register("LegendTemplate", typeof(ControlTemplate), typeof(LegendDefinition), new PropertyMetadata(null));

        public string LegendKey
        {
            get { return (string) GetValue(LegendKeyProperty); }
            set { SetValue(LegendKeyProperty, value); }
        }

        public ControlTemplate LegendTemplate
        {
            get { return (ControlTemplate) GetValue(LegendTemplateProperty); }
            set { SetValue(LegendTemplateProperty, value); }
        }
    }
}
