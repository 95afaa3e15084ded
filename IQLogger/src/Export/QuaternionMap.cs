namespace IQLogger.Export
{
    using CsvHelper.Configuration;
    using System.Windows.Media.Media3D;

    /// <summary>
    /// Defines the <see cref="QuaternionMap" />
    /// </summary>
    public class QuaternionMap : ClassMap<Quaternion>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuaternionMap"/> class.
        /// </summary>
        public QuaternionMap() : this("Quaternion")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuaternionMap"/> class.
        /// </summary>
        /// <param name="label">The label<see cref="string"/></param>
        public QuaternionMap(string label)
        {
            Map(m => m.X).Name(label + "X");
            Map(m => m.Y).Name(label + "Y");
            Map(m => m.Z).Name(label + "Z");
            Map(m => m.W).Name(label + "W");
        }
    }
}
