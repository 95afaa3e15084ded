using System;
using IQLogger.Utilities;

namespace IQLogger.HubIntegration
{
    /// <summary>
    /// A structure category with a display colour and a checked state.
    /// </summary>
    public class StructureFilter
    {
        /// <summary>
        /// The default structures every new project and drillhole starts with. A name containing
        /// "Lineation" is a lineation, any other a plane; on the stereonet a name containing "1" is
        /// drawn as a circle, "2" as a square and any other as a triangle.
        /// </summary>
        public static readonly string[] AvailableStructures =
        {
            "Bedding", "Foliation 1", "Foliation 2", "Joint", "Vein", "Fault", "Shear", "Contact",
            "Lineation 1", "Lineation 2"
        };

        public StructureFilter(string structure, bool isChecked = true)
        {
            Structure = structure;
            ColorCode = ColorPens.GetColorCode(GetStructureCategoryIndex(structure));
            IsChecked = isChecked;
        }

        /// <summary>
        /// The Category Name
        /// </summary>
        public string Structure { get; set; }

        /// <summary>
        /// The hexedecimal color code selected
        /// </summary>
        public string ColorCode { get; set; }

        /// <summary>
        /// Selected
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// We generate a color scheme based on a random number in this case, if we ever allow users to customize the 
        /// color of the structures we'll have to move this elsewhere.
        /// </summary>
        /// <param name="structure"></param>
        /// <returns></returns>
        private static int GetStructureCategoryIndex(string structure)
        {
            // Each call draws an index from 1 to 15; the structure name is not used, so the same
            // structure can get a different colour each time.
            return new Random().Next(1, 16);
        }
    }
}
