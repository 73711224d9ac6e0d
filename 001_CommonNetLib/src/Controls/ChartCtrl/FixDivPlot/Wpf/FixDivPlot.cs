/*
 * Extends the WPF Plot with a draggable vertical tracker and a trigger marker that sit over
 * FixDivLineSeries, plus PNG export and a custom context menu. Mouse input is handled in a fixed
 * order: the model gets the event first, then tracker dragging, then the active mouse manipulator,
 * and the base Plot only if none of these handled it. The tracker and trigger each live in a
 * manipulator field that Show/Hide methods create and clear, and these methods keep the model's
 * TimebaseInfo.IsTrackerActive and IsTriggerVisible flags in step with them. Tracker screen
 * positions are clamped by CalculateTrackerXPosition and then passed to every line series, so all
 * series follow the same tracker. Update calls that arrive off the UI thread are sent to the
 * control's Dispatcher.
 */
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Axes;
using CommonNetLib.ChartCtrl.Series;
using CommonNetLib.ChartCtrl.Wpf;
using CommonNetLib.Common;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Manipulators;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.ContextMenus;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.Legend;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.Tracker;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ManipulationEventArgs = CommonNetLib.ChartCtrl.ManipulationEventArgs;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf
{
    public class FixDivPlot : Plot
    {
        /// <summary>
        /// Defaults to false; every change goes through TriggerVisibilityChanged, which creates or
        /// removes the trigger manipulator.
        /// </summary>
        public static readonly DependencyProperty IsTriggerVisibleProperty = DependencyProperty.Register(nameof(IsTriggerVisible),
            typeof(bool), typeof(FixDivPlot), new PropertyMetadata(false, TriggerVisibilityChanged));

        /// <summary>
        /// WPF bindings to this property are two-way by default, so a bound source receives the
        /// tracker position that OnTrackerPositionChanged writes.
        /// </summary>
        public static readonly DependencyProperty TrackerPositionProperty = DependencyProperty.Register(nameof(TrackerPosition),
            typeof(ScreenPoint), typeof(FixDivPlot), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        /// <summary>
        /// Overlay element currently showing the trigger template; null when nothing is shown.
        /// ShowTrigger and HideTrigger maintain it.
        /// </summary>
        private FrameworkElement _currentTrigger;
        private FrameworkElement _currentLegend;
        /// <summary>
        /// Backing field for TrackerManipulator; null while the tracker is hidden.
        /// ShowTrackerManipulator replaces it and HideTrackerManipulator clears it.
        /// </summary>
        private ManipulatorBase _trackerManipulator;
        /// <summary>
        /// Null while the trigger is hidden; otherwise a FixDivTriggerManipulator created by
        /// ShowTriggerManipulator.
        /// </summary>
        private ManipulatorBase _triggerManipulator;
        /// <summary>
        /// Horizontal distance in screen units within which a left click grabs the tracker instead
        /// of starting a zoom rectangle.
        /// </summary>
        protected double MinDistanceToTracker { get; set; }
        public FixDivPlot()
        {
            LegendDefinitions = new ObservableCollection<LegendDefinition>();
            // 20 screen units: with the tracker at X=300, a click at X=310 grabs it and a click at
            // X=330 does not.
            MinDistanceToTracker = 20;
            ContextMenu = new FixDivPlotContextMenu
            {
                Plot = this
            };          
            // Each tuple pairs a property of the overlay control with a binding path. The tracker
            // gets the hit position and the plot area; the trigger also gets the model's
            // TriggerInfo.
            DefaultTrackerTemplate = CreateHitTemplate(typeof(FixDivTrackerControl), (FixDivTrackerControl.PositionProperty, nameof(TrackerHitResult.Position)),
                (FixDivTrackerControl.LineExtentsProperty, "PlotModel.PlotArea"));
            DefaultTriggerTemplate = CreateHitTemplate(typeof(FixDivTriggerControl), (FixDivTriggerControl.PositionProperty, nameof(TrackerHitResult.Position)),
                (FixDivTriggerControl.LineExtentsProperty, "PlotModel.PlotArea"), (FixDivTriggerControl.TriggerInfoProperty, "PlotModel.TriggerInfo"));
        }

        public FixDivTrackerManipulator TrackerManipulator
        {
            // Returns null when the stored manipulator is not a FixDivTrackerManipulator, so
            // callers have to check for null.
            get { return _trackerManipulator as FixDivTrackerManipulator; }
            private set
            {
                _trackerManipulator = value;

                // Keeps the tracker menu item's check mark matching whether a tracker manipulator
                // exists. Assigning null here unchecks it.
                if (ContextMenu is FixDivPlotContextMenu fixDivPlotContextMenu)
                {
                    fixDivPlotContextMenu.MenuItemTrackerChecked = null != _trackerManipulator;
                }
            }
        }

        public ObservableCollection<LegendDefinition> LegendDefinitions { get; }

        public bool IsTriggerVisible
        {
            get { return (bool)GetValue(IsTriggerVisibleProperty); }
            set { SetValue(IsTriggerVisibleProperty, value); }
        }

        public ScreenPoint TrackerPosition
        {
            get { return (ScreenPoint)GetValue(TrackerPositionProperty); }
            set { SetValue(TrackerPositionProperty, value); }
        }

        private static void TriggerVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FixDivPlot)d).OnTriggerVisibilityChanged();
        }

        /// <summary>
        /// After the trigger is shown or hidden, InvalidatePlot(true) redraws with updated data so
        /// the model's new IsTriggerVisible flag takes effect.
        /// </summary>
        protected virtual void OnTriggerVisibilityChanged()
        {
            if (IsTriggerVisible)
            {
                ShowTriggerManipulator();
            }
            else
            {
                HideTriggerManipulator();
            }
            InvalidatePlot(true);
        }

        /// <summary>
        /// The base runs first. The manipulator is then created or removed, and the model is told
        /// last, so it sees the manipulator state that is already current.
        /// </summary>
        protected override void OnTrackerVisibilityChanged()
        {
            base.OnTrackerVisibilityChanged();

            if (IsTrackerVisible)
            {
                ShowTrackerManipulator();
            }
            else
            {
                HideTrackerManipulator();
            }
            if (ActualModel is FixDivPlotModel actualModel)
            {
                actualModel.OnTrackerVisibilityChanged(IsTrackerVisible);
            }
        }

        /// <summary>
        /// Visuals and layout are refreshed before trigger and tracker so that both are placed
        /// against the new layout. Both updates are forced, so they apply even when their integer X
        /// has not changed.
        /// </summary>
        protected override void OnAppearanceChanged()
        {
            base.OnAppearanceChanged();
            UpdateVisuals();
            UpdateLayout();
            UpdateTrigger(true);
            UpdateTracker(true);
        }

        /// <summary>
        /// The body is empty and the base is not called, so the mouse wheel does nothing on this
        /// plot.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // A drag that is already in progress keeps ownership of the mouse until it completes,
            // so a second button press is ignored.
            if (null != mouseManipulator)
            {
                return;
            }

            Focus();
            CaptureMouse();

            // Must run before the model and manipulator steps. If the press is a left click near
            // an inactive tracker, it marks the event handled and the tracker is grabbed instead
            // of starting a zoom.
            UpdateFixDivManipulators(e);

            mouseDownPoint = e.GetPosition(this).ToScreenPoint();
            if (!e.Handled)
            {
                if (ActualModel != null)
                {
                    var args = CreateMouseEventArgs(e);
                    // The model can claim the press. It then returns before any manipulator is
                    // created, but the mouse stays captured.
                    ActualModel.HandleMouseDown(this, args);
                    if (args.Handled)
                    {
                        return;
                    }
                }

                // GetManipulator may return null and still handle the event, for example when Ctrl
                // toggles the tracker. In that case the base handler is skipped.
                mouseManipulator = GetManipulator(e);
                if (mouseManipulator != null)
                {
                    mouseManipulator.Started(CreateManipulationEventArgs(e));
                    e.Handled = true;
                }
            }

            if (!e.Handled)
            {
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// Mirrors the manipulator's position into the bindable TrackerPosition property, but only
        /// while the model reports the tracker as active.
        /// </summary>
        private void OnTrackerPositionChanged(object sender, GenericEventArgs<ScreenPoint> arg)
        {
            if (ActualModel is FixDivPlotModel fixDivPlotModel && fixDivPlotModel.TimebaseInfo.IsTrackerActive)
            {
                var screenPoint = arg.Parameter;
                // The origin (0,0) counts as having no position and is never written.
                // ShowTrackerManipulator applies the same rule when it reads the model's stored
                // position.
                if (Math.Abs(screenPoint.DistanceTo(new ScreenPoint(0, 0))) > double.Epsilon)
                {
                    TrackerPosition = arg.Parameter;
                }
            }
        }

        /// <summary>
        /// After an axis reset the trigger overlay is shown again if the model wants it but none is
        /// on screen. The tracker is then forced back onto the series for the new axis range.
        /// </summary>
        public override void Reset(Axis axis)
        {
            base.Reset(axis);
            if (_currentTrigger == null && ActualModel is FixDivPlotModel fixDivPlotModel && fixDivPlotModel.IsTriggerVisible)
            {
                ShowTriggerManipulator();
            }

            UpdateTracker(true);
        }

        /// <summary>
        /// Removes only the overlay element; the trigger manipulator and the model's
        /// IsTriggerVisible flag are left unchanged.
        /// </summary>
        public override void HideTrigger()
        {
            if (null != _currentTrigger)
            {
                overlays.Children.Remove(_currentTrigger);
                _currentTrigger = null;
            }
        }

        public void HideLegend()
        {
            if (null != _currentLegend)
            {
                grid.Children.Remove(_currentLegend);
                _currentLegend = null;
            }
        }

        /// <summary>
        /// A null hit result hides the trigger. Otherwise a series' TrackerKey selects a matching
        /// TrackerDefinition template, and DefaultTriggerTemplate is used when there is no key or
        /// no match.
        /// </summary>
        public override void ShowTrigger(TrackerHitResult trackerHitResult)
        {
            if (trackerHitResult != null)
            {
                var ts = trackerHitResult.Series;

                var controlTemplate = DefaultTriggerTemplate;
                if (null != ts && !string.IsNullOrEmpty(ts.TrackerKey))
                {
                    TrackerDefinition tt = TrackerDefinitions.FirstOrDefault(t =>
                        t.TrackerKey == ts.TrackerKey);
                    if (null != tt)
                        controlTemplate = tt.TrackerTemplate;
                }

                // A new ContentControl is built on every call, so the comparison below always
                // differs. The old overlay is removed, and the new one is added only when a
                // template exists.
                var tp = new ContentControl
                {
                    Template = controlTemplate
                };

                if (tp != _currentTrigger)
                {
                    HideTrigger();

                    if (controlTemplate != null)
                    {
                        overlays.Children.Add(tp);
                        _currentTrigger = tp;
                    }
                }

                // The overlay's bindings (position, plot area, trigger info) resolve against the
                // hit result.
                if (null != _currentTrigger)
                {
                    _currentTrigger.DataContext = trackerHitResult;
                }
            }
            else
            {
                HideTrigger();
            }
        }
        
        /// <summary>
        /// Tracker and trigger are hidden so they do not appear in the image, and the finally block
        /// restores them even when the export throws. The trigger's screen position is saved first,
        /// because ShowTriggerManipulator would otherwise re-centre it.
        /// </summary>
        public void SaveBitmap(string fileName, int width = 0, int height = 0, OxyColor background = null, int resolution = 96)
        {
            var hadTracker = false;
            var hadTrigger = false;
            var triggerPosition = new ScreenPoint();
            if (null != TrackerManipulator)
            {
                HideTrackerManipulator();
                hadTracker = true;
                // Applies the removal to the layout before the export renders the control.
                UpdateLayout();
            }
            if (null != _triggerManipulator)
            {
                if (_triggerManipulator is FixDivTriggerManipulator savedTrigger)
                {
                    triggerPosition = savedTrigger.Position;
                }
                HideTriggerManipulator();
                hadTrigger = true;
                UpdateLayout();
            }

            // A width or height of 0 means the control's current rendered size, truncated to an
            // integer.
            if (width == 0)
            {
                width = (int)ActualWidth;
            }

            if (height == 0)
            {
                height = (int)ActualHeight;
            }

            if (background == null)
            {
                background = Background.ToOxyColor();
            }
            try
            {
                FixDivPngExporter.Export(this, fileName, width, height, background, resolution);
            }
            catch (Exception e)
            {
                // Writes the message to the console, then rethrows the original exception so the
                // caller still sees the failure.
                Console.WriteLine(e.Message);
                throw;
            }
            finally
            {
                if (hadTracker)
                {
                    ShowTrackerManipulator();
                }
                if (hadTrigger)
                {
                    // The re-created trigger starts at the centre. Its saved position is then
                    // assigned and sent through Delta so it is drawn back where it was.
                    ShowTriggerManipulator();
                    if (_triggerManipulator is FixDivTriggerManipulator restoredTrigger)
                    {
                        restoredTrigger.Position = triggerPosition;
                        restoredTrigger.Delta(new ManipulationEventArgs(triggerPosition));
                    }
                }
            }
        }

        /// <summary>
        /// Only the first series in the model is read, because the loop always breaks after one
        /// pass. That series must be a FixDivLineSeries, or the cast throws. Off the UI thread the
        /// call is made with Dispatcher.Invoke, which blocks the caller until it finishes.
        /// </summary>
        public override void UpdateTrigger(bool forceUpdate)
        {
            if (Dispatcher != null)
            {
                if (Dispatcher.CheckAccess())
                {
                    if (_triggerManipulator is FixDivTriggerManipulator fixDivTriggerManipulator)
                    {
                        if (ActualModel != null)
                        {
                            foreach (var series in ActualModel.Series)
                            {
                                var fixDivLineSeries = (FixDivLineSeries)series;
                                var newXTrackerValue = fixDivLineSeries.GetCurrentXValueOfTriggerTracker();
                                if (ActualModel is FixDivPlotModel fixDivPlotModel)
                                {
                                    // The model converts the series' trigger X value into
                                    // TriggerInfo.Position using the current X axis range.
                                    fixDivLineSeries.GetXAxisMinMaxValue(out var minValue, out var maxValue, out _);
                                    fixDivPlotModel.SetNewXPositionOfTriggerTracker(newXTrackerValue, minValue, maxValue);
                                    var currentScreenPosition = (int)fixDivTriggerManipulator.Position.X;
                                    var newScreenPosition = (int) fixDivPlotModel.TriggerInfo.Position.X;
                                    var currentY = (int)fixDivTriggerManipulator.Position.Y;
                                    var newY = (int)fixDivPlotModel.TriggerInfo.Position.Y;
                                    // Coordinates are compared as truncated integers, so moves of
                                    // less than one screen unit are ignored unless forceUpdate is
                                    // set.
                                    if (newScreenPosition != currentScreenPosition || newY != currentY || forceUpdate)
                                    {
                                        // Takes the new X from the model but keeps the
                                        // manipulator's current Y, so the trigger's vertical level
                                        // survives axis changes.
                                        fixDivPlotModel.TriggerInfo.Position = new ScreenPoint(
                                            fixDivPlotModel.TriggerInfo.Position.X,
                                            fixDivTriggerManipulator.Position.Y);
                                        fixDivTriggerManipulator.Position = fixDivPlotModel.TriggerInfo.Position;
                                        fixDivTriggerManipulator.Delta(
                                            new ManipulationEventArgs(fixDivTriggerManipulator.Position));
                                    }
                                }

                                break;
                            }
                        }
                    }
                }
                else
                {
                    Dispatcher.Invoke(new Action<bool>(UpdateTrigger), forceUpdate);
                }
            }
        }

        /// <summary>
        /// Opens the context menu on right-button release only. OnMouseUp calls it before the base
        /// handler runs.
        /// </summary>
        private void DisplayFixDivContextMenu(MouseButtonEventArgs e)
        {
            if (ContextMenu != null && e.ChangedButton == MouseButton.Right)
            {
                ContextMenu.Visibility = Visibility.Visible;
                ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Only an inactive tracker is checked. Once it is being dragged, OnMouseMove and OnMouseUp
        /// handle it.
        /// </summary>
        private void UpdateFixDivManipulators(MouseButtonEventArgs e)
        {
            var fixDivTrackerManipulator = TrackerManipulator;
            if (fixDivTrackerManipulator != null && !fixDivTrackerManipulator.Active)
            {
                UpdateActiveFixDivTrackerManipulator(e, fixDivTrackerManipulator);
            }
        }

        /// <summary>
        /// Measures the click against the clamped tracker X, not the raw one. For tracker X=300 and
        /// a click at 310, delta=10 &lt; 20, so a left click grabs the tracker and marks the
        /// model's tracker as active.
        /// </summary>
        private void UpdateActiveFixDivTrackerManipulator(MouseButtonEventArgs e,
            FixDivTrackerManipulator fixDivTrackerManipulator)
        {
            var screenPoint = e.GetPosition(this).ToScreenPoint();
            var fixDivTrackerXPosition = CalculateTrackerXPosition(fixDivTrackerManipulator.Position);
            var delta = Math.Abs(screenPoint.X - fixDivTrackerXPosition);
            // Reset first, so a click that is not near the tracker carries on to the model and to
            // manipulator selection in OnMouseDown.
            e.Handled = false;
            if (delta < MinDistanceToTracker && e.ChangedButton == MouseButton.Left)
            {
                e.Handled = true;
                fixDivTrackerManipulator.Active = true;
                fixDivTrackerManipulator.Position = screenPoint;
                if (ActualModel is FixDivPlotModel fixDivPlotModel)
                {
                    fixDivPlotModel.TimebaseInfo.IsTrackerActive = true;
                }
            }
        }

        /// <summary>
        /// Keeps the tracker inside a band set by the sample count. Example: Width=1000,
        /// SampleCount=10, SampleHold off gives max=900 and min=200. X=950 maps to 900 minus the
        /// right plot margin, X=100 maps to the left margin plus 200, and X=500 stays the same.
        /// </summary>
        private double CalculateTrackerXPosition(ScreenPoint screenPoint)
        {
            double newScreenTrackerXPosition;
            var maxTrackerXPosition = CalculateMaxTrackerXPosition();
            var minTrackerXPosition = CalculateMinTrackerXPosition();
            if (screenPoint.X > maxTrackerXPosition)
            {
                newScreenTrackerXPosition = maxTrackerXPosition - ActualModel.ActualPlotMargins.Right;
            }
            else if (screenPoint.X < minTrackerXPosition)
            {
                newScreenTrackerXPosition = ActualModel.ActualPlotMargins.Left + minTrackerXPosition;
            }
            else
            {
                newScreenTrackerXPosition = screenPoint.X;
            }

            return newScreenTrackerXPosition;
        }

        /// <summary>
        /// When SampleCount &gt; 0 and sample-and-hold is off, the right limit is shortened by one
        /// sample's share of the width: (n-1)/n of the width. Otherwise it is the full width.
        /// TrackerManipulator must be non-null here, or this dereference throws.
        /// </summary>
        private double CalculateMaxTrackerXPosition()
        {
            var factor = 1.0;
            if (TrackerManipulator.SampleCount > 0 && TrackerManipulator.SampleHold == false)
            {
                factor = (double)(TrackerManipulator.SampleCount - 1) / TrackerManipulator.SampleCount;
            }

            return ActualModel.Width * factor;
        }

        /// <summary>
        /// Twice the gap cut from the right edge. When the factor is 1 this is 0, so there is no
        /// left limit beyond the clamp's own check.
        /// </summary>
        private double CalculateMinTrackerXPosition()
        {
            var maxDifference = ActualModel.Width - CalculateMaxTrackerXPosition();
            return 2 * maxDifference;
        }

        /// <summary>
        /// While Ctrl is held, moves are marked handled and ignored, so the model, any drag and the
        /// base Plot all get nothing.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            var isControlKeyDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            if (!isControlKeyDown)
            {
                if (ActualModel != null)
                {
                    var args = CreateMouseEventArgs(e);
                    ActualModel.HandleMouseMove(this, args);
                    if (args.Handled)
                    {
                        return;
                    }
                }

                // Cleared so that TrackFixDivTrackerMovement's result alone decides whether the
                // mouse manipulator and the base handler run.
                e.Handled = false;

                TrackFixDivTrackerMovement(e);
                if (!e.Handled)
                {
                    if (mouseManipulator != null)
                    {
                        var args = CreateManipulationEventArgs(e);
                        mouseManipulator.Delta(args);
                        e.Handled = true;
                    }
                }

                if (!e.Handled)
                {
                    base.OnMouseMove(e);
                }
            }
            else
            {
                //ignore this event
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only an active (grabbed) tracker follows the mouse. Consuming the event stops a zoom
        /// rectangle from being dragged at the same time.
        /// </summary>
        private void TrackFixDivTrackerMovement(MouseEventArgs e)
        {
            FixDivTrackerManipulator fixDivTrackerManipulator = TrackerManipulator;
            if (fixDivTrackerManipulator != null && fixDivTrackerManipulator.Active)
            {
                UpdateFixDivTrackerPosition(e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The pointer's X is clamped into the tracker band and its Y is kept. The result is set as
        /// the manipulator's position, sent through Delta and then passed to the series.
        /// </summary>
        private void UpdateFixDivTrackerPosition(MouseEventArgs e)
        {
            if (TrackerManipulator != null)
            {
                var screenPoint = e.GetPosition(this).ToScreenPoint();
                var computedScreenTrackerPosition = CalculateTrackerXPosition(screenPoint);
                screenPoint.X = computedScreenTrackerPosition;
                TrackerManipulator.Position = screenPoint;
                TrackerManipulator.Delta(new ManipulationEventArgs(screenPoint));
                UpdateFixDivTrackerPosition(screenPoint);
            }
        }


        /// <summary>
        /// Every FixDivLineSeries gets the tracker position, both as DraglineTrackerPosition and
        /// through OnTrackerMoved. Series of other types are skipped. Visuals are redrawn only when
        /// requested.
        /// </summary>
        private void UpdateFixDivTrackerPosition(ScreenPoint position, bool updateVisuals = false)
        {
            FixDivTrackerManipulator fixDivTrackerManipulator = TrackerManipulator;
            if (fixDivTrackerManipulator != null)
            {
                fixDivTrackerManipulator.Position = position;
                if (null != ActualModel)
                {
                    foreach (var iterFixDivLineSeries in ActualModel.Series)
                    {
                        if (iterFixDivLineSeries is FixDivLineSeries fixDivLineSeriesItem)
                        {
                            fixDivLineSeriesItem.DraglineTrackerPosition = fixDivTrackerManipulator.Position;
                            fixDivLineSeriesItem.OnTrackerMoved(fixDivTrackerManipulator.Position);
                        }
                    }

                    if (updateVisuals)
                        UpdateVisuals();
                }
            }
        }

        /// <summary>
        /// The context menu and the base handler run even while Ctrl is held; only releasing the
        /// tracker is skipped.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            var isControlKeyDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            DisplayFixDivContextMenu(e);
            base.OnMouseUp(e);
            if (!isControlKeyDown)
            {
                ReleaseFixDivTracker(e);
            }
        }

        /// <summary>
        /// Applies the final pointer position before the tracker is marked inactive. The model's
        /// TimebaseInfo.IsTrackerActive is left set.
        /// </summary>
        private void ReleaseFixDivTracker(MouseButtonEventArgs e)
        {
            FixDivTrackerManipulator fixDivTrackerManipulator = TrackerManipulator;
            if (fixDivTrackerManipulator != null && fixDivTrackerManipulator.Active)
            {
                UpdateFixDivTrackerPosition(e);
                fixDivTrackerManipulator.Active = false;
            }
        }

        /// <summary>
        /// Register and Unregister act on whichever manipulator is current. ShowTrackerManipulator
        /// therefore unregisters before it replaces the manipulator, so the old instance's handler
        /// is removed.
        /// </summary>
        private void RegisterTrackerEvents()
        {
            if (null != TrackerManipulator)
                TrackerManipulator.PositionChanged += OnTrackerPositionChanged;
        }

        private void UnregisterTrackerEvents()
        {
            if (null != TrackerManipulator)
                TrackerManipulator.PositionChanged -= OnTrackerPositionChanged;
        }

        /// <summary>
        /// A tracker is created only when the model is a FixDivPlotModel with its legend shown.
        /// Otherwise IsTrackerVisible is switched back off.
        /// </summary>
        private void ShowTrackerManipulator()
        {
            var fixDivPlotModel = ActualModel as FixDivPlotModel;

            UnregisterTrackerEvents();

            if (fixDivPlotModel != null && fixDivPlotModel.IsFixDivLegendVisible)
            {
                TrackerManipulator = new FixDivTrackerManipulator(this, int.MaxValue);
                RegisterTrackerEvents();

                if (TrackerManipulator != null)
                {
                    var screenPoint = fixDivPlotModel.TrackerPosition;

                    // The model's position starts at (0,0) when none has been set, which the code
                    // treats as unset. The tracker then starts at the plot area's centre, and that
                    // centre is published through TrackerPosition.
                    if (Math.Abs(screenPoint.DistanceTo(new ScreenPoint(0, 0))) < double.Epsilon)
                    {
                        screenPoint = fixDivPlotModel.PlotArea.CenterPoint();
                        TrackerPosition = screenPoint;
                    }

                    // A negative X is clamped to the left edge and also written back to
                    // TrackerPosition.
                    if (screenPoint.X < 0)
                    {
                        screenPoint.X = 0;
                        TrackerPosition = screenPoint;
                    }

                    TrackerManipulator.Started(new ManipulationEventArgs(screenPoint));
                    TrackerManipulator.Position = screenPoint;
                    fixDivPlotModel.TimebaseInfo.IsTrackerActive = true;

                    // The foreach casts every series to FixDivLineSeries, so a series of any other
                    // type throws here. The loop gives each series the starting position.
                    foreach (FixDivLineSeries fixDivLineSeries in fixDivPlotModel.Series)
                    {
                        if (fixDivLineSeries != null)
                        {
                            fixDivLineSeries.DraglineTrackerPosition = TrackerManipulator.Position;
                            fixDivLineSeries.OnTrackerMoved(TrackerManipulator.Position);
                        }
                    }

                    UpdateVisuals();
                }
            }
            else
            {
                IsTrackerVisible = false;
            }
        }

        /// <summary>
        /// The trigger always starts at the horizontal centre of the plot area and at half of the
        /// control's own height, not the plot area's. The model's IsTriggerVisible is set only
        /// after it has been placed.
        /// </summary>
        private void ShowTriggerManipulator()
        {
            _triggerManipulator = new FixDivTriggerManipulator(this, int.MaxValue);
            if (_triggerManipulator != null && ActualModel != null)
            {
                ScreenPoint screenPoint = new ScreenPoint(ActualModel.PlotArea.Left + ActualModel.PlotArea.Width / 2,
                    ActualHeight / 2);
                _triggerManipulator.Started(new ManipulationEventArgs(screenPoint));

                FixDivTriggerManipulator ftm = (FixDivTriggerManipulator)_triggerManipulator;
                ftm.Position = screenPoint;

                if (ActualModel is FixDivPlotModel fixDivPlotModel)
                {
                    fixDivPlotModel.IsTriggerVisible = true;
                    UpdateVisuals();
                }
            }
        }

        /// <summary>
        /// Completion is reported at the plot centre. The model's tracker is marked inactive even
        /// if no manipulator existed. Passing updateVisuals=false skips the redraw.
        /// </summary>
        private void HideTrackerManipulator(bool updateVisuals = true)
        {
            if (TrackerManipulator != null && ActualModel != null)
            {
                UnregisterTrackerEvents();
                TrackerManipulator.Completed(new ManipulationEventArgs(ActualModel.PlotArea.CenterPoint()));
                TrackerManipulator = null;
            }

            if (ActualModel is FixDivPlotModel fixDivPlotModel)
            {
                fixDivPlotModel.TimebaseInfo.IsTrackerActive = false;
            }

            if(updateVisuals)
                UpdateVisuals();
        }

        /// <summary>
        /// Completes at the same centre point that ShowTriggerManipulator starts from, then clears
        /// the model's flag and redraws.
        /// </summary>
        private void HideTriggerManipulator()
        {
            if (_triggerManipulator != null && ActualModel != null)
            {
                _triggerManipulator.Completed(new ManipulationEventArgs(new ScreenPoint(
                        ActualModel.PlotArea.Left + ActualModel.PlotArea.Width / 2, ActualHeight / 2)));
                _triggerManipulator = null;
            }
            if (ActualModel is FixDivPlotModel fixDivPlotModel)
            {
                fixDivPlotModel.IsTriggerVisible = false;
            }
            UpdateVisuals();
        }

        /// <summary>
        /// Chooses what a left press does. A double click resets the axes. Ctrl alone toggles the
        /// tracker and Shift alone toggles sample-and-hold; both of these return null. Any other
        /// press zooms, unless it lands within MinDistanceToTracker of the tracker, which then
        /// re-creates the tracker. A right press yields null.
        /// </summary>
        private ManipulatorBase GetManipulator(MouseButtonEventArgs e)
        {
            var isShiftKeyDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            var isControlKeyDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            var pressed = e.LeftButton == MouseButtonState.Pressed;
            ManipulatorBase result = null;
            if (pressed)
            {
                if (e.ClickCount == 2)
                {
                    result = new ResetManipulator(this);
                }
                else if (isControlKeyDown && !isShiftKeyDown)
                {
                    IsTrackerVisible = !IsTrackerVisible;
                    e.Handled = true;
                }
                else if (isShiftKeyDown && !isControlKeyDown)
                {
                    ToggleSampleAndHold();
                }
                else
                {
                    // A visible tracker with no manipulator gives no zoom at all. Here the
                    // distance uses the raw tracker X, while OnMouseDown's grab check uses the
                    // clamped X.
                    if (IsTrackerVisible)
                    {
                        ScreenPoint screenPoint = e.GetPosition(this).ToScreenPoint();
                        FixDivTrackerManipulator fixDivTrackerManipulator = TrackerManipulator;
                        if (fixDivTrackerManipulator != null)
                        {
                            if (Math.Abs(screenPoint.X - fixDivTrackerManipulator.Position.X) > MinDistanceToTracker)
                            {
                                result = new FixDivZoomRectangleManipulator(this);
                            }
                            else
                            {
                                ResetTracker();
                            }
                        }
                    }
                    else
                    {
                        result = new FixDivZoomRectangleManipulator(this);
                    }
                }
            }

            return result;
        }

        private void ToggleSampleAndHold()
        {
            if (ActualModel is FixDivPlotModel fixDivPlotModel)
            {
                fixDivPlotModel.ToggleSampleAndHold();
            }
        }

        /// <summary>
        /// InvalidatePlot(false) redraws without updating data. The tracker is then forced back to
        /// its series point for the new size, while the trigger moves only if its integer position
        /// has changed.
        /// </summary>
        protected override void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            base.OnSizeChanged(sender, e);
            InvalidatePlot(false);
            FixDivOnSizeChange();
        }

        private void FixDivOnSizeChange()
        {
            UpdateVisuals();
            UpdateTracker(true);
            UpdateTrigger(false);
        }
        
        /// <summary>
        /// Hiding and then showing re-creates the manipulator from the model's stored
        /// TrackerPosition and re-registers its event. Nothing happens while the tracker is hidden.
        /// </summary>
        public override void ResetTracker()
        {
            if (IsTrackerVisible)
            {
                HideTrackerManipulator();
                ShowTrackerManipulator();
            }
        }

        /// <summary>
        /// Unlike UpdateTrigger, off-thread calls are queued with BeginInvoke and do not wait. A
        /// null Dispatcher makes the call do nothing.
        /// </summary>
        public override void UpdateTracker(bool forceUpdate)
        {
            if (Dispatcher != null)
            {
                if (Dispatcher.CheckAccess())
                {
                    UpdateInitialTrackerPosition(forceUpdate);
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action<bool>(UpdateTracker), forceUpdate);
                }
            }
        }
        
        /// <summary>
        /// Reads the series' own dragline value and turns it into a screen point. The tracker moves
        /// only if its integer X changed or forceUpdate is set.
        /// </summary>
        private void UpdateInitialTrackerPosition(bool forceUpdate)
        {
            ScreenPoint point = GetTrackerScreenPointFromSeries();
            SetNewTrackerScreenPosition(point, forceUpdate);
        }

        /// <summary>
        /// Uses the first series with a Title whose dragline point is visible and lies inside that
        /// series' screen rectangle, edges included. Each titled series is cast to
        /// FixDivLineSeries. If none qualifies, the result is the centre of the last rectangle
        /// read, or of a default-constructed rectangle when no titled series exists.
        /// </summary>
        private ScreenPoint GetTrackerScreenPointFromSeries()
        {
            ScreenPoint tp;
            OxyRect spos;
            tp = new ScreenPoint();
            spos = new OxyRect();
            bool fLocated = false;
            if (ActualModel != null)
            {
                foreach (var iterFixDivLineSeries in ActualModel.Series)
                {
                    if (iterFixDivLineSeries.Title != null)
                    {
                        var fixDivLineSeriesItem = (FixDivLineSeries)iterFixDivLineSeries;
                        var xvalue = fixDivLineSeriesItem.GetCurrentXValueOfDraglineTracker();
                        fixDivLineSeriesItem.GetYAxisTrackerValue(out var y, out _);
                        fixDivLineSeriesItem.ValueToScreen(xvalue, y, ref tp);
                        spos = fixDivLineSeriesItem.GetScreenRectangle();
                        if (false == (iterFixDivLineSeries.IsVisible && tp.X >= 0 && tp.X <= spos.Width && tp.Y >= 0 && tp.Y <= spos.Height))
                            continue;
                        fLocated = true;
                        break;
                    }
                }
            }

            if (!fLocated)
            {
                tp.X = spos.Width / 2;
                tp.Y = spos.Height / 2;
            }
            return tp;
        }

        /// <summary>
        /// Places the tracker at the left or right end of the data. Calls made off the UI thread
        /// are queued with BeginInvoke.
        /// </summary>
        public void InitTracker(bool forceUpdate, ETrackerInitialPosition initialPosition)
        {
            if (this.Dispatcher != null)
            {
                if (this.Dispatcher.CheckAccess())
                {
                    SetNewTrackerScreenPosition(forceUpdate, initialPosition);
                }
                else
                {
                    this.Dispatcher.BeginInvoke(
                        new Action<bool, ETrackerInitialPosition>(InitTracker), forceUpdate, initialPosition);
                }
            }
        }
        
        /// <summary>
        /// For Right, the X axis maximum is mapped to the screen and moved 20 units inward; for
        /// Left, the minimum is moved 20 units inward. The nearest series point to that spot must
        /// lie strictly inside the screen rectangle of a visible series. If no titled series yields
        /// one, the tracker falls back to its dragline position.
        /// </summary>
        private void SetNewTrackerScreenPosition(bool forceUpdate, ETrackerInitialPosition initialPosition)
        {
            if (null != ActualModel)
            {
                var screenPoint = new ScreenPoint();
                var fFound = false;
                foreach (var s in ActualModel.Series)
                {
                    if (s.Title != null)
                    {
                        var tp = new ScreenPoint();
                        var iterFixDivLineSeries = (FixDivLineSeries) s;
                        iterFixDivLineSeries.GetXAxisMinMaxValue(out var minValue, out var maxValue, out _);
                        var xvalue = initialPosition == ETrackerInitialPosition.Right ? maxValue : minValue;
                        iterFixDivLineSeries.ValueToScreen(xvalue, 0, ref tp);
                        if (initialPosition == ETrackerInitialPosition.Right)
                            tp.X -= 20;
                        else
                            tp.X += 20;
                        var thr = iterFixDivLineSeries.GetNearestPoint(tp, false);
                        if (thr == null)
                            continue;
                        var spos = iterFixDivLineSeries.GetScreenRectangle();
                        if (false == (thr.Position.X > 0 && thr.Position.Y > 0 && thr.Position.X < spos.Width &&
                                      thr.Position.Y < spos.Height && iterFixDivLineSeries.IsVisible))
                            continue;
                        screenPoint.X = thr.Position.X;
                        screenPoint.Y = thr.Position.Y;
                        fFound = true;
                        break;
                    }
                }

                if (fFound)
                {
                    SetNewTrackerScreenPosition(screenPoint, forceUpdate);
                    // The tracker manipulator is positioned first, and then every series receives
                    // the same point.
                    UpdateFixDivTrackerPosition(screenPoint);
                }
                else
                {
                    UpdateInitialTrackerPosition(forceUpdate);
                }
            }
        }

        /// <summary>
        /// Positions are compared as truncated integers. A forced update turns off
        /// InterpolateXPosition for the Delta call and then restores the saved setting. The
        /// manipulator's Position keeps the unclamped point, while Delta receives the X clamped by
        /// CalculateTrackerXPosition.
        /// </summary>
        private void SetNewTrackerScreenPosition(ScreenPoint screenPoint, bool forceUpdate)
        {
            if (null != TrackerManipulator)
            {
                var trackerManipulator = TrackerManipulator;
                var currentScreenPoint = (int)trackerManipulator.Position.X;
                var sp = (int)screenPoint.X;
                if (sp != currentScreenPoint || forceUpdate)
                {
                    trackerManipulator.Position = screenPoint;
                    var interpolate = trackerManipulator.InterpolateXPosition;
                    if (forceUpdate)
                    {
                        trackerManipulator.InterpolateXPosition = false;
                    }
                    screenPoint.X = CalculateTrackerXPosition(screenPoint);
                    TrackerManipulator.Delta(new ManipulationEventArgs(screenPoint));
                    if (forceUpdate)
                    {
                        trackerManipulator.InterpolateXPosition = interpolate;
                    }
                }
            }
        }
    }
}
