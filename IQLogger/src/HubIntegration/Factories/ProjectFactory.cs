/*
 * Turns hub project data into local Project settings. CreateProject builds a new active project
 * and fills its lists through UpdateLists; LoggerSync calls UpdateLists on its own for projects it
 * already stores. UpdateLists copies the structure names and routes each custom list into a
 * structural or geotech slot by substrings of its name. It also keeps the raw remote lists on the
 * project.
 */
using IQLogger.Extensions;
using IQLogger.Logger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IQLogger.HubIntegration.Factories
{
    public static class ProjectFactory
    {
        public static Project CreateProject(RemoteProject pullData)
        {
            var newProject = new Project();
            UpdateLists(newProject, pullData);

            newProject.Name = pullData.Project;
            newProject.Status = StatusEnum.Active;
            // Ignores case; a name that matches no UnitOfMeasureEnum member makes Enum.Parse
            // throw, so no project is returned.
            newProject.Unit = (UnitOfMeasureEnum)System.Enum.Parse(typeof(UnitOfMeasureEnum), pullData.UnitofMeasure, true);
            newProject.MineGridOffset = pullData.MineGridOffset.ParseToNullableDoubleInvariantOfCulture();
            newProject.MagneticDeclinationOffset = pullData.MagneticDeclinationOffset.ParseToNullableDoubleInvariantOfCulture();
            newProject.Created = CreatedAtEnum.Hub;

            return newProject;
        }

        /// <summary>
        /// An empty structure or custom list leaves the matching project fields as they were; only
        /// SyncStatus, PulledStructureList and PulledCustomList are set on every call.
        /// </summary>
        public static void UpdateLists(Project localProject, RemoteProject remoteProject)
        {
            localProject.SyncStatus = SyncStatusEnum.Synced;
            var remoteStructureList = remoteProject.Structures;
            var remoteCustomList = remoteProject.CustomLists;

            var remoteStructureListNames = new List<string>();

            //store structures if they exist
            if (remoteStructureList.Count > 0)
            {
                foreach (var item in remoteStructureList)
                {
                    remoteStructureListNames.Add(item.Name);
                }
                localProject.HubStructures = remoteStructureListNames.ToArray();
            }

            //store custom lists if they exist
            if (remoteCustomList.Count > 0)
            {
                // Old structural choices are cleared only when both lists exist, before the loop
                // assigns any new list.
                if ((localProject.StructuralModeList1 != null) && (localProject.StructuralModeList2 != null))
                {
                    localProject.StructuralModeList1.Clear();
                    localProject.StructuralModeList2.Clear();
                }

                foreach (var item in remoteCustomList)
                {
                    // Matching is by substring, so "Structural One" fills slot one, and a name
                    // holding both "One" and "Two" fills both slots.
                    if (item.Name.Contains("Structural") && item.Name.Contains("One"))
                    {
                        // Adds a blank first choice to the hub's own list object, which the
                        // project then shares with PulledCustomList.
                        item.Items.Insert(0, " ");
                        localProject.StructuralModeList1 = item.Items;
                        localProject.DisplayTitle1 = item.Items.Count == 0 ? null : item.DisplayName;
                    }

                    if (item.Name.Contains("Structural") && item.Name.Contains("Two"))
                    {
                        item.Items.Insert(0, " ");
                        localProject.StructuralModeList2 = item.Items;
                        localProject.DisplayTitle2 = item.Items.Count == 0 ? null : item.DisplayName;
                    }

                    if (item.Name.Contains("Geotech") && item.Name.Contains("One"))
                    {
                        item.Items.Insert(0, " ");
                        localProject.GeoTechModeList1 = item.Items;
                    }

                    if (item.Name.Contains("Geotech") && item.Name.Contains("Two"))
                    {
                        item.Items.Insert(0, " ");
                        localProject.GeoTechModeList2 = item.Items;
                    }
                }
            }

            localProject.PulledStructureList = remoteStructureList;
            localProject.PulledCustomList = remoteCustomList;
        }
    }
}
