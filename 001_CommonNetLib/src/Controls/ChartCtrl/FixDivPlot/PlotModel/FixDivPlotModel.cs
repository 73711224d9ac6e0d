/*
 * Holds the extra chart state for fixed-division plots on top of the base plot model: trigger
 * details, timebase text, sample-and-hold mode, tracker position and a list of legend entries
 * built from the line series. Series added through AddSerie are subscribed to, so title,
 * visibility or info changes rebuild that legend list from the currently visible FixDivLineSeries.
 * Setters raise PropertyChanged under the property name for bindings. Tracker and trigger actions
 * are forwarded to PlotControl when one is attached. Sample-and-hold changes are pushed into every
 * line series before the plot is redrawn and an event is raised.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using System.Runtime.CompilerServices;

using CommonNetLib.Common;
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Wpf;
using CommonNetLib.ChartCtrl.Series;

using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Legend;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel.Classes;

#endregion


namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel
{
    /// <summary>
    /// Plot model whose trigger, timebase and legend objects are created lazily on first read, so
    /// callers can mutate them without a null check.
    /// </summary>
    public class FixDivPlotModel : CommonNetLib.ChartCtrl.PlotModel
    {
        #region Private Members

        bool _isInternalLegendVisible;
        bool _isFixDivLegendVisible;
        bool _isTriggerVisible;
        FixDivTimebaseInfo _timebaseInfo;
        FixDivTriggerInfo _fixDivTriggerInfo;
        /// <summary>
        /// Backing list for SerieLegendItems; it is replaced whole by UpdateSerieLegendItems rather
        /// than edited item by item.
        /// </summary>
        FixDivLegendItems _seriesLegendItems;
        bool _useSampleHold;
        ScreenPoint _trackerPosition;

        #endregion


        /// <summary>
        /// Both legend flags are set through their setters, so PropertyChanged is raised during
        /// construction. The title constructor leaves them at the field default, which is also
        /// false.
        /// </summary>
        public FixDivPlotModel()
        {
            IsInternalLegendVisible = false;
            IsFixDivLegendVisible = false;
        }

        public FixDivPlotModel(string title, string subtitle=null) : base(title, subtitle)
        {
        }

        public bool UseSampleHold
        {
            get { return _useSampleHold; }
            set
            {
                _useSampleHold = value;
                OnPropertyChanged("UseSampleHold");
            }
        }

        public bool IsTriggerVisible
        {
            get { return _isTriggerVisible; }
            set
            {
                _isTriggerVisible = value;
                OnPropertyChanged("IsTriggerVisible");
            }
        }

        /// <summary>
        /// Reading always yields a collection, creating an empty one on first access. Setting
        /// raises PropertyChanged only when a different instance is assigned, so re-assigning the
        /// same collection is silent.
        /// </summary>
        public FixDivLegendItems SerieLegendItems
        {
            get 
            { 
                return _seriesLegendItems ?? (_seriesLegendItems=new FixDivLegendItems()); 
            }
            set
            {
                if (value != _seriesLegendItems)
                {
                    _seriesLegendItems = value;
                    OnPropertyChanged("SerieLegendItems");
                }
            }
        }

        public bool IsInternalLegendVisible
        {
            get { return _isInternalLegendVisible; }
            set
            {
                _isInternalLegendVisible = value;
                OnPropertyChanged("IsInternalLegendVisible");
            }
        }

        public bool IsFixDivLegendVisible
        {
            get { return _isFixDivLegendVisible; }
            set
            {
                _isFixDivLegendVisible = value;
                OnPropertyChanged("IsFixDivLegendVisible");
            }
        }

        /// <summary>
        /// Assigning null is allowed; the next read then creates a fresh, empty timebase object.
        /// The setter raises PropertyChanged even when the value is unchanged.
        /// </summary>
        public FixDivTimebaseInfo TimebaseInfo
        {
            get
            {
                return _timebaseInfo ?? (_timebaseInfo=new FixDivTimebaseInfo());
            }
            set
            {
                _timebaseInfo = value;
                OnPropertyChanged("TimebaseInfo");
            }
        }

        /// <summary>
        /// Same lazy pattern as TimebaseInfo: a null field is replaced by a new FixDivTriggerInfo
        /// on the next read.
        /// </summary>
        public FixDivTriggerInfo TriggerInfo
        {
            get
            {
                return _fixDivTriggerInfo ?? (_fixDivTriggerInfo=new FixDivTriggerInfo());
            }
            set 
            {
                _fixDivTriggerInfo = value;
                OnPropertyChanged("TriggerInfo");
            }
        }

        public ScreenPoint TrackerPosition
        {
            get 
            {
                return _trackerPosition;
            }
            set
            {
                _trackerPosition = value;
                OnPropertyChanged("TrackerPosition");
            }
        }

        #region Events

        public event EventHandler<GenericEventValuePairArgs<bool,bool>> SampleAndHoldChanged;
        public event EventHandler<GenericEventArgs<bool>> TrackerVisibilityChanged;
        public event EventHandler<GenericEventArgs<FixDivLineSeries>> SerieAdded;

        #endregion


        #region Private Methods

        /// <summary>
        /// Subscribed in AddSerie; only a change of Title or IsVisible rebuilds the legend list,
        /// and other property changes are ignored.
        /// </summary>
        private void OnLineSeriePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Title" || e.PropertyName == "IsVisible")
            {
                UpdateSerieLegendItems();
            }
        }

        private void OnLineSerieInfoChanged(object sender, GenericEventArgs<FixDivSerieInfo> e)
        {
            UpdateSerieLegendItems();
        }

        /// <summary>
        /// Raises SerieAdded with this model as sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnSerieAdded(GenericEventArgs<FixDivLineSeries> e)
        {
            if (SerieAdded != null)
                SerieAdded(this, e);
        }

        protected virtual void OnSampleAndHoldChanged(GenericEventValuePairArgs<bool, bool> e)
        {
            EventHandler<GenericEventValuePairArgs<bool, bool>> handler = SampleAndHoldChanged;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnTrackerVisibilityChanged(GenericEventArgs<bool> e)
        {
            EventHandler<GenericEventArgs<bool>> handler = TrackerVisibilityChanged;
            if (handler != null) handler(this, e);
        }

        #endregion


        #region Public Functions

        /// <summary>
        /// Public entry point that wraps the flag in event arguments and raises
        /// TrackerVisibilityChanged.
        /// </summary>
        public void OnTrackerVisibilityChanged(bool isTrackerVisible)
        {
            OnTrackerVisibilityChanged(new GenericEventArgs<bool>(isTrackerVisible));
        }


        /// <summary>
        /// Single-trigger mode is reported from the IsTriggerVisible flag; no separate state is
        /// kept for it.
        /// </summary>
        public bool GetIsSingleTriggerModeActive()
        {
            return IsTriggerVisible;
        }


        /// <summary>
        /// Edits the existing trigger object in place, so its setter never runs; PropertyChanged
        /// for TriggerInfo is raised by hand so bindings re-read it.
        /// </summary>
        public void SetTriggerName(string triggerName)
        {
            TriggerInfo.Name = triggerName;
            OnPropertyChanged("TriggerInfo");
        }

        public void SetTriggerMode(string triggerMode)
        {
            TriggerInfo.Mode = triggerMode;
            OnPropertyChanged("TriggerInfo");
        }

        /// <summary>
        /// The passed list is stored as given, so later edits by the caller through that same list
        /// object show up in TriggerInfo without a notification.
        /// </summary>
        public void SetTriggerAttributes(List<string> attributes)
        {
            TriggerInfo.Attributes = attributes;
            OnPropertyChanged("TriggerInfo");
        }

        /// <summary>
        /// Creates the attribute list on demand before appending, so this works on a freshly
        /// created TriggerInfo.
        /// </summary>
        public void AddTriggerAttribute(string attribute)
        {
            if (TriggerInfo.Attributes == null){
                TriggerInfo.Attributes = new List<string>();
            }
            TriggerInfo.Attributes.Add(attribute);
            OnPropertyChanged("TriggerInfo");
        }

        /// <summary>
        /// Ensures a list exists and empties it, leaving a non-null, empty list afterwards.
        /// </summary>
        public void ResetTriggerAttributes()
        {
            if (TriggerInfo.Attributes == null){
                TriggerInfo.Attributes = new List<string>();
            }
            TriggerInfo.Attributes.Clear();
            OnPropertyChanged("TriggerInfo");
        }

        public void GetTriggerName(out string triggerName)
        {
            triggerName = TriggerInfo.Name;
        }

        public void GetTriggerMode(out string triggerMode)
        {
            triggerMode = TriggerInfo.Mode;
        }

        public void GetTriggerAttributes(out List<string> attributes)
        {
            attributes = TriggerInfo.Attributes;
        }



        /// <summary>
        /// Unlike the trigger setters, this raises no PropertyChanged, so bound views do not learn
        /// of the new value.
        /// </summary>
        public void SetPrecedingTimeValue(string precedingTimeValue)
        {
            TimebaseInfo.PrecedingTimeValue = precedingTimeValue;
        }

        public void GetPrecedingTimeValue(out string precedingTimeValue)
        {
            precedingTimeValue = TimebaseInfo.PrecedingTimeValue;
        }

        public void SetTrackerColorOfActiveTrigger(OxyColor newColor)
        {
            TriggerInfo.TriggerColor = newColor;
            OnPropertyChanged("TriggerInfo");
        }


        /// <summary>
        /// Maps a time value from the caller's axis range onto the data range of the default X
        /// axis, converts it to a screen X and stores it as the trigger's X, keeping the previous
        /// Y. Example: time range 0 to 10, axis data range 100 to 200, tracker 2.5 gives 100 + 2.5
        /// * 100 / 10 = 125. Does nothing unless DefaultXAxis is a FixDivLinearAxis.
        /// </summary>
        public void SetNewXPositionOfTriggerTracker(
            double horizontalTrackerValue, double horizontalAxisMinTimeValue, double horizontalAxisMaxTimeValue)
        {
          
            FixDivLinearAxis horizontalTimeAxis = DefaultXAxis as FixDivLinearAxis;
            if (horizontalTimeAxis != null)
            {
                double screenHorizontalTrackerValue, dataMinValue, dataMaxValue;
                horizontalTimeAxis.GetMinMax(out dataMinValue, out dataMaxValue);

                // Prevent division by zero
                if (Math.Abs(horizontalAxisMaxTimeValue - horizontalAxisMinTimeValue) < Double.Epsilon)
                {
                    // A zero-width time range places the trigger in the middle of the data range,
                    // e.g. 100 to 200 gives 150.
                    double totalTimeFactor = dataMaxValue - dataMinValue;
                    screenHorizontalTrackerValue = dataMinValue + totalTimeFactor / 2.0;
                }
                else
                {
                    // Linear interpolation: the offset from the range start is scaled by the ratio
                    // of data span to time span, then added to the data minimum.
                    double timeFactorRemainder = horizontalTrackerValue - horizontalAxisMinTimeValue;
                    timeFactorRemainder *= (dataMaxValue - dataMinValue);
                    timeFactorRemainder /= (horizontalAxisMaxTimeValue - horizontalAxisMinTimeValue);

                    screenHorizontalTrackerValue = dataMinValue + timeFactorRemainder;
                }
                TriggerInfo.Position = new ScreenPoint(
                    horizontalTimeAxis.XValueToScreen(screenHorizontalTrackerValue),
                    TriggerInfo.Position.Y);
             
                // Der Trigger hält auch den letzten X-Wert in der Serie fest. Dies wird zur Darstellung des Marker benötigt.
                foreach (CommonNetLib.ChartCtrl.Series.Series serie in Series)
                {
                    FixDivLineSeries lineSerie = serie as FixDivLineSeries;
                    if (lineSerie != null)
                    {
                        // Each line series receives the unmapped time value, not the scaled data
                        // value used for the screen position.
                        lineSerie.SetCurrentXValueOfTriggerTracker(horizontalTrackerValue);
                    }
                }
            }

        }

        /// <summary>
        /// Moves the trigger to the mouse X only when the default X axis is a horizontal
        /// FixDivLinearAxis; Y is kept, and the view is asked to redraw the trigger if a
        /// PlotControl is attached.
        /// </summary>
        public void SetNewTriggerTrackerPosition(ScreenPoint mousePosition)
        {
            FixDivLinearAxis horizontalAxis = DefaultXAxis as FixDivLinearAxis;
            if (horizontalAxis != null)
            {
                if (horizontalAxis.IsHorizontal())
                {
                    TriggerInfo.Position = new ScreenPoint(
                        mousePosition.x,
                        TriggerInfo.Position.Y);
                    if (PlotControl != null){
                        PlotControl.UpdateTrigger();
                    }
                }
            }
           
        }

        /// <summary>
        /// Tracker placement lives in the view; without an attached PlotControl the call is a
        /// no-op.
        /// </summary>
        public void SetNewTrackerPosition(ScreenPoint mousePosition)
        {
            if (PlotControl != null)
            {
                PlotControl.SetNewTrackerPosition(mousePosition);
            }
        }


        /// <summary>
        /// Synchronized locks on this instance, so ResetTracker and UpdateTracker never run at the
        /// same time on one model. The reset is followed by a forced plot refresh.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void ResetTracker()
        {
            if (PlotControl != null)
            {
                PlotControl.ResetTracker();
                PlotControl.RefreshPlot(true);
            }
        }


        [MethodImpl(MethodImplOptions.Synchronized)]
        public void UpdateTracker(bool forceUpdate = false)
        {
            if (PlotControl != null)
            {
                PlotControl.UpdateTracker(forceUpdate);
            }
        }


        /// <summary>
        /// The PNG size is the plot-and-axis area truncated to whole pixels, e.g. a width of 640.7
        /// gives 640, rendered at 96 dpi.
        /// </summary>
        public void ToPng(string fileName)
        {
            PngExporter.Export(this, 
                              fileName, 
                              (int)PlotAndAxisArea.Width, 
                              (int)PlotAndAxisArea.Height, 
                              null,
                              96);
        }

        /// <summary>
        /// Unlike the PNG export, the XAML export keeps the fractional width and height.
        /// </summary>
        public void ToXaml(string fileName)
        {
            XamlExporter.Export(this,
                              fileName,
                              PlotAndAxisArea.Width,
                              PlotAndAxisArea.Height,
                              null);
        }

        public void ToXml(string fileName)
        {
            Wpf.XmlExporter.Export(this,
                              fileName);
        }

        /// <summary>
        /// Sets the model flag and every FixDivLineSeries to the requested value; work and
        /// notification follow only if the model flag or at least one series actually differed.
        /// valueOld ends up as the previous value of the last line series, or false when there is
        /// none. Example: model and two series all false, request true: all change, tracker updates
        /// if visible, plot refreshes, event carries (false, true).
        /// </summary>
        public void SetSampleAndHold(bool sampleHold)
        {
            bool valueOld = false;
            bool changed = false;
            
            if (UseSampleHold != sampleHold)
            {
                UseSampleHold = sampleHold;
                changed = true;
            }

            foreach (CommonNetLib.ChartCtrl.Series.Series serie in Series)
            {
                FixDivLineSeries lineSerie = serie as FixDivLineSeries;
                if (lineSerie != null)
                {
                    valueOld = lineSerie.SampleHold;
                    if (valueOld != sampleHold)
                    {
                        lineSerie.SampleHold = sampleHold;
                        changed = true;
                    }
                }
            }

            if (changed == true)
            {
                // The tracker is refreshed first, with force, so its readout matches the new
                // stepping before the plot is redrawn.
                if (IsTrackerVisible == true)
                {
                    UpdateTracker(true);
                }
                RefreshPlot();
                OnSampleAndHoldChanged(new GenericEventValuePairArgs<bool, bool>(valueOld, sampleHold));
            }
        }

        /// <summary>
        /// Flips the model flag and flips each line series on its own, so series that differed from
        /// one another before still differ afterwards. The plot is always refreshed and the event
        /// always raised; its old/new pair comes from the last line series, or is (false, true)
        /// when there is none.
        /// </summary>
        public void ToggleSampleAndHold()
        {
            bool valueOld=false;
            
            UseSampleHold = !UseSampleHold;

            foreach (CommonNetLib.ChartCtrl.Series.Series serie in Series)
            {
                FixDivLineSeries lineSerie = serie as FixDivLineSeries;
                if (lineSerie != null)
                {
                    valueOld = lineSerie.SampleHold;
                    lineSerie.SampleHold = !valueOld;
                }
            }
            
            if (IsTrackerVisible == true)
            {
                UpdateTracker(true);
            }

            RefreshPlot();
            OnSampleAndHoldChanged(new GenericEventValuePairArgs<bool, bool>(valueOld, !valueOld));
        }


        /// <summary>
        /// Update the legend items of the series. Call this method after adding / removing a line series.
        /// A series title change will be recognized automatically.
        /// </summary>
        private void UpdateSerieLegendItems()
        {
            // A new collection is built each time, so assigning it always passes the reference
            // check in the setter and raises PropertyChanged.
            FixDivLegendItems items = new FixDivLegendItems();

            foreach (CommonNetLib.ChartCtrl.Series.Series serie in Series)
            {
                FixDivLineSeries lineSeries = serie as FixDivLineSeries;
                if ((lineSeries != null) && (lineSeries.IsVisible == true))
                {
                    // Refreshes the series' info first so the title read below is current.
                    lineSeries.UpdateSerieInfo();

                    if (!string.IsNullOrEmpty(lineSeries.SerieInfo.Title))
                    {
                        items.Add(lineSeries.SerieInfo);
                    }
                }
            }
            // When no visible series has a title, the previous legend list is kept unchanged
            // instead of being emptied.
            if (items.Count > 0){
                SerieLegendItems = items;
            }
        }


        /// <summary>
        /// Updates the legend of each visible line series.
        /// </summary>
        private void UpdateFixDivLegend()
        {
            foreach (CommonNetLib.ChartCtrl.Series.Series serie in Series)
            {
                FixDivLineSeries lineSeries = serie as FixDivLineSeries;
                if ((lineSeries != null) && (lineSeries.IsVisible == true))
                {
                    lineSeries.UpdateLegend();
                }
            }
         
        }


        /// <summary>
        /// Base update runs first, so each series' legend is refreshed against the freshly updated
        /// data.
        /// </summary>
        public override void Update(bool updateData = true)
        {
            base.Update(updateData);
            UpdateFixDivLegend();
        }


        /// <summary>
        /// Renders the legends of the plot.
        /// </summary>
        /// <param name="rc">
        /// The rendering context.
        /// </param>
        /// <param name="rect">
        /// The plot area.
        /// </param>
        protected override void RenderLegends(IRenderContext rc, OxyRect rect)
        {
            // With the internal legend on, rendering is skipped here. Otherwise
            // RenderOrMeasureLegends is called, which in this class returns an empty size and
            // draws nothing.
            if (IsInternalLegendVisible == true)
            {   
                return;
            }
            RenderOrMeasureLegends(rc, rect);
        }


        /// <summary>
        /// Measures a column-wise layout of the legend titles, but only when the internal legend is
        /// on and entries exist; otherwise the render-or-measure path decides, which here yields an
        /// empty size. The result is clamped to the available size and to LegendMaxWidth when that
        /// is not NaN.
        /// </summary>
        protected override OxySize MeasureLegends(IRenderContext rc, OxySize availableSize)
        {
            OxySize desiredSize = new OxySize();

            if ((SerieLegendItems.Count > 0) && (IsInternalLegendVisible==true))
            {
                double width = availableSize.Width;
                double height = availableSize.Height;

                // columnWidth accumulates the left offset of the current column, starting at the
                // padding; currentX tracks the running vertical position inside the column despite
                // its name.
                double columnWidth = LegendPadding;
                double columnX = LegendPadding;
                double currentX = columnX;
                double currentColumnWidth = 0;

                foreach (FixDivSerieInfo item in SerieLegendItems)
                {
                    if (!string.IsNullOrEmpty(item.Title))
                    {
                        OxySize s = rc.MeasureMathText(item.Title, LegendFont ?? DefaultFont, LegendFontSize, LegendFontWeight);
                        double legendItemItemWidth = LegendSymbolLength + LegendSymbolMargin + s.Width;
                        double legendItemItemHeight = s.Height;

                        // Starts a new column when the next item would pass the bottom padding.
                        // Example: height 100, padding 8, items 40 high: 48, then 88, then 128 >
                        // 92.001, so the third item opens a new column and currentX restarts at 8.
                        if (currentX + legendItemItemHeight > height - LegendPadding + 0.001)
                        {
                            // start a new column
                            currentX = columnX;
                            // The next column begins after the widest item of the finished column
                            // plus the column spacing.
                            columnWidth += currentColumnWidth + LegendColumnSpacing;
                            currentColumnWidth = 0;
                        }

                        currentX += legendItemItemHeight;

                        // update the width and height of the next column
                        currentColumnWidth = Math.Max(currentColumnWidth, legendItemItemWidth);

                        desiredSize.Width = Math.Max(desiredSize.Width, columnWidth + legendItemItemWidth);
                        desiredSize.Height = Math.Max(desiredSize.Height, currentX);
                    }
                }

                // Height receives padding here and again below when positive, so a measured legend
                // gets the padding twice at the bottom.
                desiredSize.Height += LegendPadding; // add padding to bottom of legend

                if (desiredSize.Width > 0)
                {
                    desiredSize.Width += LegendPadding; // add padding on the left and right of the legend
                }

                if (desiredSize.Height > 0)
                {
                    desiredSize.Height += LegendPadding;
                }

                if (desiredSize.Width > width)
                {
                    desiredSize.Width = width;
                }

                if (desiredSize.Height > height)
                {
                    desiredSize.Height = height;
                }

                if (!double.IsNaN(this.LegendMaxWidth) && desiredSize.Width > this.LegendMaxWidth)
                {
                    desiredSize.Width = this.LegendMaxWidth;
                }
            }
            else
            {
                // Without the internal legend this reserves no space, since RenderOrMeasureLegends
                // returns an empty size here.
                desiredSize = RenderOrMeasureLegends(rc, new OxyRect(0, 0, availableSize.Width, availableSize.Height), true);
            }

            return desiredSize;
        }


        /// <summary>
        /// Produces no legend output; the legend is handled by the per-series legends and the
        /// legend item list instead.
        /// </summary>
        protected override OxySize RenderOrMeasureLegends(IRenderContext rc, OxyRect rect, bool measureOnly=false)
        {
            return OxySize.Empty;
        }


        /// <summary>
        /// Adding through this method is what hooks the series into legend rebuilding; series put
        /// straight into Series get no such subscriptions. The legend list is not rebuilt here,
        /// only on a later info, title or visibility change.
        /// </summary>
        public void AddSerie(FixDivLineSeries lineSerie)
        {
            Series.Add(lineSerie);
            lineSerie.SerieInfoChanged += OnLineSerieInfoChanged;
            lineSerie.PropertyChanged += OnLineSeriePropertyChanged;
            OnSerieAdded(new GenericEventArgs<FixDivLineSeries>(lineSerie));
        }

        /// <summary>
        /// Empties the current collection in place, so the model raises no PropertyChanged for
        /// SerieLegendItems.
        /// </summary>
        public void ResetSerieLegend()
        {
            SerieLegendItems.Clear();
        }

        #endregion

    }
}
