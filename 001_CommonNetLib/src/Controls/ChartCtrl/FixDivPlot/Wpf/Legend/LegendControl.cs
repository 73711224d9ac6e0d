/*
 * Declares a WPF legend control whose state lives in dependency properties: a spacing value, an
 * observable collection of per-series legend entries, and timebase and trigger info objects that a
 * template can bind to. Its look comes from the default style keyed to its own type, and when the
 * template is applied it searches up the visual tree for the Canvas that hosts it.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Legend;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.Legend
{
    public class LegendControl : ContentControl
    {
        public static readonly DependencyProperty DistanceProperty;

        public static readonly DependencyProperty SerieLegendItemsProperty;

        public static readonly DependencyProperty TimebaseInfoProperty;
        public static readonly DependencyProperty TriggerInfoProperty;

        /// <summary>
        /// Registers the four properties once per type and points the default style lookup at
        /// LegendControl, so a theme style for this type supplies the template.
        /// </summary>
        static LegendControl()
        {
            // The spacing defaults to 14 until a style or caller sets another value; no change
            // callback is attached, so a new value does not redraw anything by itself.
            DistanceProperty = DependencyProperty.Register(
                "Distance", typeof (double), typeof (LegendControl), new PropertyMetadata(14.0));
            // The default collection is created once; each LegendControl replaces it with its own
            // in the constructor.
            SerieLegendItemsProperty = DependencyProperty.Register(
                "SerieLegendItems", typeof (ObservableCollection<FixDivSerieInfo>), typeof (LegendControl),
                new PropertyMetadata(new ObservableCollection<FixDivSerieInfo>()));
            // As with the series collection, these default objects are single instances shared by
            // every LegendControl that never sets its own value.
            TimebaseInfoProperty = DependencyProperty.Register(
                "TimebaseInfo", typeof(FixDivTimebaseInfo), typeof(LegendControl),
                new PropertyMetadata(new FixDivTimebaseInfo()));
            TriggerInfoProperty = DependencyProperty.Register(
                "TriggerInfo", typeof(FixDivTriggerInfo), typeof(LegendControl),
                new PropertyMetadata(new FixDivTriggerInfo()));

            DefaultStyleKeyProperty.OverrideMetadata(typeof (LegendControl), new FrameworkPropertyMetadata(typeof (LegendControl)));
        }

        public LegendControl()
        {
            // Gives each instance its own collection so items added to one legend do not show up
            // in others through the shared default; unlike SetValue, SetCurrentValue leaves any
            // binding or style setter on the property in place.
            SetCurrentValue(SerieLegendItemsProperty, new ObservableCollection<FixDivSerieInfo>());
        }

        public double Distance
        {
            get { return (double) GetValue(DistanceProperty); }
            set { SetValue(DistanceProperty, value); }
        }

        public ObservableCollection<FixDivSerieInfo> SerieLegendItems
        {
            get { return (ObservableCollection<FixDivSerieInfo>) GetValue(SerieLegendItemsProperty); }
            set { SetValue(SerieLegendItemsProperty, value); }
        }

        public FixDivTimebaseInfo TimebaseInfo
        {
            get { return (FixDivTimebaseInfo)GetValue(TimebaseInfoProperty); }
            set { SetValue(TimebaseInfoProperty, value); }
        }

        public FixDivTriggerInfo TriggerInfo
        {
            get { return (FixDivTriggerInfo)GetValue(TriggerInfoProperty); }
            set { SetValue(TriggerInfoProperty, value); }
        }

        /// <summary>
        /// Runs once the template's visual parts exist, so the parent search in
        /// UpdatePositionAndBorder sees the finished tree.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdatePositionAndBorder();
        }


        #region Change handlers
        private static void PositionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((LegendControl)sender).OnPositionChanged();
        }
        #endregion

        private void OnPositionChanged()
        {
            UpdatePositionAndBorder();
        }

        private void UpdatePositionAndBorder()
        {
            // Find the parent canvas
            FrameworkElement parent = this;
            // Climbs parent by parent; the loop stops at the first Canvas ancestor, or at null
            // when the control is not hosted in a Canvas or a parent is not a FrameworkElement.
            while (!(parent is Canvas) && (parent != null))
            {
                parent = VisualTreeHelper.GetParent(parent) as FrameworkElement;
            }
        }
    }
}
