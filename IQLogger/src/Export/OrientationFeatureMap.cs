/*
 * Describes how an orientation feature's quaternions, depth, angles, movement and questionable
 * flag become CSV columns.
 */
using CsvHelper.Configuration;

namespace IQLogger.Export
{
    using IQLogger.Logger;

    /// <summary>
    /// Defines the <see cref="OrientationFeatureMap" />
    /// </summary>
    public sealed class OrientationFeatureMap : ClassMap<IQLogger.Logger.OrientationFeature>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrientationFeatureMap"/> class.
        /// </summary>
        public OrientationFeatureMap()
        {
            References<QuaternionMap>(m => m.Quaternion);
            // InitialQuaternionMap adds the prefix "InitialQuaternion", so its four columns do not
            // clash with QuaternionX to QuaternionW.
            References<InitialQuaternionMap>(m => m.InitialQuaternion);
            Map(m => m.Depth).Name("Depth");
            Map(m => m.Dip).Name("Dip");
            Map(m => m.DipDirection).Name("DipDirection");
            Map(m => m.PlaneID).Name("PlaneID");
            Map(m => m.AlphaAngle).Name("AlphaAngle");
            Map(m => m.BetaAngle).Name("BetaAngle");
            Map(m => m.GammaAngle).Name("GammaAngle");
            Map(m => m.Movement).Name("MovementSense");
            // The Questionable value is written under the header QAFlag.
            Map(m => m.Questionable).Name("QAFlag");
        }
    }
}
