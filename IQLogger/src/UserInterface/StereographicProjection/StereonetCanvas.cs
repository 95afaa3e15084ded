/*
 * Plots logged records and the selected drillhole on a stereonet, and handles clicks and hovering
 * over them. A timer invalidates the canvas every 300 ms, so OnRender runs again and redraws the
 * net, the drillhole star and one marker for each enabled, plotted record. OnRender stores each
 * point relative to the canvas center in CanvasCoordinates, and the center itself in containerX
 * and containerY. The click and hover handlers add these back together and compare the sum with
 * the mouse position, so they only see positions from the most recent render.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using IQLogger.Logger;
using IQLogger.Utilities;

namespace IQLogger.UserInterface.StereographicProjection
{
    public partial class StereonetCanvas : Canvas
    {
        /// <summary>
        /// Canvas center from the last render. Point coordinates are stored relative to it, because
        /// OnRender draws under a translation to the center.
        /// </summary>
        public double containerX;
        public double containerY;

        private readonly LoggingControl loggingControl;

        public StereonetCanvas(LoggingControl loggingControl)
        {
            this.loggingControl = loggingControl;

            var dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            // The 300 ms interval also drives the flashing of selected records, since renders land
            // in both halves of each second.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            dispatcherTimer.Start();
        }

        public void LoggerRecordFromCanvas(MainWindow mainWindow, Point mousePoint)
        {
            foreach (var loggerRecord in loggingControl.LoggerRecords.Where(StructureFilterEnabled).Where(IsPlotted))
            {
                // A hit is a box reaching 3 pixels from the point on each axis, not a circle.
                // Every record inside it toggles, so overlapping markers change together, and each
                // toggled record is scrolled into view in the grid.
                double x = containerX + loggerRecord.CanvasCoordinates.X;
                double y = containerY + loggerRecord.CanvasCoordinates.Y;

                if (Math.Abs(x - mousePoint.X) < 3.0 && Math.Abs(y - mousePoint.Y) < 3.0)
                {
                    loggerRecord.IsSelected = !loggerRecord.IsSelected;
                    loggingControl.LoggerRecordGrid.ScrollIntoView(loggerRecord);
                }
            }
        }

        public void LoggerRecordMouseHover(MainWindow mainWindow, Point mousePoint)
        {
            // Cleared first, so the normal cursor returns when no point is under the mouse.
            Mouse.OverrideCursor = null;
            foreach (var loggerRecord in loggingControl.LoggerRecords.Where(StructureFilterEnabled).Where(IsPlotted))
            {
                var x = this.containerX + loggerRecord.CanvasCoordinates.X;
                var y = this.containerY + loggerRecord.CanvasCoordinates.Y;

                string drillholeText = null;

                // When the mouse misses this record, the drillhole point is tried instead. The
                // drillhole test therefore runs only inside this loop over enabled, plotted
                // records.
                if (Math.Abs(x - mousePoint.X) >= 3.0 || Math.Abs(y - mousePoint.Y) >= 3.0)
                {
                    x = this.containerX + loggingControl.SelectedDrillhole.OrientationDrillhole.CanvasCoordinates.X;
                    y = this.containerY + loggingControl.SelectedDrillhole.OrientationDrillhole.CanvasCoordinates.Y;

                    if (Math.Abs(x - mousePoint.X) < 3.0 && Math.Abs(y - mousePoint.Y) < 3.0)
                        drillholeText = "Drillhole";
                    else
                        continue;
                }

                Mouse.OverrideCursor = Cursors.Hand;

                // Later hits overwrite the tooltip, so the last matching record in list order is
                // shown, by its row number.
                if (drillholeText != null)
                    ToolTipService.SetToolTip(this, drillholeText);
                else
                    ToolTipService.SetToolTip(this, string.Format("{0}", loggerRecord.RowNumber));
            }
        }

        public void LoggerCanvasMouseLeave()
        {
            Mouse.OverrideCursor = null;
        }

        public double GetScale(Point center)
        {
            // Half the smaller side, so the unit circle fits: a 400 by 300 canvas has center (200,
            // 150) and scale 150.
            return Math.Min(center.X, center.Y);
        }

        protected override void OnRender(DrawingContext dc)
        {
            var center = GetCenter();
            var scale = GetScale(center);

            dc.PushTransform(new TranslateTransform(center.X, center.Y));

            containerX = center.X;
            containerY = center.Y;

            var stereonet = new Stereonet(scale);
            stereonet.Draw(dc);

            drawDrillhole(dc, scale);

            // Records are skipped when their structure has no checked filter, when they are
            // selected and the time is in the first 500 ms of a second, or when they are not
            // plotted. Skipped records keep their earlier CanvasCoordinates.
            foreach (var loggerRecord in loggingControl.LoggerRecords)
            {
                var structureFilter = loggingControl.StructureFilters.FirstOrDefault(x => x.Structure == loggerRecord.Config.Structure);
                if ((structureFilter == null) || !structureFilter.IsChecked)
                    continue;

                //Selected logged records will flash in and out
                if (loggerRecord.IsSelected)
                    if (DateTime.Now.Millisecond < 500)
                        continue;

                if (!IsPlotted(loggerRecord))
                    continue;

                // Both branches project NormalTrend and NormalDip with phi 0 onto the lower half.
                Point point;
                if (loggerRecord.Config.Structure.Contains("Lineation"))
                    point = new StereonetPoint(loggerRecord.OrientationFeature.NormalTrend.Value, loggerRecord.OrientationFeature.NormalDip.Value, 0).ToPoint(scale);
                else
                    point = new StereonetPoint(loggerRecord.OrientationFeature.NormalTrend.Value, loggerRecord.OrientationFeature.NormalDip.Value, 0).ToPoint(scale);

                var pen = ColorPens.GetPen(structureFilter.ColorCode);
                var fillBrush = GetBrush(structureFilter.ColorCode);

                //Similar structural features will be given the same colour
                if (loggingControl.HubStructuralFeatures != null && loggingControl.SelectedProject.PulledStructureList != null)
                {
                    // index is each structure's position in AvailableStructures, so the color
                    // follows that order: a structure third in the list gets GetColorCode(2). If a
                    // name appears more than once, the last match sets the color.
                    var index = 0;
                    foreach (var filter in loggingControl.AvailableStructures)
                    {
                        if (filter.Structure == loggerRecord.Config.Structure)
                        {
                            // The record's own filter takes the color, so the legend matches.
                            structureFilter.ColorCode = ColorPens.GetColorCode(index);
                            var colorCode = ColorPens.GetColorCode(index);
                            pen = ColorPens.GetPen(colorCode);
                            fillBrush = GetBrush(colorCode);
                        }
                        ++index;
                    }
                }

                // The check for "1" comes first, so a name holding both digits, such as "12", gets
                // a circle. A circle has radius 4, a square is 6 by 6 around the point, and any
                // other name gets a triangle.
                if (structureFilter.Structure.Contains("1"))
                    dc.DrawEllipse(fillBrush, pen, point, 4, 4);
                else if (structureFilter.Structure.Contains("2"))
                    dc.DrawRectangle(fillBrush, pen, new Rect(point.X - 3, point.Y - 3, 6, 6));
                else
                    dc.DrawGeometry(fillBrush, pen, Triangle(point));
                // Stored relative to the center, for the hit tests.
                loggerRecord.CanvasCoordinates = new Point(point.X, point.Y);
            }
        }

        private void drawDrillhole(DrawingContext dc, double scale)
        {
            // A drillhole with no trend or dip value is not drawn.
            if (!loggingControl.SelectedDrillhole.OrientationDrillhole.NormalTrend.HasValue || !loggingControl.SelectedDrillhole.OrientationDrillhole.NormalDip.HasValue)
                return;
            var drillholeNormalTrend = loggingControl.SelectedDrillhole.OrientationDrillhole.NormalTrend.Value;
            var drillholeNormalDip = loggingControl.SelectedDrillhole.OrientationDrillhole.NormalDip.Value;

            bool upwardFacing;

            // A positive dip is turned to the opposite direction and upwardFacing is set; for
            // example, trend 300 and dip 30 become trend 120 and dip -30. After this the dip is
            // never positive, so the beta passed below, its negation, is never negative.
            if (drillholeNormalDip > 0.0)
            {
                upwardFacing = true;
                drillholeNormalDip = -1.0 * drillholeNormalDip;
                drillholeNormalTrend = (drillholeNormalTrend + 180.0) % 360.0;
            }
            else
            {
                upwardFacing = false;
            }

            // lowerHalf is false, so the point is projected without flipping.
            var drillholePoint = new StereonetPoint(drillholeNormalTrend, -drillholeNormalDip, 0, false).ToPoint(scale);

            var pen = ColorPens.GetPen("#ff0000");
            var fillBrush = GetBrush("#ff0000");

            // The star's orientation flag is the inverse of upwardFacing.
            dc.DrawGeometry(fillBrush, pen, Star(drillholePoint, !upwardFacing));
            // Stored for the hover test, which reports this point as Drillhole.
            loggingControl.SelectedDrillhole.OrientationDrillhole.CanvasCoordinates = drillholePoint;

        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.InvalidateVisual();
        }

        private Point GetCenter()
        {
            return new Point(this.ActualWidth / 2.0, this.ActualHeight / 2.0);
        }

        /// <summary>
        /// Parses a color string such as "#ff0000" into a brush, with a new converter on each call.
        /// </summary>
        private static Brush GetBrush(string color)
        {
            return (Brush)new BrushConverter().ConvertFromString(color);
        }

        /// <summary>
        /// Uses the first filter whose Structure matches; a record with no matching filter counts
        /// as disabled.
        /// </summary>
        private bool StructureFilterEnabled(LoggerRecord loggerRecord)
        {
            var structureFilter = loggingControl.StructureFilters.FirstOrDefault(x => x.Structure == loggerRecord.Config.Structure);
            return (structureFilter != null) && structureFilter.IsChecked;
        }

        /// <summary>
        /// A record is plotted, and so has coordinates to hit, only when it is visible and has a
        /// trend and dip that are numbers.
        /// </summary>
        private static bool IsPlotted(LoggerRecord loggerRecord)
        {
            var feature = loggerRecord.OrientationFeature;
            return loggerRecord.IsVisible && !double.IsNaN(feature.NormalTrend ?? double.NaN) && !double.IsNaN(feature.NormalDip ?? double.NaN);
        }
    }
}
