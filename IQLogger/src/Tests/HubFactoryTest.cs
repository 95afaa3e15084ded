/*
 * Tests how ProjectFactory.CreateProject maps a hub project, including its number texts, lists and
 * structures, and the culture-independent number parsing that hub values go through.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using IQLogger.Extensions;
using IQLogger.HubIntegration;
using IQLogger.HubIntegration.Factories;
using IQLogger.Logger;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class HubFactoryTest
    {
        [Test]
        public void CreateProjectTakesTheHubProjectWithItsListsAndStructures()
        {
            // Unit text feet, offset text 12.5, an empty declination, two structures and three
            // custom lists, each list placed by its Name.
            var remote = new RemoteProject
            {
                Project = "Copper Hill",
                UnitofMeasure = "feet",
                MineGridOffset = "12.5",
                MagneticDeclinationOffset = "",
                Structures = new List<RemoteStructure> { new RemoteStructure { Name = "Bedding 1" }, new RemoteStructure { Name = "Lineation 1" } },
                CustomLists = new List<RemoteCustomList>
                {
                    new RemoteCustomList { Name = "Structural One", DisplayName = "Fill", Items = new List<string> { "Quartz" } },
                    new RemoteCustomList { Name = "Structural Two", DisplayName = "Roughness", Items = new List<string> { "Smooth", "Rough" } },
                    new RemoteCustomList { Name = "Geotech One", DisplayName = "Rqd", Items = new List<string> { "Good" } }
                }
            };

            var project = ProjectFactory.CreateProject(remote);

            project.Name.ShouldBe("Copper Hill");
            project.Unit.ShouldBe(UnitOfMeasureEnum.Feet);
            project.MineGridOffset.ShouldBe(12.5);
            // The empty declination text becomes null rather than zero.
            project.MagneticDeclinationOffset.ShouldBeNull();
            // A project from the hub is marked as created there, active and already synced.
            project.Created.ShouldBe(CreatedAtEnum.Hub);
            project.Status.ShouldBe(StatusEnum.Active);
            project.SyncStatus.ShouldBe(SyncStatusEnum.Synced);
            project.HubStructures.ShouldBe(new[] { "Bedding 1", "Lineation 1" });
            // Each custom list gains a leading blank item; the list named Structural One supplies
            // list 1 and its DisplayName supplies title 1.
            project.StructuralModeList1.ShouldBe(new[] { " ", "Quartz" });
            project.DisplayTitle1.ShouldBe("Fill");
            project.StructuralModeList2.ShouldBe(new[] { " ", "Smooth", "Rough" });
            project.DisplayTitle2.ShouldBe("Roughness");
            project.GeoTechModeList1.ShouldBe(new[] { " ", "Good" });
            project.PulledStructureList.ShouldBe(remote.Structures);
        }

        [Test]
        public void HubNumbersParseWhateverTheCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma for decimals and a point for grouping, so a culture-dependent
            // parse would not give -60.5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                "-60.5".ParseToDoubleInvariantOfCulture().ShouldBe(-60.5);
                " ".ParseToNullableDoubleInvariantOfCulture().ShouldBeNull();
                Should.Throw<UnableToParseDoubleException>(() => "sixty".ParseToDoubleInvariantOfCulture());
                // Non-blank text that is not a number throws from the nullable parse too, rather
                // than giving null.
                Should.Throw<UnableToParseDoubleException>(() => "sixty".ParseToNullableDoubleInvariantOfCulture());
            }
            finally
            {
                // Restores the thread's culture so later tests on this thread are not affected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
