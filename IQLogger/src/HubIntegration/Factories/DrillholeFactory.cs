/*
 * Builds a new local Drillhole under a given project from a hub drillhole. The plan values arrive
 * as text and are parsed to numbers, and the hole type is mapped onto a fresh core type. The
 * result is marked active, synced and created at the hub.
 */
using IQLogger.Extensions;
using IQLogger.Logger;

namespace IQLogger.HubIntegration.Factories
{
    public static class DrillholeFactory
    {
        public static Drillhole CreateDrillhole(Project localProject, RemoteDrillhole drillholeItem)
        {
            var newDrillhole = new Drillhole
            {
                Project = localProject,
                CoreType = new CoreType(), 
                Name = drillholeItem.DrillholeID
            };

            //this is a set up for the defensive programming
            //we should never see this valued, but if for some reason we ever get this issue we should know
            
            if (drillholeItem.HoleType != "")
            {
                // Enum.Parse ignores case here, so "bq" gives BQ; a name that is not in
                // DrillholeType throws.
                newDrillhole.CoreType.DrillholeType = (DrillholeType)System.Enum.Parse(typeof(DrillholeType), drillholeItem.HoleType, true);
            }
            else
            {
                newDrillhole.CoreType.DrillholeType = DrillholeType.BQ;
            }

            newDrillhole.Dip = drillholeItem.PlannedDip.ParseToDoubleInvariantOfCulture();
            newDrillhole.Depth = drillholeItem.PlannedDepth.ParseToDoubleInvariantOfCulture();
            newDrillhole.TrueNorthAzimuth = drillholeItem.PlannedTnAzimuth.ParseToDoubleInvariantOfCulture();
            newDrillhole.MineGridAzimuth = drillholeItem.PlannedMineAzimuth.ParseToDoubleInvariantOfCulture();
            newDrillhole.MagneticAzimuth = drillholeItem.PlannedMagneticAzimuth.ParseToDoubleInvariantOfCulture();
            newDrillhole.Created = CreatedAtEnum.Hub;
            // Built from the already-parsed Dip and TrueNorthAzimuth, so it has to come after
            // those assignments.
            newDrillhole.OrientationDrillhole = new OrientationDrillhole(newDrillhole.Dip, newDrillhole.TrueNorthAzimuth);
            newDrillhole.CoreAlignment = CoreAlignment.BottomOfCore;
            // Takes the diameter from the new CoreType built in the initializer above.
            newDrillhole.CoreDiameter = newDrillhole.CoreType?.Diameter ?? 0;
            newDrillhole.Status = StatusEnum.Active;
            newDrillhole.SyncStatus = SyncStatusEnum.Synced;

            return newDrillhole;
        }
    }
}
