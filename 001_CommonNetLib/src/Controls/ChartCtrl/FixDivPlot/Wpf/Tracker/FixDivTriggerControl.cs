/*
 * Draws a trigger marker for a chart: a small filled triangle placed on a Canvas at the position
 * given by a FixDivTriggerInfo and colored with its trigger color. Its template must supply a Grid
 * named PART_ContentContainer and a Path named PART_Path, which OnApplyTemplate captures before
 * drawing the first time. After that, any change to TriggerInfo, LineExtents or Position sends
 * control through UpdatePositionAndBorder, which moves the container, rebuilds the triangle from
 * Distance and the bottom of LineExtents, and recolors the path. Nothing is drawn until the
 * template is applied and the control sits inside a Canvas.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Wpf;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Legend;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.Tracker
{
    public class FixDivTriggerControl : ContentControl
    {
        public static readonly DependencyProperty DistanceProperty;

        public static readonly DependencyProperty TriggerInfoProperty;
        public static readonly DependencyProperty LineExtentsProperty;
        public static readonly DependencyProperty PositionProperty;

        #region Constants

        private const string PartPath = "PART_Path";
        private const string PartContentcontainer = "PART_ContentContainer";

        #endregion

        #region Fields

        /// <summary>
        /// Holds the single template Path; the code only ever reads element 0.
        /// </summary>
        private List<Path> _path;

        private Grid _contentContainer;

        #endregion

        static FixDivTriggerControl()
        {
            // Distance sets the marker's size: it is both the base width and the height of the
            // triangle.
            DistanceProperty = DependencyProperty.Register(
                "Distance", typeof(double), typeof(FixDivTriggerControl), new PropertyMetadata(7.0));
            // The default FixDivTriggerInfo is one shared instance for every control that does not
            // set its own.
            TriggerInfoProperty = DependencyProperty.Register(
                "TriggerInfo", typeof (FixDivTriggerInfo), typeof (FixDivTriggerControl),
                new PropertyMetadata(new FixDivTriggerInfo(), TriggerInfoChanged));
            // LineExtents and Position both lead to a full redraw; only LineExtents.Bottom enters
            // the geometry, and the placement itself is read from TriggerInfo.Position rather than
            // from Position.
            LineExtentsProperty = DependencyProperty.Register(
                "LineExtents", typeof(OxyRect), typeof(FixDivTriggerControl), new PropertyMetadata(new OxyRect(), LineExtentsChanged));
            PositionProperty = DependencyProperty.Register(
                "Position", typeof (ScreenPoint), typeof (FixDivTriggerControl), new PropertyMetadata(new ScreenPoint(), PositionChanged));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(FixDivTriggerControl), new FrameworkPropertyMetadata(typeof(FixDivTriggerControl)));
        }

        public double Distance
        {
            get { return (double)GetValue(DistanceProperty); }
            set { SetValue(DistanceProperty, value); }
        }

        public OxyRect LineExtents
        {
            get { return (OxyRect) GetValue(LineExtentsProperty); }
            set { SetValue(LineExtentsProperty, value); }
        }

        public ScreenPoint Position
        {
            get { return (ScreenPoint) GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public FixDivTriggerInfo TriggerInfo
        {
            get { return (FixDivTriggerInfo)GetValue(TriggerInfoProperty); }
            set { SetValue(TriggerInfoProperty, value); }
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // GetTemplateChild returns null when no part has the name, and the 'as' cast yields
            // null for a part of another type; a missing container raises an exception so a broken
            // template fails when it is applied.
            _path = new List<Path> {GetTemplateChild(PartPath) as Path};
            _contentContainer = GetTemplateChild(PartContentcontainer) as Grid;

            if (_contentContainer == null)
            {
                throw new System.InvalidOperationException(string.Format("The FixDivTriggerControl template must contain a content container with name +'{0}'", PartContentcontainer));
            }

            if (_path == null)
            {
                throw new System.InvalidOperationException(string.Format("The FixDivTriggerControl template must contain a Path with name +'{0}'", PartPath));
            }

            // Property changes made before this point were skipped because _contentContainer was
            // still null, so the first draw happens here.
            UpdatePositionAndBorder();
        }


        #region Change handlers
        private static void TriggerInfoChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((FixDivTriggerControl)sender).OnTriggerInfoChanged();
        }

        private static void LineExtentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FixDivTriggerControl)d).OnPositionChanged();
        }

        private static void PositionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((FixDivTriggerControl)sender).OnPositionChanged();
        }
        #endregion

        #region Update methods

        private void OnTriggerInfoChanged()
        {
            UpdatePositionAndBorder();
        }

        private void OnPositionChanged()
        {
            UpdatePositionAndBorder();
        }

        private void UpdatePositionAndBorder()
        {
            // Guards against property callbacks that arrive before OnApplyTemplate has captured
            // the template parts.
            if (_contentContainer == null)
            {
                return;
            }
            if (TriggerInfo != null)
            {
                // Canvas.Left and Canvas.Top only take effect when the container's parent is a
                // Canvas.
                Canvas.SetLeft(_contentContainer, TriggerInfo.Position.X);
                Canvas.SetTop(_contentContainer, TriggerInfo.Position.Y);

                // Find the parent canvas
                FrameworkElement parent = this;
                // Walks up the visual tree to the hosting Canvas; without one the triangle and its
                // color are left as they were.
                while (!(parent is Canvas) && (parent != null))
                {
                    parent = VisualTreeHelper.GetParent(parent) as FrameworkElement;
                }

                if (parent == null)
                {
                    return;
                }

                List<Geometry> geometry = CreatePointerBorderGeometry();
                _path[0].Data = geometry[0];

                // With no trigger color the path keeps whatever stroke and fill the template gave
                // it; otherwise both get the same solid color, giving a filled triangle.
                if (TriggerInfo.TriggerColor != null)
                {
                    _path[0].Stroke = new SolidColorBrush(TriggerInfo.TriggerColor.ToColor());
                    _path[0].Fill = new SolidColorBrush(TriggerInfo.TriggerColor.ToColor());
                }
                
            }
        }
        #endregion

        /// <summary>
        /// Returns a one-element list; the caller uses only its first geometry.
        /// </summary>
        private List<Geometry> CreatePointerBorderGeometry()
        {
            var result = new List<Geometry>();

            // Calculate positions
            var leftVerticalPosition = Distance;
            // Example with Distance 7, LineExtents.Bottom 200 and TriggerInfo.Position.Y 50: the
            // tip is at (0, 151) and the base corners at (3.5, 158) and (-3.5, 158), a triangle 7
            // wide and 7 high pointing up, with its tip one unit past the extents' bottom when
            // measured from Position.Y.
            var bottomVerticalPosition = LineExtents.Bottom - TriggerInfo.Position.Y + 1;
            var topHorizontalPosition = Distance / 2;
            var bottomHorizontalPosition = bottomVerticalPosition + Distance;
            var originHorizontalPosition = 0 - Distance / 2;
            var originVerticalPosition = bottomHorizontalPosition;

            // The tip is repeated as the last point and the figure is also marked closed, so the
            // outline returns to the tip either way.
            var geometryPoints = new[]
                {
                    new Point(0, bottomVerticalPosition),
                    new Point(topHorizontalPosition, bottomHorizontalPosition),                    
                    new Point(originHorizontalPosition, originVerticalPosition),
                    new Point(0, bottomVerticalPosition)
                };

            var points = new PointCollection(geometryPoints.Length);
            foreach (var p in geometryPoints)
            {
                points.Add(p);
            }

            // Create pointer border
            var pathSegmentCollection = new PathSegmentCollection { new PolyLineSegment { Points = points } };
            var pathFigure = new PathFigure { StartPoint = geometryPoints[0], Segments = pathSegmentCollection, IsClosed = true };
            var pathFigureCollection = new PathFigureCollection { pathFigure };
            result.Add(new PathGeometry(pathFigureCollection));

            return result;
        }
    }
}
