/*
 * Draws a tracker overlay for a Bode plot on the nearest Canvas ancestor: a vertical line at the
 * cursor, a content box, and small square markers for the hit series and for each dependent
 * series. Each template application, and every change to Position or LineExtents, runs
 * UpdatePositionAndBorder. That method places the content container at Position, measures the
 * content, rebuilds the marker geometry and paths, and then sets the vertical line's coordinates.
 * Geometry is built as one list in a fixed order (body, hit-series marker, one entry per
 * dependency), and CreateLineGeometry reads it back in the same index order. DataContext must be a
 * BodeTrackerHitResult whose series are BodePlotSeries.
 */
namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Wpf.Tracker
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using CommonNetLib.ChartCtrl;
    using CommonNetLib.ChartCtrl.Wpf;
    using CommonNetLib.Controls.ChartCtrl.BodePlot.Manipulators;
    using CommonNetLib.Controls.ChartCtrl.BodePlot.Series;
    using Brush = System.Windows.Media.Brush;
    using Point = System.Windows.Point;
    using Rectangle = System.Windows.Shapes.Rectangle;
    using Size = System.Windows.Size;

    #endregion

    /// <summary>
    /// Bode Tracker control.
    /// </summary>
    public class BodeTrackerControl : ContentControl
    {
        #region Static Fields

        /// <summary>
        /// The vertical display property
        /// </summary>
        public static readonly DependencyProperty VerticalLineVisibilityProperty =
            DependencyProperty.Register(
                "VerticalLineVisibility",
                typeof(Visibility),
                typeof(BodeTrackerControl),
                new PropertyMetadata(Visibility.Visible, VerticalLineVisibilityChanged));

        /// <summary>
        /// The stroke legend property.
        /// </summary>
        public static readonly DependencyProperty LineStrokeProperty =
            DependencyProperty.Register(
                "LineStroke", 
                typeof(Brush), 
                typeof(BodeTrackerControl), 
                new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// The line extents property
        /// </summary>
        public static readonly DependencyProperty LineExtentsProperty =
            DependencyProperty.Register(
                "LineExtents",
                typeof(OxyRect),
                typeof(BodeTrackerControl),
                new PropertyMetadata(default(OxyRect), LineExtentsChanged));

        /// <summary>
        /// Registered with no default value and no change callback, so setting it does not trigger
        /// a relayout.
        /// </summary>
        public static readonly DependencyProperty LineDashArrayProperty = DependencyProperty.Register(
            "LineDashArray", typeof(DoubleCollection), typeof(BodeTrackerControl), new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Sets the EdgeMode of the line, useful to have a sharp edge, which may seem to have a "pixelated" appearance.
        /// </summary>
        public static readonly DependencyProperty BorderEdgeModeProperty = DependencyProperty.Register(
            "BorderEdgeMode", typeof(EdgeMode), typeof(BodeTrackerControl));

        #region Border Radius

        /// <summary>
        /// Defaults to 0.0; like LineDashArray, it has no change callback and does not enter the
        /// layout computations below.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
                "CornerRadius", typeof(double), 
                typeof(BodeTrackerControl), 
                new PropertyMetadata(0.0));

        #endregion
        
        /// <summary>
        /// Default 7. It is the marker square's side, the content's bottom margin and the inset
        /// used when the cursor is past the right canvas edge. A hit's Y must also exceed it for
        /// that hit to get a marker.
        /// </summary>
        public static readonly DependencyProperty DistanceProperty =
            DependencyProperty.Register(
                "Distance", 
                typeof(double), 
                typeof(BodeTrackerControl), 
                new PropertyMetadata(7.0));

        /// <summary>
        /// Position of the tracker control. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register(
                "Position",
                typeof(ScreenPoint),
                typeof(BodeTrackerControl),
                new PropertyMetadata(default(ScreenPoint), PositionChanged));

        /// <summary>
        /// Template part names resolved in OnApplyTemplate with as-casts, so a part of the wrong
        /// type reads as null.
        /// </summary>
        private const string PartPath = "PART_Path";
        private const string PartContent = "PART_Content";
        private const string PartContentcontainer = "PART_ContentContainer";
        private const string PartVerticalline = "PART_VerticalLine";

        #endregion

        #region Fields

        /// <summary>
        /// Measured on each layout pass; its desired size is the size of the tracker box.
        /// </summary>
        private ContentPresenter _content;
        /// <summary>
        /// Index 0 is the template's PART_Path, which holds the body geometry. Indexes 1 and up are
        /// marker paths created by CreateLineGeometry and also held in _contentContainer's
        /// Children, so the two collections are trimmed together.
        /// </summary>
        private List<Path> _path;

        /// <summary>
        /// Placed on the ancestor Canvas at Position; marker paths are added to and removed from
        /// its children.
        /// </summary>
        private Grid _contentContainer;

        /// <summary>
        /// Its stroke colour also paints the body path in CreateLineGeometry.
        /// </summary>
        private Line _verticalLine;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The bode tracker control static constructor.
        /// </summary>
        static BodeTrackerControl()
        {
            // Makes the control look up the default style keyed by its own type instead of using
            // ContentControl's.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(BodeTrackerControl), new FrameworkPropertyMetadata(typeof(BodeTrackerControl)));
        }

        /// <summary>
        /// Gets or sets border edge mode.
        /// </summary>
        public EdgeMode BorderEdgeMode
        {
            get
            {
                return (EdgeMode)GetValue(BorderEdgeModeProperty);
            }

            set
            {
                SetValue(BorderEdgeModeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets Vertical display
        /// </summary>
        public Visibility VerticalLineVisibility
        {
            get
            {
                return (Visibility)GetValue(VerticalLineVisibilityProperty);
            }

            set
            {
                SetValue(VerticalLineVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the stroke color for legend rectangle
        /// </summary>
        public Brush LineStroke
        {
            get
            {
                return (Brush)GetValue(LineStrokeProperty);
            }

            set
            {
                SetValue(LineStrokeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Line extents
        /// </summary>
        public OxyRect LineExtents
        {
            get
            {
                return (OxyRect)GetValue(LineExtentsProperty);
            }

            set
            {
                SetValue(LineExtentsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets line dash array
        /// </summary>
        public DoubleCollection LineDashArray
        {
            get
            {
                return (DoubleCollection)GetValue(LineDashArrayProperty);
            }

            set
            {
                SetValue(LineDashArrayProperty, value);
            }
        }

        /// <summary>
        /// Radius of the edges.
        /// </summary>
        public double CornerRadius
        {
            get
            {
                return (double)GetValue(CornerRadiusProperty);
            }

            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the size of the xAs value.
        /// The default value is 7.
        /// </summary>
        public double Distance
        {
            get
            {
                return (double)GetValue(DistanceProperty);
            }

            set
            {
                SetValue(DistanceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the position (screen coordinates).
        /// </summary>
        public ScreenPoint Position
        {
            get { return (ScreenPoint)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Get the parts from the template
            _path = new List<Path> { GetTemplateChild(PartPath) as Path };

            _content = GetTemplateChild(PartContent) as ContentPresenter;

            _contentContainer = GetTemplateChild(PartContentcontainer) as Grid;

            _verticalLine = GetTemplateChild(PartVerticalline) as Line;

            // A missing container or content presenter throws, because every later layout step
            // positions or measures them.
            if (_contentContainer == null)
            {
                throw new InvalidOperationException(string.Format(
                    "The {0} template must contain a content container with name +'{1}'",
                    "BodeTrackerControl", PartContentcontainer));
            }

            if (_path == null)
            {
                throw new InvalidOperationException(string.Format(
                    "The {0} template must contain a Path with name +'{1}'",
                    "BodeTrackerControl", PartPath));
            }

            if (_content == null)
            {
                throw new InvalidOperationException(string.Format(
                    "The {0} template must contain a ContentPresenter with name +'{1}'",
                    "BodeTrackerControl", PartContent));
            }

            // Lays out at once, so a freshly templated tracker appears at the current Position
            // without waiting for a property change.
            UpdatePositionAndBorder();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Static callback for Position; it forwards to the instance so that each change re-runs
        /// the whole layout.
        /// </summary>
        private static void PositionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((BodeTrackerControl)sender).OnPositionChanged();
        }

        /// <summary>
        /// LineExtents changes take the same path, because both the vertical line span and yOffset
        /// read it.
        /// </summary>
        private static void LineExtentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BodeTrackerControl)d).OnPositionChanged();
        }

        private static void VerticalLineVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private void OnPositionChanged()
        {
            UpdatePositionAndBorder();
        }

        /// <summary>
        /// Walks up the visual tree from this control to the first Canvas. It returns null if the
        /// walk reaches the root or an ancestor that is not a FrameworkElement, and in that case no
        /// layout happens.
        /// </summary>
        private FrameworkElement GetCanvasParent()
        {
            var parent = (FrameworkElement)this;
            while (!(parent is Canvas) && parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent) as FrameworkElement;
            }

            return parent;
        }

        /// <summary>
        /// Does nothing until the control has both a Canvas ancestor and a content container, so
        /// calls made before the template is applied or before the control sits in a Canvas are
        /// no-ops.
        /// </summary>
        private void UpdatePositionAndBorder()
        {
            var parent = GetCanvasParent();
            if (_contentContainer != null && parent != null)
            {
                // Position is in canvas coordinates, so the container's top-left sits at the
                // cursor point and all geometry built below is relative to it.
                Canvas.SetLeft(_contentContainer, Position.X);
                Canvas.SetTop(_contentContainer, Position.Y);

                // The content must be measured before the geometry is built, because the box size
                // comes from its desired size.
                GetCanvasDimension(
                    parent,
                    out double canvasWidth,
                    out double canvasHeight, 
                    out double contentWidth,
                    out double contentHeight);

                CreateLineGeometry(contentWidth, contentHeight, canvasWidth, canvasHeight);

                // Re-measured after CreateLineGeometry has added and removed marker paths among
                // its children.
                _contentContainer.Measure(new Size(canvasWidth, canvasHeight));

                // Runs last; it reads only Position, Distance, LineExtents and the canvas size.
                SetVerticalLineCoordinates(canvasHeight, canvasWidth);
            }
        }

        /// <summary>
        /// All outputs are zero when the parent or the content is missing. Otherwise the canvas
        /// size is the Canvas's ActualWidth and ActualHeight. The content size is the presenter's
        /// desired size after measuring it with the whole canvas as available space and arranging
        /// it at the origin.
        /// </summary>
        private void GetCanvasDimension(FrameworkElement parent, out double canvasWidth, out double canvasHeight, out double contentWidth, out double contentHeight)
        {
            contentWidth = 0;
            contentHeight = 0;
            canvasWidth = 0;
            canvasHeight = 0;

            if (parent != null && _content != null)
            {
                canvasWidth = parent.ActualWidth;
                canvasHeight = parent.ActualHeight;

                _content.Measure(new Size(canvasWidth, canvasHeight));

                _content.Arrange(new Rect(
                    0,
                    0,
                    _content.DesiredSize.Width,
                    _content.DesiredSize.Height));

                contentWidth = _content.DesiredSize.Width;
                contentHeight = _content.DesiredSize.Height;
            }
        }

        /// <summary>
        /// Uses LineExtents for the vertical span when its width is positive; a zero-width
        /// LineExtents, such as the default, spans the full canvas height instead.
        /// </summary>
        private void SetVerticalLineCoordinates(double canvasHeight, double canvasWidth)
        {
            var position = Position;
            var distance = Distance;
            if (_verticalLine != null)
            {
                // Set vertical line points
                if (LineExtents.Width > 0)
                {
                    _verticalLine.Y1 = LineExtents.Top;
                    _verticalLine.Y2 = LineExtents.Bottom;
                }
                else
                {
                    _verticalLine.Y1 = 0;
                    _verticalLine.Y2 = canvasHeight;
                }

                // A cursor at or beyond the right edge is pinned to canvasWidth - Distance/2. For
                // example, a 400-wide canvas, Distance 7 and X 410 put the line at 396.5. That
                // matches the markers, which CalculateTrackerXOffset shifts back by 13.5 from 410.
                if (position.X < canvasWidth)
                {
                    _verticalLine.X1 = position.X;
                    _verticalLine.X2 = position.X;
                }
                else
                {
                    _verticalLine.X1 = canvasWidth - distance / 2;
                    _verticalLine.X2 = canvasWidth - distance / 2;
                }
            }
        }

        /// <summary>
        /// Rebuilds the visual paths from the geometry list. Both casts throw if DataContext is not
        /// a BodeTrackerHitResult carrying a BodePlotSeries; a null Series passes the cast and
        /// simply gets no marker.
        /// </summary>
        private void CreateLineGeometry(double contentWidth, double contentHeight, double canvasWidth, double canvasHeight)
        {
            var bodePlotSeries = (BodePlotSeries)((TrackerHitResult)DataContext).Series;
            var trackerHit = (BodeTrackerHitResult)DataContext;
            // geometryList[0] is the body and [1] is the hit-series marker, so dependency markers
            // start at 2.
            var index = 2;
            var geometryList = CreatePointerBorderGeometry(
                contentWidth,
                contentHeight,
                new Size(canvasWidth, canvasHeight));

            _path[0].Data = geometryList[0];
            // The body's outline and fill take the vertical line's stroke colour, converted
            // through OxyColor to a solid WPF colour.
            _path[0].Stroke = new SolidColorBrush(_verticalLine.Stroke.ToOxyColor().ToColor());
            _path[0].Fill = new SolidColorBrush(_verticalLine.Stroke.ToOxyColor().ToColor());

            _content.Margin = new Thickness(0, 0, 0, Distance);

            // Removes the marker paths of the previous layout pass, keeping the pointer body.
            for (var i = _path.Count - 1; i > 0; i--)
            {
                // Iterating from the end lets RemoveAt run without shifting the indexes still to
                // be visited.
                _contentContainer.Children.Remove(_path[i]);
                _path.RemoveAt(i);
            }

            // A hidden or null series gets no path, but its geometry entry at index 1 is still
            // skipped over.
            if (bodePlotSeries != null && bodePlotSeries.IsVisible)
            {
                var path = new Path
                {
                    Data = geometryList[1],
                    Stroke = new SolidColorBrush(bodePlotSeries.Color.ToColor()),
                    Fill = new SolidColorBrush(bodePlotSeries.Color.ToColor())
                };

                _path.Add(path);
                _contentContainer.Children.Add(path);
            }

            foreach (var dependency in trackerHit.Dependencies)
            {
                var dependencySerie = (BodePlotSeries)dependency.Series;
                if (dependencySerie != null && dependencySerie.IsVisible)
                {
                    var path = new Path
                    {
                        Data = geometryList[index],
                        Stroke = new SolidColorBrush(dependencySerie.Color.ToColor()),
                        Fill = new SolidColorBrush(dependencySerie.Color.ToColor())
                    };

                    _path.Add(path);
                    _contentContainer.Children.Add(path);
                }

                // Advances even for skipped dependencies, because AddTrackerValuePoints adds one
                // geometry per dependency in the same order. With dependencies A (hidden) and B,
                // B's marker is geometryList[3].
                index++;
            }
        }

        /// <summary>
        /// Builds the list in the order CreateLineGeometry expects: the body at 0, the hit-series
        /// marker at 1, then one entry per dependency. Points that should not show get empty
        /// entries instead of being left out, which keeps the indexes aligned.
        /// </summary>
        private List<System.Windows.Media.Geometry> CreatePointerBorderGeometry(double width, double height, Size canvasSize)
        {
            var geometryList = new List<System.Windows.Media.Geometry>();
            // Vertical distance from the top of LineExtents to the cursor, used to place the body
            // relative to the container's origin.
            var yOffset = Position.Y - LineExtents.Top;
            // Horizontal shift that pulls markers back inside the canvas when the cursor is
            // outside it.
            var xOffset = CalculateTrackerXOffset(Position.X, canvasSize.Width);
            var m = Distance;
            geometryList.Add(CreatePathGeometryWithPointerLook(width, height, canvasSize, m, xOffset, yOffset));

            AddFirstTrackerValuePoint(xOffset, canvasSize, m, geometryList);
            AddTrackerValuePoints(xOffset, canvasSize, m, geometryList);
            
            return geometryList;
        }

        /// <summary>
        /// Returns an empty PathGeometry when the body is not drawn, so geometryList[0] always
        /// exists for _path[0].
        /// </summary>
        private PathGeometry CreatePathGeometryWithPointerLook(
            double width, 
            double height, 
            Size canvasSize, 
            double m, 
            double xOffset, 
            double yOffset)
        {
            PathGeometry geometry;
            if (IsPointerActive() && IsPointerVisible(yOffset, m, canvasSize))
            {
                var points = CreatePointerGeometry(width, height, xOffset, yOffset, m * 1.3);
                geometry = new PathGeometry(
                    new PathFigureCollection() { ConvertPointCollectionToPathFigure(points) });
            }
            else
            {
                geometry = new PathGeometry();
            }

            return geometry;
        }

        private bool IsPointerActive()
        {
            return false;
        }

        private bool IsPointerVisible(double yOffset, double m, Size canvasSize)
        {
            return -yOffset - m < canvasSize.Height;
        }

        private Point[] CreatePointerGeometry(double width, double height, double xOffset, double yOffset, double m)
        {
            double left = (-xOffset);
            double right = (-xOffset + width);
            double valLowerStart = (-xOffset + width / 2);
            double yLowerPos = (-yOffset - m);
            double yUpperPos = (-yOffset + height - m);
            return new[]
                  {
                      new Point(left, yLowerPos),
                      new Point(right, yLowerPos),
                      new Point(right, yUpperPos),
                      new Point(valLowerStart + m / 2, yUpperPos),
                      new Point(valLowerStart, yUpperPos + m),
                      new Point(valLowerStart - m / 2, yUpperPos),
                      new Point(left, yUpperPos)
                  }; 
        }

        /// <summary>
        /// Places the hit-series marker at the hit's own Y, relative to the container's origin at
        /// Position.Y. For example, Position.Y 120 and hit Y 150 put the square's centre at y 30.
        /// Hits at or below the canvas bottom, or with Y no greater than Distance, get an empty
        /// figure collection.
        /// </summary>
        private void AddFirstTrackerValuePoint(double xOffset, Size canvasSize, double m, List<System.Windows.Media.Geometry> pathGeometryList)
        {
            var trackerHit = (BodeTrackerHitResult)DataContext;
            var viewPointOfSeriesPoint = trackerHit.Position.Y < canvasSize.Height && trackerHit.Position.Y > m
                                             ? CreateTrackerValuePoint(
                                                 -xOffset,
                                                 trackerHit.Position.Y - Position.Y,
                                                 m)
                                             : CreateEmptyPoint();
            pathGeometryList.Add(new PathGeometry(viewPointOfSeriesPoint));
        }

        /// <summary>
        /// Adds one geometry per dependency, in the order of trackerHit.Dependencies, which
        /// CreateLineGeometry walks again in the same order.
        /// </summary>
        private void AddTrackerValuePoints(double xOffset, Size canvasSize, double m, List<System.Windows.Media.Geometry> pathGeometryList)
        {
            var trackerHit = (BodeTrackerHitResult)DataContext;
            foreach (var dependency in trackerHit.Dependencies)
            {
                AddDependencyToGeometryItems(xOffset, canvasSize, m, pathGeometryList, dependency);
            }
        }

        /// <summary>
        /// Uses the same visibility rule and relative placement as the hit-series marker, with the
        /// dependency's own Y.
        /// </summary>
        private void AddDependencyToGeometryItems(double xOffset, Size canvasSize, double m, List<System.Windows.Media.Geometry> pathGeometryList, TrackerHitResult dependency)
        {
            var viewPointOfDependency = dependency.Position.Y < canvasSize.Height && dependency.Position.Y > m
                                            ? CreateTrackerValuePoint(
                                                -xOffset,
                                                dependency.Position.Y - Position.Y,
                                                m)
                                            : CreateEmptyPoint();
            pathGeometryList.Add(new PathGeometry(viewPointOfDependency));
        }
        
        
        /// <summary>
        /// Renders nothing, but still fills a slot in the geometry list.
        /// </summary>
        private PathFigureCollection CreateEmptyPoint()
        {
            return new PathFigureCollection();
        }

        /// <summary>
        /// A square of side m centred on (xOffset, yOffset); with m = 7, its corners lie 3.5 away
        /// on each axis. The fifth point repeats the first to close the outline.
        /// </summary>
        private PathFigureCollection CreateTrackerValuePoint(double xOffset, double yOffset, double m)
        {
            double halfM = m / 2;
            Point[] points =
            {
                new Point(xOffset - halfM, yOffset - halfM),
                new Point(xOffset + halfM, yOffset - halfM),
                new Point(xOffset + halfM, yOffset + halfM),
                new Point(xOffset - halfM, yOffset + halfM),
                new Point(xOffset - halfM, yOffset - halfM)
            };
            return new PathFigureCollection { ConvertPointCollectionToPathFigure(points) };
        }
        /// <summary>
        /// Turns a point array into one closed figure: the start point is points[0], and a polyline
        /// runs through every point, including points[0] again. It needs at least one point.
        /// </summary>
        private static PathFigure ConvertPointCollectionToPathFigure(Point[] points)
        {
            var pointCollection = new PointCollection(points.Length);
            foreach (var p in points)
            {
                pointCollection.Add(p);
            }

            var segmentCollection = new PathSegmentCollection { new PolyLineSegment { Points = pointCollection } };
            return new PathFigure { StartPoint = points[0], Segments = segmentCollection, IsClosed = true };
        }

        /// <summary>
        /// Returns 0 while the cursor is inside the canvas width. Past the right edge it returns X
        /// + Distance/2 - width: X 410, width 400 and Distance 7 give 13.5, so markers drawn at
        /// -13.5 from the container land at 396.5. Left of 0 it returns X itself, which puts
        /// markers at canvas x 0.
        /// </summary>
        private double CalculateTrackerXOffset(double xPositionCursor, double canvasSizeWidth)
        {
            double xOffset = 0;
            double m = Distance;
            if (xPositionCursor > canvasSizeWidth)
            {
                xOffset = xPositionCursor + m / 2 - canvasSizeWidth;
            }
            else if (xPositionCursor < 0)
            {
                xOffset = xPositionCursor;
            }

            return xOffset;
        }

        #endregion
    }
}
