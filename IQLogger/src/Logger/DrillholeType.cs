using System.ComponentModel.DataAnnotations;

namespace IQLogger.Logger
{
    /// <summary>
    /// Defines the <see cref="DrillholeType" />
    /// </summary>
    public enum DrillholeType
    {
        /// <summary>
        /// Custom is fixed at -1 so that the standard sizes start at 0. New sizes must be added at
        /// the end, because inserting one would shift the numbers of those after it, and stored
        /// values could map to the wrong type.
        /// </summary>
        [Display(Name = "<Custom>")]
        Custom = -1,

        /// <summary>
        /// Defines the NQ
        /// </summary>
        NQ,

        /// <summary>
        /// Defines the HQ
        /// </summary>
        HQ,

        /// <summary>
        /// Defines the PQ
        /// </summary>
        PQ,

        /// <summary>
        /// Defines the RC
        /// </summary>
        RC,

        /// <summary>
        /// Defines the ACS
        /// </summary>
        ACS,

        /// <summary>
        /// Defines the AC
        /// </summary>
        AC,

        /// <summary>
        /// Defines the RAB
        /// </summary>
        RAB,

        /// <summary>
        /// Defines the WaterBore
        /// </summary>
        [Display(Name = "Water Bore")]
        WaterBore,

        /// <summary>
        /// Defines the CHIP
        /// </summary>
        CHIP,

        /// <summary>
        /// Defines the AUGER
        /// </summary>
        AUGER,

        /// <summary>
        /// Defines the FourC
        /// </summary>
        [Display(Name = "4C")]
        FourC,

        /// <summary>
        /// Defines the EightC
        /// </summary>
        [Display(Name = "8C")]
        EightC,

        /// <summary>
        /// Defines the BLAST
        /// </summary>
        BLAST,

        /// <summary>
        /// Defines the LTK48
        /// </summary>
        LTK48,

        /// <summary>
        /// Defines the LTK60
        /// </summary>
        LTK60,

        /// <summary>
        /// Defines the BQ size
        /// </summary>
        BQ,

        /// <summary>
        /// Defines the BTW size
        /// </summary>
        BTW,

        /// <summary>
        /// Defines the HTW size
        /// </summary>
        HTW,

        /// <summary>
        /// Defines the NTW size
        /// </summary>
        NTW,

        /// <summary>
        /// Defines the BQTK sized pipe
        /// </summary>
        BQTK,
        
        /// <summary>
        /// Defines the NQ2 3/4 sized pipe
        /// </summary>
        NQ2,


        /// <summary>
        /// Defines the NQ3 3" / 76mm pipe
        /// </summary>
        NQ3,
 
        /// <summary>
        /// Defines the HQ2+ and HQ3 4" sized pipe
        /// </summary>
        HQ3,
        
        /// <summary>
        /// Defines the Sonic sized pipe
        /// </summary>
        Sonic,
        
        /// <summary>
        /// RCD is the last member, so it has the highest value.
        /// </summary>
        RCD
    }
}
