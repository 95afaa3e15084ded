/*
 * Checks the error texts that Project.Validate, Drillhole.Validate and
 * Drillhole.ValidateConfiguration put in Errors; each case expects exactly the listed messages, in
 * that order.
 */
using System.Linq;
using IQLogger.Logger;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class ValidationTest
    {
        /// <summary>
        /// Each case breaks one rule only: an empty name gets just the required message and no
        /// clash, and the third name is 51 characters, one over the limit.
        /// </summary>
        [TestCase("", "Project name is required.")]
        [TestCase("Taken", "Project name 'Taken' is already taken.")]
        [TestCase("123456789012345678901234567890123456789012345678901", "Project name must be at most 50 characters.")]
        public void ProjectNameMustBeGivenShortAndUnique(string name, string error)
        {
            var project = new Project { Name = name };

            project.Validate(new[] { new Project { Name = "Taken" } });

            project.Errors.ShouldBe(new[] { error });
        }

        [Test]
        public void ProjectOffsetsAreOptionalButWithinRange()
        {
            // MagneticDeclinationOffset is left null and draws no error, so only the out-of-range
            // 360.5 is reported.
            var project = new Project { Name = "New", MineGridOffset = 360.5 };

            project.Validate(Enumerable.Empty<Project>());

            project.Errors.ShouldBe(new[] { "MineGridOffset must be between -360 and 360 °." });
        }

        [Test]
        public void AnEditedDrillholeDoesNotClashWithItsOwnName()
        {
            var project = new Project();
            var edited = new Drillhole { Id = System.Guid.NewGuid(), Project = project, Name = "DH1" };
            var other = new Drillhole { Id = System.Guid.NewGuid(), Project = project, Name = "DH2" };
            var existing = new[] { edited, other };

            // Same Id as the edited drillhole, which is also passed as the selected one, so
            // keeping its own name is no clash while taking the other drillhole's name is.
            var candidate = new Drillhole { Id = edited.Id, Project = project, Name = "DH1" };
            candidate.Validate(existing, edited);
            candidate.Errors.ShouldBeEmpty();

            candidate.Name = "DH2";
            candidate.Validate(existing, edited);
            candidate.Errors.ShouldBe(new[] { "Drillhole name 'DH2' is already taken." });
        }

        [Test]
        public void DrillholeConfigurationNeedsALoggerAndAFeature()
        {
            var drillhole = new Drillhole { LoggerName = "", Structures = new string[0] };

            drillhole.ValidateConfiguration();

            drillhole.Errors.ShouldBe(new[] { "Logger name is required.", "At least one Feature must be selected." });
        }
    }
}
