/*
 * Keeps several plot models in step. While enabled, a pan or zoom on the bottom axis of one model
 * is copied to the bottom axes of the others, and a tracker change in one model is forwarded to
 * the others' plot controls. Adding or removing a model, or setting either flag, calls
 * UpdateLinks, which drops all of these event subscriptions and rebuilds them from the current
 * model list. The link handlers unsubscribe each target before acting on it and resubscribe
 * afterwards, so a forwarded change does not echo back through the links.
 */
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ChartCtrl.Axes;
using CommonNetLib.ChartCtrl.Wpf;
using CommonNetLib.Controls.ChartCtrl.OxyPlot.PlotModel;

namespace CommonNetLib.ChartCtrl
{
    internal class PlotModelLinker
    {
        public bool LinkXAxes
        {
            get
            {
                return _linkXAxes;
            }
            set
            {
                _linkXAxes = value;
                // Setting the flag rebuilds all links, even when the value is unchanged.
                UpdateLinks();
            }
        }
        public bool LinkTrackers
        {
            get
            {
                return _linkTracker;
            }
            set
            {
                _linkTracker = value;
                UpdateLinks();
            }
        }

        /// <summary>
        /// The plot model list.
        /// </summary>
        private readonly List<PlotModel> _plotModels = new List<PlotModel>();

        /// <summary>
        /// Holds the bottom axes of all linked models, as collected by InitXAxesLinks; it is empty
        /// whenever x-axis linking is off.
        /// </summary>
        private readonly List<Axis> _xAxes = new List<Axis>();

        private bool _linkXAxes = true;

        private bool _linkTracker = true;

        private void OnXAxisChanged(object sender, AxisChangedEventArgs e)
        {
            var axis = sender as Axis;
            if (axis != null)
            {
                // The source axis is in this list as well; LinkXAxis skips it by comparing with
                // Equals.
                foreach (var model in _xAxes)
                {
                    LinkXAxis(axis, model, e);
                }
            }
        }

        private void OnTrackerChanged(object sender, TrackerEventArgs e)
        {
            var model = sender as PlotModel;
            if (model != null)
            {
                foreach (var plotModel in _plotModels)
                {
                    LinkTracker(model, plotModel, e);
                }
            }
        }

        private void UpdateLinks()
        {
            // Clearing before initializing means each handler is attached at most once per axis or
            // model, however often UpdateLinks runs.
            ClearXAxesLinks();
            if (LinkXAxes)
            {
                InitXAxesLinks();
            }

            ClearTrackerManipulatorLinks();
            if (LinkTrackers)
            {
                InitTrackerManipulatorLinks();
            }
        }

        private void ClearXAxesLinks()
        {
            foreach (var axis in _xAxes)
            {
                axis.AxisChanged -= OnXAxisChanged;
            }
            _xAxes.Clear();
        }

        private void InitXAxesLinks()
        {
            // Only axes with position Bottom count as x-axes; if a model has two bottom axes, both
            // are linked.
            if (_xAxes.Count == 0)
            {
                foreach (var plotModel in _plotModels)
                {
                    foreach (Axis axis in plotModel.Axes)
                    {
                        if (axis.Position == AxisPosition.Bottom)
                        {
                            _xAxes.Add(axis);
                            axis.AxisChanged += OnXAxisChanged;
                        }
                    }
                }
            }
        }

        private void ClearTrackerManipulatorLinks()
        {
            foreach (var plotModel in _plotModels)
            {
                plotModel.TrackerChanged -= OnTrackerChanged;
            }
        }

        private void InitTrackerManipulatorLinks()
        {
            foreach (var plotModel in _plotModels)
            {
                plotModel.TrackerChanged += OnTrackerChanged;
            }
        }

        private void LinkXAxis(Axis source, Axis target, AxisChangedEventArgs e)
        {
            if (!source.Equals(target))
            {
                // Detaching the target while it zooms stops its own AxisChanged from re-entering
                // OnXAxisChanged and driving the other axes again.
                target.AxisChanged -= OnXAxisChanged;
                // Only pan and zoom changes are copied, and other change types are ignored. The
                // target takes the source's actual range; for example, a source showing 10 to 50
                // zooms the target to 10 to 50.
                switch (e.ChangeType)
                {
                    case AxisChangeTypes.PanZoom:
                    case AxisChangeTypes.Pan:
                    case AxisChangeTypes.Zoom:
                        target.PlotModel.PlotControl.Zoom(target, source.ActualMinimum, source.ActualMaximum);
                        break;
                }
                target.AxisChanged += OnXAxisChanged;
            }
        }

        private void LinkTracker(PlotModel source, PlotModel target, TrackerEventArgs e)
        {
            if (!source.Equals(target))
            {
                target.TrackerChanged -= OnTrackerChanged;
                // Only targets hosted in an AllInOnePlot receive the tracker change; other plot
                // controls are skipped.
                var plotControl = target.PlotControl as AllInOnePlot;
                if (plotControl != null)
                {
                    plotControl.LinkedTrackerChanged(e);
                }
                target.TrackerChanged += OnTrackerChanged;
            }
        }

        public void AddModel(PlotModel model)
        {
            if (!_plotModels.Contains(model))
            {
                _plotModels.Add(model);
                UpdateLinks();
            }
        }

        public void RemoveModel(PlotModel model)
        {
            // The model is matched by Equals and unsubscribed before removal. UpdateLinks then
            // also drops the removed model's x-axis subscriptions and relinks only the remaining
            // models.
            var index = _plotModels.FindIndex(plotModel => plotModel.Equals(model));
            if (0 <= index)
            {
                _plotModels[index].TrackerChanged -= OnTrackerChanged;
                _plotModels.Remove(model);
                UpdateLinks();
            }
        }
    }
}
