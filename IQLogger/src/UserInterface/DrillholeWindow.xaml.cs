/*
 * Number fields go through ProjectWindow.ParseOptional, directly for the optional core diameter
 * and through ParseRequired for the rest. Parse errors therefore come first in the list shown in
 * ErrorList, followed by name errors and then configuration errors. On success the dialog copies
 * the candidate's fields onto the drillhole it was given, rebuilds its orientation and sets
 * DialogResult; LoggingControl then stores the drillhole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IQLogger.Logger;

namespace IQLogger.UserInterface
{
    /// <summary>
    /// Creates or edits a drillhole: the entered values are checked by Drillhole.Validate (with the
    /// edited drillhole as the selected one) and ValidateConfiguration on a copy, and only reach the
    /// drillhole when there are no errors.
    /// </summary>
    public partial class DrillholeWindow : Window
    {
        private readonly Drillhole drillhole;
        private readonly IEnumerable<Drillhole> existingDrillholes;
        /// <summary>
        /// Passed on to Drillhole.Validate; LoggingControl gives null for a new drillhole and the
        /// drillhole itself when editing, which lets it keep its own name.
        /// </summary>
        private readonly Drillhole selectedDrillhole;

        public DrillholeWindow(Drillhole drillhole, IEnumerable<Drillhole> existingDrillholes, Drillhole selectedDrillhole, IEnumerable<string> structureChoices)
        {
            this.drillhole = drillhole;
            this.existingDrillholes = existingDrillholes;
            this.selectedDrillhole = selectedDrillhole;
            InitializeComponent();
            CoreTypeCombo.ItemsSource = Enum.GetValues(typeof(DrillholeType));
            CoreAlignmentCombo.ItemsSource = Enum.GetValues(typeof(CoreAlignment));
            // Union keeps structures the drillhole already has selectable even when they are
            // missing from the choices, without listing any twice.
            StructureList.ItemsSource = structureChoices.Union(drillhole.Structures).ToList();

            NameBox.Text = drillhole.Name;
            // A drillhole with no core type shows NQ and an empty diameter.
            CoreTypeCombo.SelectedItem = drillhole.CoreType?.DrillholeType ?? DrillholeType.NQ;
            DiameterBox.Text = drillhole.CoreType?.Diameter.ToString();
            DepthBox.Text = drillhole.Depth.ToString();
            DipBox.Text = drillhole.Dip.ToString();
            TrueNorthAzimuthBox.Text = drillhole.TrueNorthAzimuth.ToString();
            MineGridAzimuthBox.Text = drillhole.MineGridAzimuth.ToString();
            MagneticAzimuthBox.Text = drillhole.MagneticAzimuth.ToString();
            CoreAlignmentCombo.SelectedItem = drillhole.CoreAlignment;
            LoggerNameBox.Text = drillhole.LoggerName;
            foreach (var structure in drillhole.Structures)
            {
                StructureList.SelectedItems.Add(structure);
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var errors = new List<string>();
            // An empty diameter is no error and is stored as 0.
            var diameter = ProjectWindow.ParseOptional(DiameterBox.Text, "CoreDiameter", errors) ?? 0;
            var candidate = new Drillhole
            {
                Id = drillhole.Id,
                Project = drillhole.Project,
                Name = NameBox.Text.Trim(),
                CoreType = new CoreType((DrillholeType)CoreTypeCombo.SelectedItem, diameter),
                CoreDiameter = diameter,
                Depth = ParseRequired(DepthBox.Text, "Depth", errors),
                Dip = ParseRequired(DipBox.Text, "Dip", errors),
                TrueNorthAzimuth = ParseRequired(TrueNorthAzimuthBox.Text, "TrueNorthAzimuth", errors),
                MineGridAzimuth = ParseRequired(MineGridAzimuthBox.Text, "MineGridAzimuth", errors),
                MagneticAzimuth = ParseRequired(MagneticAzimuthBox.Text, "MagneticAzimuth", errors),
                CoreAlignment = (CoreAlignment)CoreAlignmentCombo.SelectedItem,
                LoggerName = LoggerNameBox.Text.Trim(),
                Structures = StructureList.SelectedItems.Cast<string>().ToList()
            };

            // ValidateConfiguration clears Errors, so the first check's errors are taken first.
            candidate.Validate(existingDrillholes, selectedDrillhole);
            errors.AddRange(candidate.Errors);
            candidate.ValidateConfiguration();
            errors.AddRange(candidate.Errors);
            ErrorList.ItemsSource = errors;
            // With errors the dialog stays open and the drillhole is left untouched, since only
            // the candidate was built.
            if (errors.Any())
            {
                return;
            }

            // Id and Project are not copied, because the candidate took them from this drillhole.
            drillhole.Name = candidate.Name;
            drillhole.CoreType = candidate.CoreType;
            drillhole.CoreDiameter = candidate.CoreDiameter;
            drillhole.Depth = candidate.Depth;
            drillhole.Dip = candidate.Dip;
            drillhole.TrueNorthAzimuth = candidate.TrueNorthAzimuth;
            drillhole.MineGridAzimuth = candidate.MineGridAzimuth;
            drillhole.MagneticAzimuth = candidate.MagneticAzimuth;
            drillhole.CoreAlignment = candidate.CoreAlignment;
            drillhole.LoggerName = candidate.LoggerName;
            drillhole.Structures = candidate.Structures;
            // Rebuilt from the saved dip and azimuth so the orientation matches the new values.
            drillhole.OrientationDrillhole = new OrientationDrillhole(drillhole.Dip, drillhole.TrueNorthAzimuth);
            DialogResult = true;
        }

        /// <summary>
        /// Adds 'X is required.' only for blank text; for text that is not a number ParseOptional
        /// has already added its own message, so the two never both appear. Examples: "" gives the
        /// required error and 0, "abc" gives the number error and 0, and "12" gives 12 with no
        /// error. The 0 is never saved, because any error stops Save_Click.
        /// </summary>
        private static double ParseRequired(string text, string field, List<string> errors)
        {
            var value = ProjectWindow.ParseOptional(text, field, errors);
            if (!value.HasValue && string.IsNullOrWhiteSpace(text))
            {
                errors.Add($"{field} is required.");
            }
            return value ?? 0;
        }
    }
}
