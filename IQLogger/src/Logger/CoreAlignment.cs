using System.ComponentModel.DataAnnotations;

/// <summary>
/// Defines the <see cref="IQLogger.Logger" />
/// </summary>
namespace IQLogger.Logger
{
    /// <summary>
    /// Defines the <see cref="CoreAlignment" />
    /// </summary>
    public enum CoreAlignment
    {
        /// <summary>
        /// Defines the TopOfCore
        /// </summary>
        [Display(Name = "Top of Core")] TopOfCore,

        /// <summary>
        /// Defines the BottomOfCore
        /// </summary>
        [Display(Name = "Bottom of Core")] BottomOfCore,

        /// <summary>
        /// Defines the Other
        /// </summary>
        [Display(Name = "Other")] Other,
        
        /// <summary>
        /// Used when creating a porosity tool config
         /// </summary>
        [Display(Name = "No Line")] NoLine,
    }
}
