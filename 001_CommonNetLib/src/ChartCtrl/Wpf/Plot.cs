// Stands in for the chart library (an OxyPlot of about 2013 with the company's extensions) that the chart code
// is written against and that is not available: only the types and members that code calls.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using CommonNetLib.ChartCtrl.Axes;

namespace CommonNetLib.ChartCtrl.Wpf
{
    /// <summary>
    /// The WPF control that shows a <see cref="PlotModel"/>: a canvas the model renders onto, an overlay
    /// canvas for tracker, trigger and zoom rectangle, and the mouse manipulators.
    /// </summary>
    public class Plot : Control, IPlotControl
    {
        /// <summary>
        /// Changing the model calls OnModelChanged, which attaches this control to the new model
        /// and redraws it with a data update. Setting it to null clears the canvas.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(nameof(Model), typeof(PlotModel), typeof(Plot),
            new PropertyMetadata(null, (d, e) => ((Plot)d).OnModelChanged()));

        /// <summary>
        /// The value reaches the model only when this property changes, and only if a model is
        /// present at that moment.
        /// </summary>
        public static readonly DependencyProperty IsTrackerVisibleProperty = DependencyProperty.Register(nameof(IsTrackerVisible), typeof(bool), typeof(Plot),
            new PropertyMetadata(false, (d, e) => ((Plot)d).OnTrackerVisibilityChanged()));

        /// <summary>
        /// ShowTracker uses this template when no TrackerDefinitions entry matches the hit series'
        /// TrackerKey. If it is null, the tracker is hidden instead.
        /// </summary>
        public static readonly DependencyProperty DefaultTrackerTemplateProperty = DependencyProperty.Register(nameof(DefaultTrackerTemplate),
            typeof(ControlTemplate), typeof(Plot));

        public static readonly DependencyProperty DefaultTriggerTemplateProperty = DependencyProperty.Register(nameof(DefaultTriggerTemplate),
            typeof(ControlTemplate), typeof(Plot));

        /// <summary>
        /// The grid is the control's only visual child. Overlays sits above the render canvas
        /// because it is added after it.
        /// </summary>
        protected readonly Grid grid;
        /// <summary>
        /// Holds the zoom rectangle and the current tracker. UpdateVisuals clears only the render
        /// canvas, so these survive every redraw.
        /// </summary>
        protected readonly Canvas overlays;
        /// <summary>
        /// Set from a press in OnMouseDown until the next mouse up. While it is set, further
        /// presses start nothing.
        /// </summary>
        protected ManipulatorBase mouseManipulator;
        protected ScreenPoint mouseDownPoint;

        /// <summary>
        /// The model renders here. ClipToBounds hides drawing that falls outside the control, and
        /// each redraw empties the canvas first.
        /// </summary>
        private readonly Canvas _canvas;
        private readonly Rectangle _zoomRectangle;
        /// <summary>
        /// The tracker control inside overlays, or null. ShowTracker reuses it while the template
        /// stays the same and only swaps its data context.
        /// </summary>
        private FrameworkElement _currentTracker;

        public Plot()
        {
            TrackerDefinitions = new ObservableCollection<TrackerDefinition>();
            _canvas = new Canvas { ClipToBounds = true };
            overlays = new Canvas();
            _zoomRectangle = new Rectangle
            {
                Stroke = Brushes.Black,
                StrokeDashArray = new DoubleCollection { 3, 1 },
                Fill = new SolidColorBrush(Color.FromArgb(0x40, 0xFF, 0xFF, 0x00)),
                Visibility = Visibility.Collapsed
            };
            // Added first, so any tracker added later lies above the zoom rectangle.
            overlays.Children.Add(_zoomRectangle);
            // The grid shows the control's background (and so takes the mouse over the whole plot).
            grid = new Grid();
            // Bound with this control as source, so the grid's background follows Background
            // whenever it changes.
            grid.SetBinding(Panel.BackgroundProperty, new Binding(nameof(Background)) { Source = this });
            grid.Children.Add(_canvas);
            grid.Children.Add(overlays);
            // Registers the grid as visual child, so it is measured, arranged, rendered and
            // hit-tested together with the count and index overrides below.
            AddVisualChild(grid);
            // Lets the Focus call in OnMouseDown take keyboard focus.
            Focusable = true;
            Background = Brushes.Transparent;
            // A resize redraws at the new size without updating the model's data.
            SizeChanged += OnSizeChanged;
            // The first full update with data happens once the control is in the tree. Before that
            // ActualWidth is 0, so UpdateVisuals draws nothing.
            Loaded += (s, e) => InvalidatePlot(true);
        }

        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// Every other member reads the model through this property. Here it is always Model
        /// itself.
        /// </summary>
        public PlotModel ActualModel
        {
            get { return Model; }
        }

        public bool IsTrackerVisible
        {
            get { return (bool)GetValue(IsTrackerVisibleProperty); }
            set { SetValue(IsTrackerVisibleProperty, value); }
        }

