/*
 * Shows the project's name, unit and two optional offsets. On Save it builds a candidate Project
 * and runs Project.Validate against the projects it was given. The four values are copied back
 * only when no parse or validation error came up. ParseOptional is shared with DrillholeWindow,
 * which turns its null into a required-field error or a default of 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using IQLogger.Logger;

namespace IQLogger.UserInterface
{
    /// <summary>
    /// Creates or edits a project: the entered values are checked by Project.Validate on a copy,
    /// and only reach the project when there are no errors.
    /// </summary>
    public partial class ProjectWindow : Window
    {
        private readonly Project project;
        private readonly IEnumerable<Project> otherProjects;

        public ProjectWindow(Project project, IEnumerable<Project> otherProjects)
        {
            this.project = project;
            this.otherProjects = otherProjects;
            InitializeComponent();
            UnitCombo.ItemsSource = Enum.GetValues(typeof(UnitOfMeasureEnum));
            NameBox.Text = project.Name;
            UnitCombo.SelectedItem = project.Unit;
            // A null offset shows as an empty box and reads back as null.
            MineGridOffsetBox.Text = project.MineGridOffset?.ToString();
            MagneticDeclinationOffsetBox.Text = project.MagneticDeclinationOffset?.ToString();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var errors = new List<string>();
            // Only these four values and the Id go into the candidate; no other property of the
            // project is touched here.
            var candidate = new Project
            {
                Id = project.Id,
                Name = NameBox.Text.Trim(),
                Unit = (UnitOfMeasureEnum)UnitCombo.SelectedItem,
                MineGridOffset = ParseOptional(MineGridOffsetBox.Text, "MineGridOffset", errors),
                MagneticDeclinationOffset = ParseOptional(MagneticDeclinationOffsetBox.Text, "MagneticDeclinationOffset", errors)
            };
            candidate.Validate(otherProjects);
            // Parse errors come first in the list, then the validation errors.
            errors.AddRange(candidate.Errors);
            ErrorList.ItemsSource = errors;
            if (errors.Any())
            {
                return;
            }

            project.Name = candidate.Name;
            project.Unit = candidate.Unit;
            project.MineGridOffset = candidate.MineGridOffset;
            project.MagneticDeclinationOffset = candidate.MagneticDeclinationOffset;
            DialogResult = true;
        }

        /// <summary>
        /// Empty text is no value; other text must be a number in this machine's culture.
        /// </summary>
        internal static double? ParseOptional(string text, string field, List<string> errors)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            // With an en-US culture "12.5" gives 12.5. Text that does not parse adds "<field> must
            // be a number." and returns null, the same null that empty text gives, so callers that
            // need the difference look at the text.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value))
            {
                return value;
            }
            errors.Add($"{field} must be a number.");
            return null;
        }
    }
}
