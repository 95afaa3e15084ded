/*
 * Draws a stereonet grid as thin dark polylines onto a WPF DrawingContext. The grid is built once,
 * in static arrays of StereonetPoint in unit coordinates. Each Draw scales those points by the
 * radius given to the constructor.
 */
using System;
using System.Windows.Media;

using IQLogger.Utilities;
using Range = IQLogger.Utilities.Range;
using System.Linq;
using System.Windows;

namespace IQLogger.UserInterface.StereographicProjection
{
    public class Stereonet
    {
        /// <summary>
        /// Each horizontal line holds beta fixed, in 10-degree steps from 90 to -90, and sweeps
        /// alpha from 90 toward 270 in 1-degree steps. All points are turned 90 degrees by phi and
        /// are not flipped to the lower half.
        /// </summary>
        public static readonly StereonetPoint[][] HorizontalAxes =
            Range.Inclusive(90, -90, 10)
                 .Select(beta => Range.Exclusive(90, 270, 1).Select(alpha => new StereonetPoint(alpha, beta, 90, false)).ToArray())
                 .ToArray();
        /// <summary>
        /// Each vertical line holds alpha fixed, in 10-degree steps, and sweeps beta in half-degree
        /// steps.
        /// </summary>
        public static readonly StereonetPoint[][] VerticalAxes =
            Range.Inclusive(90, 270, 10)
                 .Select(alpha => Range.Exclusive(90, -90, 0.5).Select(beta => new StereonetPoint(alpha, beta, 90, false)).ToArray())
                 .ToArray();

        /// <summary>
        /// Union compares arrays by reference, so every line from both sets is kept.
        /// </summary>
        public static readonly StereonetPoint[][] Axes = HorizontalAxes.Union(VerticalAxes).ToArray();

        private readonly double scale = 0;

        public Stereonet(double scale)
        {
            this.scale = scale;
        }

        public void Draw(DrawingContext dc)
        {
            var pen = ColorPens.CreatePen("#1D1D1D", 0.4);

            foreach (var points in Axes)
            {
                var linePoints = points.Select(x => x.ToPoint(scale)).ToArray();

                var geometry = new StreamGeometry();
                using (var gc = geometry.Open())
                {
                    // The figure is open and unfilled, so the brush passed to DrawGeometry paints
                    // nothing and only the pen strokes.
                    gc.BeginFigure(linePoints[0], false, false);
                    gc.PolyLineTo(linePoints.ToList(), true, false);
                }

                dc.DrawGeometry(pen.Brush, pen, geometry);
            }
        }
    }
}