        public ControlTemplate DefaultTrackerTemplate
        {
            get { return (ControlTemplate)GetValue(DefaultTrackerTemplateProperty); }
            set { SetValue(DefaultTrackerTemplateProperty, value); }
        }

        public ControlTemplate DefaultTriggerTemplate
        {
            get { return (ControlTemplate)GetValue(DefaultTriggerTemplateProperty); }
            set { SetValue(DefaultTriggerTemplateProperty, value); }
        }

        /// <summary>
        /// TemplateFor picks the first definition whose TrackerKey equals the series' key, so for a
        /// duplicate key the earlier entry wins.
        /// </summary>
        public ObservableCollection<TrackerDefinition> TrackerDefinitions { get; private set; }

        /// <summary>
        /// The count is always one; GetVisualChild returns the grid whatever index is asked for.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return grid;
        }

        /// <summary>
        /// Takes all finite space offered and asks for 0 in an unbounded direction. For example, a
        /// constraint of 400 by infinity gives 400 by 0, so an unbounded parent needs an explicit
        /// height.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            grid.Measure(constraint);
            return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width, double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            grid.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        /// <summary>
        /// With a null model the attach is skipped and InvalidatePlot just leaves the canvas empty.
        /// </summary>
        protected virtual void OnModelChanged()
        {
            ActualModel?.AttachPlotControl(this);
            InvalidatePlot(true);
            OnAppearanceChanged();
        }

        protected virtual void OnTrackerVisibilityChanged()
        {
            if (ActualModel != null)
            {
                ActualModel.IsTrackerVisible = IsTrackerVisible;
            }
        }

        protected virtual void OnAppearanceChanged()
        {
            InvalidatePlot(false);
        }

        /// <summary>
        /// A zero width or height, as when collapsed, skips the redraw.
        /// </summary>
        protected virtual void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width > 0 && e.NewSize.Height > 0)
            {
                UpdateVisuals();
            }
        }

        /// <summary>Updates the model (with its data if asked) and redraws.</summary>
        public void InvalidatePlot(bool updateData = true)
        {
            // WPF elements may only be touched on their dispatcher's thread. From another thread
            // the call is queued there asynchronously and returns at once, so the redraw happens
            // later.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action<bool>(InvalidatePlot), updateData);
                return;
            }

            // The model is updated before rendering so the render sees the new data or axes.
            ActualModel?.Update(updateData);
            UpdateVisuals();
        }

        public void RefreshPlot(bool updateData = true)
        {
            InvalidatePlot(updateData);
        }

        /// <summary>Redraws the model onto the canvas at the control's size.</summary>
        public void UpdateVisuals()
        {
            // The canvas is cleared first so each render starts empty. With no model or a zero
            // size the plot stays blank.
            _canvas.Children.Clear();
            if (ActualModel != null && ActualWidth > 0 && ActualHeight > 0)
            {
                ActualModel.Render(new CanvasRenderContext(_canvas), ActualWidth, ActualHeight);
            }
        }

        /// <summary>
        /// Only the axis range changes, so the data is not reloaded (false) before the redraw.
        /// </summary>
        public void Zoom(Axis axis, double p1, double p2)
        {
            axis.Zoom(p1, p2);
            RefreshPlot(false);
        }

        /// <summary>
        /// Only the axis is reset here; any redraw is left to the caller.
        /// </summary>
        public virtual void Reset(Axis axis)
        {
            axis.Reset();
        }

        /// <summary>
        /// A null hit or a missing template hides the tracker. A new ContentControl is built only
        /// when the template differs; otherwise only the data context is swapped, so the template's
        /// bindings move the existing tracker.
        /// </summary>
        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
            if (trackerHitResult == null)
            {
                HideTracker();
                return;
            }

            var template = TemplateFor(trackerHitResult, DefaultTrackerTemplate);
            if (template == null)
            {
                HideTracker();
                return;
            }

            // The cast holds because _currentTracker is only ever assigned a ContentControl.
            if (_currentTracker == null || ((Control)_currentTracker).Template != template)
            {
                HideTracker();
                _currentTracker = new ContentControl { Template = template };
                overlays.Children.Add(_currentTracker);
            }

            // The template's bindings have no source, so they read paths such as Position from
            // this hit.
            _currentTracker.DataContext = trackerHitResult;
            ActualModel?.OnTrackerChanged(trackerHitResult);
        }

        public void HideTracker()
        {
            if (_currentTracker != null)
            {
                overlays.Children.Remove(_currentTracker);
                _currentTracker = null;
            }

            // The model is told there is no tracker even when none was shown.
            ActualModel?.OnTrackerChanged(null);
        }

        public virtual void ResetTracker()
        {
            HideTracker();
        }

        public virtual void UpdateTracker(bool forceUpdate = false)
        {
        }

        /// <summary>Shows the tracker at the series point nearest to the position.</summary>
        public virtual void SetNewTrackerPosition(ScreenPoint position)
        {
            // Among visible series, null hits are dropped and the one closest by squared screen
            // distance wins. Squaring keeps the same order without a square root: distances 3 and
            // 5 give 9 and 25, so the first wins. Without a model or a hit, the current tracker
            // stays as it is.
            var hit = ActualModel?.Series.Where(s => s.IsVisible).Select(s => s.GetNearestPoint(position, false)).Where(h => h != null)
                .OrderBy(h => h.Position.DistanceToSquared(position)).FirstOrDefault();
            if (hit != null)
            {
                ShowTracker(hit);
            }
        }

        public virtual void ShowTrigger(TrackerHitResult trackerHitResult)
        {
        }

        public virtual void HideTrigger()
        {
        }

        public virtual void UpdateTrigger(bool forceUpdate = false)
        {
        }

        /// <summary>
        /// The coordinates are control coordinates, since the overlays canvas covers the whole
        /// control.
        /// </summary>
        public void ShowZoomRectangle(OxyRect rectangle)
        {
            _zoomRectangle.Width = rectangle.Width;
            _zoomRectangle.Height = rectangle.Height;
            Canvas.SetLeft(_zoomRectangle, rectangle.Left);
            Canvas.SetTop(_zoomRectangle, rectangle.Top);
            _zoomRectangle.Visibility = Visibility.Visible;
        }

        public void HideZoomRectangle()
        {
            _zoomRectangle.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A tracker or trigger template: a control of the given type whose properties are bound to the
        /// given paths of the hit it shows (its data context), e.g. Position, PlotModel.PlotArea.
        /// </summary>
        protected static ControlTemplate CreateHitTemplate(Type controlType, params (DependencyProperty Property, string Path)[] bindings)
        {
            // The factory builds a new control each time the template is applied. Its bindings
            // carry no source, so they resolve against the data context that ShowTracker sets to
            // the hit.
            var control = new FrameworkElementFactory(controlType);
            foreach (var binding in bindings)
            {
                control.SetBinding(binding.Property, new Binding(binding.Path));
            }

            // The target type matches the ContentControl that ShowTracker creates for each
            // tracker.
            return new ControlTemplate(typeof(ContentControl)) { VisualTree = control };
        }

        protected ControlTemplate TemplateFor(TrackerHitResult hit, ControlTemplate defaultTemplate)
        {
            // A hit without a series, or a null or empty key, falls back to the default. A
            // matching definition wins even if its TrackerTemplate is null, and ShowTracker then
            // hides the tracker.
            var key = hit.Series?.TrackerKey;
            var definition = string.IsNullOrEmpty(key) ? null : TrackerDefinitions.FirstOrDefault(t => t.TrackerKey == key);
            return definition != null ? definition.TrackerTemplate : defaultTemplate;
        }

        protected OxyMouseEventArgs CreateMouseEventArgs(MouseEventArgs e)
        {
            return new OxyMouseEventArgs();
        }

        protected ManipulationEventArgs CreateManipulationEventArgs(MouseEventArgs e)
        {
            // The position is taken relative to this control, the same space the overlays use.
            return new ManipulationEventArgs(e.GetPosition(this).ToScreenPoint());
        }

        /// <summary>The manipulator for a press: double click resets, left button zooms with a rectangle.</summary>
        protected virtual ManipulatorBase CreateManipulator(MouseButtonEventArgs e)
        {
            // Any other button returns null, yet OnMouseDown has already focused the control and
            // captured the mouse.
            if (e.ChangedButton != MouseButton.Left)
            {
                return null;
            }

            // A ClickCount of 2 resets. Any other count, including 1 and 3, starts a zoom
            // rectangle.
            return e.ClickCount == 2 ? new ResetManipulator(this) : (ManipulatorBase)new ZoomRectangleManipulator(this);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Skips presses already handled and any second button pressed while a manipulator
            // runs.
            if (e.Handled || mouseManipulator != null)
            {
                return;
            }

            Focus();
            // With the mouse captured, move and up events still arrive when the pointer leaves the
            // control, until OnMouseUp releases it.
            CaptureMouse();
            mouseDownPoint = e.GetPosition(this).ToScreenPoint();
            mouseManipulator = CreateManipulator(e);
            if (mouseManipulator != null)
            {
                mouseManipulator.Started(CreateManipulationEventArgs(e));
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!e.Handled && mouseManipulator != null)
            {
                mouseManipulator.Delta(CreateManipulationEventArgs(e));
                e.Handled = true;
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            // Capture is released on every mouse up, and a release of any button completes the
            // running manipulator.
            ReleaseMouseCapture();

            if (mouseManipulator != null)
            {
                mouseManipulator.Completed(CreateManipulationEventArgs(e));
                mouseManipulator = null;
                e.Handled = true;
            }
        }
    }
}
