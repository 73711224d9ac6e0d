/*
 * Draws a tracker callout on a plot canvas: a bubble with a downward pointer, one square marker
 * per tracked series value, and a vertical line. Applying the template and changes to Position or
 * LineExtents all call UpdatePositionAndBorder. It finds the nearest Canvas ancestor, places the
 * content container at Position, measures the content, rebuilds the path geometries and places the
 * vertical line. DataContext must be a FixDivTrackerHitResult whose Series is a FixDivLineSeries,
 * and its Dependencies supply further series. The geometry list is ordered bubble, hit-series
 * marker, then one entry per dependency, and CreateLineGeometry indexes it in that order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Manipulators;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Wpf;
using Canvas = System.Windows.Controls.Canvas;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.Tracker
{
	/// <summary>
	/// Represents a ContentControl that displays coordinates.
	/// </summary>
	public class FixDivTrackerControl : ContentControl
	{
		/// <summary>
		/// Identifies the Visibility of the VerticalLine Property
		/// </summary>
		public static readonly DependencyProperty VerticalLineVisibilityProperty =
			DependencyProperty.Register(
				"VerticalLineVisibility",
				typeof(Visibility),
				typeof(FixDivTrackerControl),
				new PropertyMetadata(Visibility.Visible, VerticalLineVisibilityChanged));

		/// <summary>
		/// Identifies the <see cref="LineStroke" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty LineStrokeProperty = DependencyProperty.Register(
		   "LineStroke", typeof(Brush), typeof(FixDivTrackerControl), new PropertyMetadata(null));

		/// <summary>
		/// Identifies the <see cref="LineExtents" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty LineExtentsProperty = DependencyProperty.Register(
			"LineExtents",
			typeof(OxyRect),
			typeof(FixDivTrackerControl),
			new PropertyMetadata(default(OxyRect),
			                     LineExtentsChanged));

		/// <summary>
		/// Identifies the <see cref="LineDashArray" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty LineDashArrayProperty = DependencyProperty.Register(
	   "LineDashArray", typeof(DoubleCollection), typeof(FixDivTrackerControl), new PropertyMetadata(null));

		/// <summary>
		/// Identifies the <see cref="BorderEdgeMode" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderEdgeModeProperty = DependencyProperty.Register(
			"BorderEdgeMode", typeof(EdgeMode), typeof(FixDivTrackerControl));

		/// <summary>
		/// Identifies the <see cref="CornerRadius" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
			"CornerRadius", typeof(double), typeof(FixDivTrackerControl), new PropertyMetadata(0.0));

		/// <summary>
		/// Identifies the <see cref="Distance" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty DistanceProperty = DependencyProperty.Register(
			"Distance", typeof(double), typeof(FixDivTrackerControl), new PropertyMetadata(7.0));

		/// <summary>
		/// Identifies the <see cref="Position" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
			"Position", typeof(ScreenPoint), typeof(FixDivTrackerControl), new PropertyMetadata(default(ScreenPoint), PositionChanged));

		/// <summary>
		/// Template part names looked up in OnApplyTemplate; a missing content container or content
		/// presenter throws there.
		/// </summary>
		private const string PartPath = "PART_Path";

		private const string PartContent = "PART_Content";

		private const string PartContentcontainer = "PART_ContentContainer";

		private const string PartVerticalline = "PART_VerticalLine";

		private Line _verticalLine;

		private ContentPresenter _content;

		/// <summary>
		/// Marker paths after slot 0 are also children of _contentContainer, so each is removed
		/// from both places together.
		/// </summary>
		private List<Path> _path;

		private Grid _contentContainer;

        /// <summary>
        /// Points the default style key at this type so the theme style that supplies the named
        /// parts is used.
        /// </summary>
        static FixDivTrackerControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FixDivTrackerControl), new FrameworkPropertyMetadata(typeof(FixDivTrackerControl)));
        }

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
		/// Gets or sets the visibility of the VerticalLine Property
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
		/// Gets or sets the stroke brush of the inner border path.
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
		/// Gets or sets the extents of the LineSeries (LineExtent between max and min screenpoint of the linesPoints).
		/// </summary>
		/// <value>The LineExtents.</value>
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
		/// Gets or sets the stroke dash array.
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
		/// Gets or sets the corner radius of the border rectangle.
		/// </summary>
		/// <value>The corner radius.</value>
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
		/// Gets or sets the Distance between the closest point of the series to the content of the tracker.
		/// </summary>
		/// <value>The Distance.</value>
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
		/// Gets or sets the position of the tooltip.
		/// </summary>
		/// <value>The position.</value>
		public ScreenPoint Position
		{
			get
			{
				return (ScreenPoint)GetValue(PositionProperty);
			}

			set
			{
				SetValue(PositionProperty, value);
			}
		}

		/// <summary>
		/// Invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The template Path is always slot 0; per-series marker paths are appended after it,
			// and are replaced on every layout update.
			_path = new List<Path> { GetTemplateChild(PartPath) as Path };
			_content = GetTemplateChild(PartContent) as ContentPresenter;
			_contentContainer = GetTemplateChild(PartContentcontainer) as Grid;
			_verticalLine = GetTemplateChild(PartVerticalline) as Line;

			if (_contentContainer == null)
			{
				throw new InvalidOperationException(
				   string.Format(
						"The FixDivTrackerControl template must contain a content container with name +'{0}'",
					  PartContentcontainer));
			}

			if (_path == null)
			{
				throw new InvalidOperationException(
				   string.Format(
					   "The FixDivTrackerControl template must contain a Path with name +'{0}'",
					  PartPath));
			}

			if (_content == null)
			{
				throw new InvalidOperationException(
				   string.Format(
					  "The FixDivTrackerControl template must contain a ContentPresenter with name +'{0}'",
					  PartContent));
			}

			// Draws at once so a tracker whose Position was set before the template was applied
			// appears in place.
			UpdatePositionAndBorder();
		}

		private static void PositionChanged(
		   DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((FixDivTrackerControl)sender).OnPositionChanged();
		}

		/// <summary>
		/// LineExtents feeds the pointer offset and the vertical line span, so it triggers the same
		/// redraw as Position.
		/// </summary>
		private static void LineExtentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((FixDivTrackerControl)d).OnPositionChanged();
		}

		private static void VerticalLineVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		private void OnPositionChanged()
		{
			UpdatePositionAndBorder();
		}
		
		/// <summary>
		/// Walks up the visual tree until a Canvas is found; returns null when there is none, or
		/// when a parent is not a FrameworkElement, and the update then does nothing.
		/// </summary>
		private FrameworkElement GetCanvasParent()
		{
			FrameworkElement element = this;
			while (!(element is Canvas) && element != null)
			{
				element = VisualTreeHelper.GetParent(element) as FrameworkElement;
			}
			return element;
		}

		private void UpdatePositionAndBorder()
		{
			FrameworkElement parent = GetCanvasParent();

			if (_contentContainer != null && parent != null)
			{
				// The container's origin sits exactly at the cursor; all geometry below uses
				// coordinates relative to that origin.
				Canvas.SetLeft(_contentContainer, Position.X);
				Canvas.SetTop(_contentContainer, Position.Y);

				double canvasWidth;
				double canvasHeight;
				double contentWidth;
				double contentHeight;

				GetCanvasDimension(parent, out canvasWidth, out canvasHeight, out contentWidth, out contentHeight);
				
				CreateLineGeometry(contentWidth, contentHeight, canvasWidth, canvasHeight);
				// Measured after the marker paths were replaced so layout includes the new
				// children.
				_contentContainer.Measure(new Size(canvasWidth, canvasHeight));
				SetVerticalLineCoordinates(canvasHeight, canvasWidth);
			}
		}

		/// <summary>
		/// Measuring against the whole canvas makes DesiredSize the content's natural size, capped
		/// by the canvas; all four outputs stay zero without a parent or content presenter.
		/// </summary>
		private void GetCanvasDimension(FrameworkElement parent, out double canvasWidth, out double canvasHeight,
			out double contentWidth, out double contentHeight)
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
				_content.Arrange(new Rect(0, 0, _content.DesiredSize.Width, _content.DesiredSize.Height));
				contentWidth = _content.DesiredSize.Width;
				contentHeight = _content.DesiredSize.Height;
			}
		}

		private void SetVerticalLineCoordinates(double canvasHeight, double canvasWidth)
		{
			ScreenPoint position = Position;
			double d = Distance;

			if (_verticalLine != null)
			{
				// With positive width the line spans the series extents, e.g. Top 40 and Bottom
				// 200 give a line from 40 to 200; otherwise it spans the full canvas height.
				if ((LineExtents.Width > 0))
				{
					_verticalLine.Y1 = LineExtents.Top;
					_verticalLine.Y2 = LineExtents.Bottom;
				}
				else
				{
					_verticalLine.Y1 = 0;
					_verticalLine.Y2 = canvasHeight;
				}
				// Past the right edge the line is pinned at canvasWidth - Distance/2, e.g. 500 -
				// 7/2 = 496.5, the same x that CalculateTrackerXOffset uses for the markers.
				if (position.X < canvasWidth)
				{
					_verticalLine.X1 = position.X;
					_verticalLine.X2 = position.X;
				}
				else
				{
					_verticalLine.X1 = canvasWidth - d / 2;
					_verticalLine.X2 = canvasWidth - d / 2;
				}
			}
		}

		private void CreateLineGeometry(double contentWidth, double contentHeight, double canvasWidth, double canvasHeight)
		{
			// DataContext must be a FixDivTrackerHitResult and its Series a FixDivLineSeries,
			// otherwise the casts throw; a null Series passes the cast and only skips the hit
			// marker.
			var fixDivLineSeries = (FixDivLineSeries) ((TrackerHitResult) DataContext).Series;
			var fixDivTrackerHitResult = (FixDivTrackerHitResult) DataContext;
			// Starts at 2 because geometries 0 and 1 are the bubble and the hit marker; it
			// advances for every dependency, hidden ones included, so it stays aligned with the
			// geometry list.
			var i = 2;
			
			var pathGeometryList = CreatePointerBorderGeometry(contentWidth, contentHeight, new Size(canvasWidth, canvasHeight));

			_path[0].Data = pathGeometryList[0];
			// The bubble outline and fill take the vertical line's stroke colour.
			_path[0].Stroke = new SolidColorBrush(_verticalLine.Stroke.ToOxyColor().ToColor());
			_path[0].Fill = new SolidColorBrush(_verticalLine.Stroke.ToOxyColor().ToColor());
			// A bottom margin of Distance leaves the content clear of the pointer below it.
			_content.Margin = new Thickness(0, 0, 0, Distance);

			// Counting down to 1 keeps later indexes valid while removing and leaves the template
			// path in slot 0.
			for (int j = _path.Count - 1; j > 0; j--)
			{
				_contentContainer.Children.Remove(_path[j]);
				_path.RemoveAt(j);
			}

			if (fixDivLineSeries != null && fixDivLineSeries.IsVisible)
			{
				var item = new Path
				{
					Data = pathGeometryList[1],
					Stroke = new SolidColorBrush(fixDivLineSeries.Color.ToColor()),
					Fill = new SolidColorBrush(fixDivLineSeries.Color.ToColor())
				};

				_path.Add(item);
				_contentContainer.Children.Add(item);
			}

			foreach (TrackerHitResult dependency in fixDivTrackerHitResult.Dependencies)
			{
				var lineSeries = (FixDivLineSeries) dependency.Series;

				if (lineSeries != null && lineSeries.IsVisible)
				{
					var item = new Path
					{
						Data = pathGeometryList[i],
						Stroke = new SolidColorBrush(lineSeries.Color.ToColor()),
						Fill = new SolidColorBrush(lineSeries.Color.ToColor())
					};

					_path.Add(item);
					_contentContainer.Children.Add(item);
				}

				i++;
			}
		}

		/// <summary>
		/// Create the PathGeometry for the border path.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <param name="canvasSize">The size of the canvas.</param>
		/// <returns>
		/// The <see cref="PathGeometry" />.
		/// </returns>
		private List<Geometry> CreatePointerBorderGeometry(double width, double height, Size canvasSize)
		{
			var pathGeometryList = new List<Geometry>();

			// yOffset is how far the cursor lies below the extents' top, e.g. Position.Y 150 and
			// Top 40 give 110; xOffset is zero unless the cursor is outside the canvas
			// horizontally.
			double yOffset = Position.Y - LineExtents.Top;
			double xOffset = CalculateTrackerXOffset(Position.X, canvasSize.Width);
			double m = Distance;

			// Order matters: CreateLineGeometry reads index 0 as the bubble, 1 as the hit marker
			// and 2 onward as the dependencies.
			pathGeometryList.Add(CreatePathGeometryWithPointerLook(width, height, canvasSize, m, xOffset, yOffset));
			AddFirstTrackerValuePoint(xOffset, canvasSize, m, pathGeometryList);
			AddTrackerValuePoints(xOffset, canvasSize, m, pathGeometryList);

			return pathGeometryList;
		}

		private PathGeometry CreatePathGeometryWithPointerLook(double width, double height, Size canvasSize, double m, double xOffset, double yOffset)
		{
			// The bubble is drawn unless its top lies at or below the canvas height, e.g. Top 40,
			// Position.Y -600 and canvas 400 give 633 ≥ 400 and an empty geometry.
			if (-yOffset - m < canvasSize.Height)
			{
				var points = CreatePointerGeometry(width, height, xOffset, yOffset, m * 1.3);

				PathFigureCollection pc = new PathFigureCollection { ConvertPointCollectionToPathFigure(points) };
				return new PathGeometry(pc);
			}

			return new PathGeometry();
		}

		/// <summary>
		/// A rectangle whose top edge sits m above LineExtents.Top, with a notch in the bottom
		/// centre whose tip is m lower; e.g. width 80, height 30, yOffset 110 and m 9.1 give a top
		/// at -119.1, a bottom at -89.1 and a tip at -80.
		/// </summary>
		private Point[] CreatePointerGeometry(double width, double height, double xOffset, double yOffset, double m)
		{
			var x1 = -xOffset;
			var x2 = -xOffset + width;
			var xMid = -xOffset + width / 2;
			var y1 = -yOffset - m;
			var y2 = -yOffset + height - m;

			var points = new[]
			{
					new Point(x1, y1),
					new Point(x2, y1),
					new Point(x2, y2),
					new Point(xMid + m / 2, y2),
					new Point(xMid, y2 + m),
					new Point(xMid - m / 2, y2),
					new Point(x1, y2),
				};

			return points;
		}

		/// <summary>
		/// The marker is drawn only when the hit point's Y lies strictly between m and the canvas
		/// height; otherwise an empty geometry keeps its slot in the list.
		/// </summary>
		private void AddFirstTrackerValuePoint(double xOffset, Size canvasSize, double m, List<Geometry> pathGeometryList)
		{
			var fixDivTrackerHitResult = (FixDivTrackerHitResult) DataContext;

			PathFigureCollection pfc =
				fixDivTrackerHitResult.Position.Y < canvasSize.Height &&
				fixDivTrackerHitResult.Position.Y > m
					? CreateTrackerValuePoint(-xOffset, fixDivTrackerHitResult.Position.Y - Position.Y, m)
					: CreateEmptyPoint();

			pathGeometryList.Add(new PathGeometry(pfc));
		}

		private void AddTrackerValuePoints(double xOffset, Size canvasSize, double m, List<Geometry> pathGeometryList)
		{
			var fixDivTrackerHitResult = (FixDivTrackerHitResult) DataContext;

			foreach (TrackerHitResult dependency in fixDivTrackerHitResult.Dependencies)
			{
				AddDependencyToGeometryItems(xOffset, canvasSize, m, pathGeometryList, dependency);
			}
		}

		/// <summary>
		/// Always adds exactly one entry per dependency, drawn or empty, so the index i in
		/// CreateLineGeometry stays in step.
		/// </summary>
		private void AddDependencyToGeometryItems(double xOffset, Size canvasSize, double m,
			List<Geometry> pathGeometryList, TrackerHitResult dependency)
		{
			PathFigureCollection pfc =
				dependency.Position.Y < canvasSize.Height &&
				dependency.Position.Y > m
					? CreateTrackerValuePoint(-xOffset, dependency.Position.Y - Position.Y, m)
					: CreateEmptyPoint();

			pathGeometryList.Add(new PathGeometry(pfc));
		}

		private PathFigureCollection CreateEmptyPoint()
		{
			var pfc = new PathFigureCollection();

			return pfc;
		}

		/// <summary>
		/// A closed square of side m centred on the given offset; e.g. m 7 at (0, 20) spans x -3.5
		/// to 3.5 and y 16.5 to 23.5.
		/// </summary>
		private PathFigureCollection CreateTrackerValuePoint(double xOffset, double yOffset, double m)
		{
			var halfM = m / 2;

			var points = new[]
			{
					new Point(xOffset - halfM, yOffset - halfM),
					new Point(xOffset + halfM, yOffset - halfM),
					new Point(xOffset + halfM, yOffset + halfM),
					new Point(xOffset - halfM, yOffset + halfM),
					new Point(xOffset - halfM, yOffset - halfM),
				};

			PathFigureCollection pfc = new PathFigureCollection { ConvertPointCollectionToPathFigure(points) };

			return pfc;
		}

		/// <summary>
		/// The figure starts at points[0], so an empty array throws; IsClosed joins the last point
		/// back to the first.
		/// </summary>
		private static PathFigure ConvertPointCollectionToPathFigure(Point[] points)
		{
			var pointCollection = new PointCollection(points.Length);

			foreach (var point in points)
			{
				pointCollection.Add(point);
			}

			var lineSegment = new PolyLineSegment
			{
				Points = pointCollection
			};
			var pss = new PathSegmentCollection { lineSegment };

			var pointStart = points[0];
			var pf = new PathFigure
			{
				StartPoint = pointStart,
				Segments = pss,
				IsClosed = true
			};

			return pf;
		}

		/// <summary>
		/// Shifts drawing back onto the canvas: cursor 510, canvas 500 and Distance 7 give 13.5, so
		/// markers sit at 496.5 like the line; cursor -20 gives -20, moving the bubble's left edge
		/// to the canvas edge; inside the canvas it is 0.
		/// </summary>
		private double CalculateTrackerXOffset(double xPositionCursor, double canvasSizeWidth)
		{
			double xOffsetTracker = 0;
			var d = Distance;

			if (xPositionCursor > canvasSizeWidth)
			{
				xOffsetTracker = xPositionCursor + d / 2 - canvasSizeWidth;
			}
			else if (xPositionCursor < 0)
			{
				xOffsetTracker = xPositionCursor;
			}

			return xOffsetTracker;
		}
	}
}
