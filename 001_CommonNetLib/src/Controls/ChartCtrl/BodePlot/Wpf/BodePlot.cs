/*
 * A WPF plot control that adds a draggable vertical tracker line to a Bode chart.
 * ShowTrackerManipulator creates a BodeTrackerManipulator when IsTrackerVisible turns on and the
 * model's Bode legend is visible, and HideTrackerManipulator removes it. A left press near the
 * tracker activates it, mouse moves drag it and release deactivates it; holding Ctrl suppresses
 * the drag and release handling. Each new position goes to every BodePlotSeries and then to the
 * model's OnTrackerMoved. The manipulator's PositionChanged event feeds TrackerPosition.
 * UpdateTracker and InitTracker switch to the dispatcher thread before placing the tracker from
 * series data.
 */
using System;
using System.Windows.Input;
using CommonNetLib.ChartCtrl.Wpf;
using CommonNetLib.ChartCtrl;
using CommonNetLib.Controls.ChartCtrl.BodePlot.Manipulators;
using CommonNetLib.Controls.ChartCtrl.BodePlot.Series;
using CommonNetLib.Controls.ChartCtrl.BodePlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.BodePlot.Wpf.ContextMenus;
using System.Windows;
using CommonNetLib.ChartCtrl.Series;
using CommonNetLib.Controls.ChartCtrl.BodePlot.Wpf.Tracker;
using System.Windows.Controls;
using CommonNetLib.Common;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Wpf
{
    using ChartCtrl = CommonNetLib.ChartCtrl;

    public class BodePlot : Plot
    {
        #region Dependency properties

        /// <summary>
        /// Binds two-way by default, so tracker moves written here reach a bound source. It is set
        /// from the manipulator's position changes and when ShowTrackerManipulator substitutes a
        /// default start point.
        /// </summary>
        public static readonly DependencyProperty TrackerPositionProperty = DependencyProperty.Register("TrackerPosition", typeof(ScreenPoint), typeof(BodePlot), new FrameworkPropertyMetadata() { BindsTwoWayByDefault = true });

        #endregion


        /// <summary>
        /// The current tracker manipulator, or null while the tracker is hidden.
        /// </summary>
        private ChartCtrl.ManipulatorBase _trackerManipulator;


        /// <summary>
        /// The maximum horizontal distance, in pixels, between a left click and the tracker X for
        /// the click to grab the tracker; 20 by default.
        /// </summary>
        protected Double MinDistanceToTracker { get; set; }


        public BodePlot()
        {
            this.MinDistanceToTracker = 20.0;
            this.ContextMenu = new BodePlotContextMenu() { Plot = this };
            // Binds the tracker control's PositionProperty to the hit result's Position and its
            // LineExtentsProperty to the "PlotModel.PlotArea" path.
            this.DefaultTrackerTemplate = CreateHitTemplate(typeof(BodeTrackerControl), (BodeTrackerControl.PositionProperty, nameof(TrackerHitResult.Position)),
                (BodeTrackerControl.LineExtentsProperty, "PlotModel.PlotArea"));
        }


        public BodeTrackerManipulator TrackerManipulator
        {
            get
            {
                return _trackerManipulator as BodeTrackerManipulator;
            }
            // Every assignment also sets the context menu's tracker check mark: checked when a
            // manipulator exists, unchecked when it is null.
            private set
            {
                _trackerManipulator = value;

                var contextMenu = this.ContextMenu as BodePlotContextMenu;
                if (contextMenu != null)
                {
                    contextMenu.MenuItemTrackerChecked = _trackerManipulator != null;
                }
            }
        }

        public ChartCtrl.ScreenPoint TrackerPosition
        {
            get
            {
                return (ChartCtrl.ScreenPoint)GetValue(TrackerPositionProperty);
            }
            set
            {
                SetValue(TrackerPositionProperty, value);
            }
        }


        /// <summary>
        /// ShowTrackerManipulator can reset IsTrackerVisible to false when the legend is hidden, so
        /// the model receives the value read after that call.
        /// </summary>
        protected override void OnTrackerVisibilityChanged()
        {
            base.OnTrackerVisibilityChanged();

            if (this.IsTrackerVisible == true)
            {
                this.ShowTrackerManipulator();
            }
            else
            {
                this.HideTrackerManipulator();
            }

            var actualModel = this.ActualModel as BodePlotModel;
            if (actualModel != null)
            {
                actualModel.OnTrackerVisibilityChanged(this.IsTrackerVisible);
            }
        }


        /// <summary>
        /// Redraws, runs a layout pass, then forces the tracker to be placed again from the series
        /// data.
        /// </summary>
        protected override void OnAppearanceChanged()
        {
            base.OnAppearanceChanged();

            this.UpdateVisuals();

            this.UpdateLayout();

            this.UpdateTracker(true);
        }


        /// <summary>
        /// The base handler is not called, so wheel input has no effect through this control.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            //do nothing
        }

        /// <summary>
        /// Takes focus and mouse capture, then tries to grab the tracker. The event is always
        /// marked handled and the base handler is not called.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            this.Focus();
            this.CaptureMouse();

            this.UpdateBodeManipulators(e);

            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Ctrl state is read before the context menu and the base handler run.
            var isCtrlPressed = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

            this.DisplayBodeContextMenu(e);
            base.OnMouseUp(e);

            // With Ctrl held, an active tracker is not released and stays active after the button
            // goes up.
            if (!isCtrlPressed)
            {
                this.ReleaseBodeTracker(e);
            }

        }

        /// <summary>
        /// Without Ctrl, the model's own mouse handlers see the move first, and the tracker is
        /// dragged only if none of them handled it. With Ctrl held, the move is simply consumed.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            var isCtrlPressed = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            if (!isCtrlPressed)
            {
                if (this.ActualModel != null)
                {
                    var args = this.CreateMouseEventArgs(e);
                    this.ActualModel.HandleMouseMove(this, args);
                    if (args.Handled)
                    {
                        return; // Plot manipulator handle mouse move first
                    }
                }

                // Handled is cleared before the drag step and forced to true after it, so the
                // event ends handled whether or not the tracker was being dragged.
                e.Handled = false;
                this.TrackBodeTrackerMovement(e);
                e.Handled = true;
            }
            else
            {
                e.Handled = true;
            }

        }

        protected override void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            base.OnSizeChanged(sender, e);

            // After invalidating the plot, redraws the visuals and re-places the tracker.
            this.InvalidatePlot(false);

            this.BodeOnSizeChange();
        }

        /// <summary>
        /// Mirrors the manipulator position into TrackerPosition only while the model marks the
        /// tracker active. The origin (0,0) is skipped because it is treated as "no position".
        /// </summary>
        private void OnTrackerPositionChanged(object sender, GenericEventArgs<ChartCtrl.ScreenPoint> arg)
        {
            var bodeModel = this.ActualModel as BodePlotModel;
            if (bodeModel != null)
            {
                if (bodeModel.FrequencyBaseInfo.IsTrackerActive == true)
                {
                    var pos = arg.Parameter;

                    if (Math.Abs(pos.DistanceTo(new ChartCtrl.ScreenPoint(0.0, 0.0))) > Double.Epsilon)
                    {
                        this.TrackerPosition = arg.Parameter;
                    }
                }
            }
        }

        public override void Reset(ChartCtrl.Axes.Axis axis)
        {
            base.Reset(axis);

            // An axis reset changes the screen mapping, so the tracker is re-placed from the
            // series data.
            this.UpdateTracker(true);
        }

        /// <summary>
        /// Acts only while the tracker is visible. Hiding and then showing rebuilds the manipulator
        /// from the model's stored TrackerPosition.
        /// </summary>
        public override void ResetTracker()
        {
            if (this.IsTrackerVisible == true)
            {
                this.HideTrackerManipulator();
                this.ShowTrackerManipulator();
            }
        }

        /// <summary>
        /// Runs directly on the UI thread. From another thread it re-queues itself with
        /// BeginInvoke, so the caller returns before the tracker moves. Nothing happens if
        /// Dispatcher is null.
        /// </summary>
        public override void UpdateTracker(bool forceUpdate)
        {
            if (this.Dispatcher != null)
            {
                if (this.Dispatcher.CheckAccess())
                {
                    this.UpdateInitialTrackerPosition(forceUpdate);
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action<bool>(this.UpdateTracker), new object[] { forceUpdate });
                }
            }
        }


        private void DisplayBodeContextMenu(MouseButtonEventArgs e)
        {
            if (this.ContextMenu != null)
            {
                if (e.ChangedButton == MouseButton.Right)
                {
                    this.ContextMenu.Visibility = System.Windows.Visibility.Visible;
                    this.ContextMenu.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Only a tracker that is not already active can be grabbed.
        /// </summary>
        private void UpdateBodeManipulators(MouseButtonEventArgs e)
        {
            var bodeTrackerManipulator = this.TrackerManipulator;

            if (bodeTrackerManipulator != null)
            {
                if (!bodeTrackerManipulator.Active)
                {
                    this.UpdateActiveBodeTrackerManipulator(e, bodeTrackerManipulator);
                }
            }
        }

        /// <summary>
        /// Example: with the tracker at X=300, a left click at X=312 gives a distance of 12, which
        /// is below 20, so the tracker activates, moves to the click point and the model is marked
        /// tracker-active. A click at X=330 (distance 30) leaves the tracker alone.
        /// </summary>
        private void UpdateActiveBodeTrackerManipulator(MouseButtonEventArgs e, BodeTrackerManipulator bodeTrackerManipulator)
        {
            var p = e.GetPosition(this).ToScreenPoint();
            var trackerX = this.CalculateTrackerXPosition(bodeTrackerManipulator);
            var dist = Math.Abs(p.X - trackerX);

            e.Handled = false;

            if (dist < this.MinDistanceToTracker && e.ChangedButton == MouseButton.Left)
            {
                e.Handled = true;

                bodeTrackerManipulator.Active = true;
                bodeTrackerManipulator.Position = p;

                var model = this.ActualModel as BodePlotModel;
                if (model != null)
                {
                    model.FrequencyBaseInfo.IsTrackerActive = true;
                }
            }
        }

        /// <summary>
        /// Clamps the tracker X used for grabbing. Past the maximum, it becomes the maximum minus
        /// the right plot margin. Below zero, it becomes the left margin. Otherwise the
        /// manipulator's own X is used.
        /// </summary>
        private Double CalculateTrackerXPosition(BodeTrackerManipulator bodeTrackerManipulator)
        {
            Double xPos;

            var maxTrackerXPos = this.CalculateMaximalTrackerXPosition();

            if (bodeTrackerManipulator.Position.X > maxTrackerXPos)
            {
                xPos = maxTrackerXPos - this.ActualModel.ActualPlotMargins.Right;
            }
            else if (bodeTrackerManipulator.Position.X < 0.0)
            {
                xPos = this.ActualModel.ActualPlotMargins.Left;
            }
            else
            {
                xPos = bodeTrackerManipulator.Position.X;
            }

            return xPos;
        }

        /// <summary>
        /// Scales the model width by (n-1)/n for n samples. Example: width 800 and SampleCount 4
        /// give 800*3/4 = 600. SampleCount 1 gives 0, and 0 keeps the full width.
        /// TrackerManipulator must be non-null here.
        /// </summary>
        private Double CalculateMaximalTrackerXPosition()
        {
            var cutOffFactor = 1.0; // no chart area cutting
            if (this.TrackerManipulator.SampleCount > 0)
            {
                cutOffFactor = ((Double)this.TrackerManipulator.SampleCount - 1.0) / this.TrackerManipulator.SampleCount;
            }

            return this.ActualModel.Width * cutOffFactor;
        }

        /// <summary>
        /// A move drags the tracker only while it is active, i.e. after a grab.
        /// </summary>
        private void TrackBodeTrackerMovement(MouseEventArgs e)
        {
            var bodeTrackerManipulator = this.TrackerManipulator;

            if (bodeTrackerManipulator != null)
            {
                if (bodeTrackerManipulator.Active)
                {
                    this.UpdateBodeTrackerPosition(e);

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Sets the manipulator position and feeds it a delta from the mouse event, then pushes the
        /// position to the series and the model.
        /// </summary>
        private void UpdateBodeTrackerPosition(MouseEventArgs e)
        {
            if (this.TrackerManipulator != null)
            {
                var p = e.GetPosition(this).ToScreenPoint();
                this.TrackerManipulator.Position = p;
                this.TrackerManipulator.Delta(CreateManipulationEventArgs(e));

                this.UpdateBodeTrackerPosition(p);
            }

        }

        /// <summary>
        /// Does nothing without a manipulator. Otherwise it sets the position; if the model is a
        /// BodePlotModel, it also passes the position to each BodePlotSeries and then calls the
        /// model's OnTrackerMoved. Other series types are skipped by the cast. Visuals are redrawn
        /// only when updateVisuals is true.
        /// </summary>
        public void UpdateBodeTrackerPosition(ChartCtrl.ScreenPoint position, bool updateVisuals = false)
        {
            var trackerManipulator = this.TrackerManipulator;
            var bodeModel = this.ActualModel as BodePlotModel;

            if (trackerManipulator != null)
            {
                trackerManipulator.Position = position;

                if (bodeModel != null)
                {
                    foreach (var series in bodeModel.Series)
                    {
                        var bodePlotSeries = series as BodePlotSeries;
                        if (bodePlotSeries != null)
                        {
                            bodePlotSeries.DraglineTrackerPosition = trackerManipulator.Position;
                            bodePlotSeries.OnTrackerMoved(trackerManipulator.Position);
                        }
                    }

                    bodeModel.OnTrackerMoved();

                    if (updateVisuals)
                    {
                        this.UpdateVisuals();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the release point as a final position update before deactivating, so the last
        /// mouse location reaches the series and the model.
        /// </summary>
        private void ReleaseBodeTracker(MouseButtonEventArgs e)
        {
            var trackerManipulator = this.TrackerManipulator;
            if (trackerManipulator != null)
            {
                if (trackerManipulator.Active)
                {
                    this.UpdateBodeTrackerPosition(e);
                    trackerManipulator.Active = false;
                }
            }
        }

        /// <summary>
        /// Hooks the manipulator's position changes so they reach TrackerPosition through
        /// OnTrackerPositionChanged.
        /// </summary>
        private void RegisterTrackerEvents()
        {
            if (this.TrackerManipulator != null)
            {
                this.TrackerManipulator.PositionChanged += this.OnTrackerPositionChanged;
            }
        }

        private void UnregisterTrackerEvents()
        {
            if (this.TrackerManipulator != null)
            {
                this.TrackerManipulator.PositionChanged -= this.OnTrackerPositionChanged;
            }
        }


        public void ShowTrackerManipulator()
        {
            var bodePlotModel = this.ActualModel as BodePlotModel;

            // Detaches from any previous manipulator before it is replaced, so the old one stops
            // updating TrackerPosition.
            this.UnregisterTrackerEvents();
            if (bodePlotModel != null && bodePlotModel.IsBodeLegendVisible)
            {
                this.TrackerManipulator = new BodeTrackerManipulator(this, Int32.MaxValue);
                this.RegisterTrackerEvents();

                if (this.TrackerManipulator != null)
                {
                    var dragPos = bodePlotModel.TrackerPosition;
                    // A stored model position at the origin is treated as unset, and the tracker
                    // starts at the centre of the plot area. A negative X is clamped to 0. Each
                    // correction is written back to TrackerPosition.
                    if (Math.Abs(dragPos.DistanceTo(new ScreenPoint(0.0, 0.0))) < Double.Epsilon)
                    {
                        dragPos = bodePlotModel.PlotArea.CenterPoint();
                        this.TrackerPosition = dragPos;
                    }

                    if (dragPos.X < 0.0)
                    {
                        dragPos.X = 0.0;
                        this.TrackerPosition = dragPos;
                    }

                    // Starts the manipulation at the start point, sets the position and marks the
                    // model tracker-active before the series are notified.
                    this.TrackerManipulator.Started(new ChartCtrl.ManipulationEventArgs(dragPos));

                    this.TrackerManipulator.Position = dragPos;
                    bodePlotModel.FrequencyBaseInfo.IsTrackerActive = true;

                    // The typed foreach casts every series, so all series in the model must be
                    // BodePlotSeries (or null) or the cast throws.
                    foreach (BodePlotSeries bodePlotSeries in bodePlotModel.Series)
                    {
                        if (bodePlotSeries != null)
                        {
                            bodePlotSeries.DraglineTrackerPosition = this.TrackerManipulator.Position;
                            bodePlotSeries.OnTrackerMoved(this.TrackerManipulator.Position);
                        }
                    }

                    bodePlotModel.OnTrackerMoved();

                    this.UpdateVisuals();
                }
            }
            else
            {
                // Without a BodePlotModel whose legend is visible, no tracker is created and
                // visibility is turned back off.
                this.IsTrackerVisible = false;
            }
        }

        /// <summary>
        /// Completes and discards any manipulator at the plot-area centre; clearing it also
        /// unchecks the context-menu item. The model is marked tracker-inactive even if no
        /// manipulator existed.
        /// </summary>
        public void HideTrackerManipulator(bool updateVisuals = true)
        {
            if (this.TrackerManipulator != null && this.ActualModel != null)
            {
                this.UnregisterTrackerEvents();
                this.TrackerManipulator.Completed(new ChartCtrl.ManipulationEventArgs(this.ActualModel.PlotArea.CenterPoint()));
                this.TrackerManipulator = null;
            }

            var bodePlotModel = this.ActualModel as BodePlotModel;
            if (bodePlotModel != null)
            {
                bodePlotModel.FrequencyBaseInfo.IsTrackerActive = false;
            }

            if (updateVisuals == true)
            {
                this.UpdateVisuals();
            }
        }


        private void BodeOnSizeChange()
        {
            // Redraws, then forces the tracker to be placed again for the new size.
            this.UpdateVisuals();
            this.UpdateTracker(true);
        }


        /// <summary>
        /// Places the tracker at the point the series report for the current drag-line X, or at a
        /// centre fallback.
        /// </summary>
        private void UpdateInitialTrackerPosition(bool forceUpdate)
        {
            var screenPos = this.GetTrackerScreenPointFromSeries();
            this.SetNewTrackerScreenPosition(screenPos, forceUpdate);
        }

        /// <summary>
        /// For each titled series, which must be a BodePlotSeries, converts the drag-line X and its
        /// tracker Y to screen coordinates. The first visible series whose point lies inside (0,
        /// width] x (0, height] of its screen rectangle wins.
        /// </summary>
        private ScreenPoint GetTrackerScreenPointFromSeries()
        {
            ChartCtrl.ScreenPoint result = new ChartCtrl.ScreenPoint();
            ChartCtrl.OxyRect rect = new OxyRect();

            var hasFoundIntersectionOrCrest = false;
            if (this.ActualModel != null)
            {
                foreach (var series in this.ActualModel.Series)
                {
                    if (series.Title != null)
                    {
                        var bodeSeries = (BodePlotSeries)series;
                        var xValueOfTracker = bodeSeries.GetCurrentXValueOfDraglineTracker();

                        Double yAxisValue;
                        String yUnit;
                        bodeSeries.GetYAxisTrackerValue(out yAxisValue, out yUnit);

                        bodeSeries.ValueToScreen(xValueOfTracker, yAxisValue, ref result);
                        rect = bodeSeries.GetScreenRectangle();

                        if (series.IsVisible && result.X > 0.0 && result.X <= rect.Width && result.Y > 0.0 && result.Y <= rect.Height)
                        {
                            hasFoundIntersectionOrCrest = true;
                            break;
                        }
                    }
                }
            }

            // Falls back to the centre of the last examined rectangle, e.g. 600x400 gives (300,
            // 200). With no titled series the rectangle is the default, so the result is that
            // default's halves.
            if (!hasFoundIntersectionOrCrest)
            {
                //center the tracker if it cannot be shown
                result.X = rect.Width / 2.0;
                result.Y = rect.Height / 2.0;
            }

            return result;
        }


        /// <summary>
        /// Uses the same dispatcher marshaling as UpdateTracker, re-queuing itself when called from
        /// another thread.
        /// </summary>
        public void InitTracker(bool forceUpdate, CommonNetLib.Controls.ChartCtrl.BodePlot.Wpf.Tracker.ETrackerInitialPosition initialPosition)
        {
            if (this.Dispatcher != null)
            {
                if (this.Dispatcher.CheckAccess())
                {
                    this.SetNewTrackerScreenPosition(forceUpdate, initialPosition);
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action<bool, CommonNetLib.Controls.ChartCtrl.BodePlot.Wpf.Tracker.ETrackerInitialPosition>(this.InitTracker), new Object[] { forceUpdate, initialPosition });
                }
            }
        }

        /// <summary>
        /// Tries to start the tracker near the left or right edge of the x-axis range. For each
        /// titled series, the axis minimum or maximum is mapped to screen X at Y=0, shifted 20
        /// pixels inward, and snapped to the nearest series point. The first visible hit strictly
        /// inside the screen rectangle is used. If no series yields such a hit, placement falls
        /// back to the drag-line position.
        /// </summary>
        private void SetNewTrackerScreenPosition(bool forceUpdate, CommonNetLib.Controls.ChartCtrl.BodePlot.Wpf.Tracker.ETrackerInitialPosition initialPosition)
        {
            if (this.ActualModel != null)
            {
                ChartCtrl.ScreenPoint initialTrackerPosition = new ChartCtrl.ScreenPoint();
                Boolean hasFoundValidPos = false;

                foreach (var series in this.ActualModel.Series)
                {
                    if (series.Title != null)
                    {
                        var screenPos = new ChartCtrl.ScreenPoint();

                        var bodeSeries = (BodePlotSeries)series;

                        Double xMinAxisValue;
                        Double xMaxAxisValue;
                        String xUnit;
                        bodeSeries.GetXAxisMinMaxValue(out xMinAxisValue, out xMaxAxisValue, out xUnit);

                        var actualValue = initialPosition == CommonNetLib.Controls.ChartCtrl.BodePlot.Wpf.Tracker.ETrackerInitialPosition.Right ? xMaxAxisValue : xMinAxisValue;

                        bodeSeries.ValueToScreen(actualValue, 0.0, ref screenPos);
                        if (initialPosition == Tracker.ETrackerInitialPosition.Right)
                        {
                            // Example: an axis maximum at screen X=780 is probed at X=760, so the
                            // tracker starts inside the plot instead of on its edge.
                            screenPos.X -= 20.0;
                        }
                        else
                        {
                            screenPos.X += 20.0;
                        }


                        var trackerHitResult = bodeSeries.GetNearestPoint(screenPos, false);

                        if (trackerHitResult != null)
                        {
                            if (trackerHitResult.Position.X > 0.0
                                && trackerHitResult.Position.Y > 0.0)
                            {
                                ChartCtrl.OxyRect rect = bodeSeries.GetScreenRectangle();

                                if (trackerHitResult.Position.X < rect.Width && trackerHitResult.Position.Y < rect.Height && series.IsVisible)
                                {
                                    initialTrackerPosition.X = trackerHitResult.Position.X;
                                    initialTrackerPosition.Y = trackerHitResult.Position.Y;
                                    hasFoundValidPos = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (hasFoundValidPos)
                {
                    // Places the manipulator at the found point, then pushes that point to the
                    // series and the model.
                    this.SetNewTrackerScreenPosition(initialTrackerPosition, forceUpdate);
                    this.UpdateBodeTrackerPosition(initialTrackerPosition);
                }
                else
                {
                    this.UpdateInitialTrackerPosition(forceUpdate);
                }
            }
        }

        /// <summary>
        /// Only X is compared, after truncation to int: moving from 120.3 to 120.9 is ignored, and
        /// a change in Y alone is ignored, unless forceUpdate is true.
        /// </summary>
        public void SetNewTrackerScreenPosition(ChartCtrl.ScreenPoint screenPoint, bool forceUpdate)
        {
            if (this.TrackerManipulator != null)
            {
                var t = this.TrackerManipulator;
                if (((int)(t.Position.X) != (int)(screenPoint.X)) || forceUpdate)
                {
                    t.Position = screenPoint;

                    var isInterpolationActive = t.InterpolateXPosition;
                    // For a forced update, Delta runs with InterpolateXPosition turned off, and
                    // the previous setting is restored afterwards.
                    if (forceUpdate == true)
                    {
                        t.InterpolateXPosition = false;
                    }

                    this.TrackerManipulator.Delta(new ChartCtrl.ManipulationEventArgs(screenPoint));

                    if (forceUpdate == true)
                    {
                        t.InterpolateXPosition = isInterpolationActive;
                    }
                }
            }
        }
    }
}
