/*
 * Settings for a reading: the project, drillhole and structure currently selected, copied from the
 * logging control, with the structure's type, description and code resolved against the project's
 * pulled structure list.
 */
using System.Collections.Generic;
using IQLogger.HubIntegration;
using IQLogger.UserInterface;

namespace IQLogger.Logger
{
    public class Config
    {
        public Config() { }

        public Config(LoggingControl loggingControl)
        {
            var drillhole = loggingControl.SelectedDrillhole;
            var project = loggingControl.SelectedProject;
            ProjectName = loggingControl.SelectedProject.Name;
            DrillholeName = drillhole.Name;
            CoreAlignment = drillhole.CoreAlignment;
            Depth = drillhole.Depth;
            Dip = drillhole.Dip;
            Azimuth = drillhole.TrueNorthAzimuth;
            // Core diameter is fixed at 1.0 here rather than taken from the drillhole.
            CoreDiameter = 1.0;
            LoggerName = drillhole.LoggerName;
            SetStructure(loggingControl.SelectedStructure, project.PulledStructureList);
        }

        /// <summary>
        /// Sets the structure with its type, description and code, as a new reading gets them.
        /// </summary>
        public void SetStructure(string structure, IList<RemoteStructure> pulledStructureList)
        {
            // The three derived fields are cleared first so nothing from a previous structure
            // survives when no match is found.
            Structure = structure;
            StructureType = null;
            StructureDesc = null;
            StructureCode = null;

            if (pulledStructureList != null && pulledStructureList.Count > 0)
            {
                // There is no break, so if several entries share the name the last one wins; no
                // match leaves all three null.
                foreach (RemoteStructure remoteStructure in pulledStructureList)
                {
                    if (remoteStructure.Name == Structure)
                    {
                        StructureType = remoteStructure.Type;
                        StructureDesc = remoteStructure.Description;
                        StructureCode = remoteStructure.Code;
                    }
                }
            }
            else
            {
                // With no pulled list, any name containing Lineation is a Lineation and everything
                // else a Plane, e.g. Bedding Lineation gives Lineation; the name doubles as the
                // description, and a null structure throws here.
                StructureType = !Structure.Contains("Lineation")  ? "Plane" : "Lineation";
                StructureCode = null;
                StructureDesc = Structure;
            }
        }

        public string ProjectName { get; set; }
        public string DrillholeName { get; set; }
        public string Structure { get; set; }
        public string StructureType { get; set; }
        public string StructureDesc { get; set; }
        public string StructureCode { get; set; }
        public CoreAlignment CoreAlignment { get; set; }
        public double Depth { get; set; }
        public double Dip { get; set; }
        public double Azimuth { get; set; }
        public double CoreDiameter { get; set; }
        public string LoggerName { get; set; }
    }
}
