/*
 * Pairs a drillhole type with a diameter as a value: two instances are equal when both match, and
 * the hash sums both parts so equal instances hash alike.
 */
using IQLogger.Utilities;
using LiteDB;
using Newtonsoft.Json;

namespace IQLogger.Logger
{
    public class CoreType
    {
        public CoreType() { }

        public CoreType(DrillholeType drillholeType, double diameter)
        {
            DrillholeType = drillholeType;
            Diameter = diameter;
        }

        public string Name => DrillholeType.GetDisplayName();

        public DrillholeType DrillholeType { get; set; }

        public double Diameter { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is CoreType otherCoreType))
            {
                return false;
            }

            if (!DrillholeType.Equals(otherCoreType.DrillholeType))
            {
                return false;
            }

            return Diameter.Equals(otherCoreType.Diameter);
        }

        public override int GetHashCode()
        {
            return DrillholeType.GetHashCode() + Diameter.GetHashCode();
        }

        public override string ToString()
        {
            // A diameter of zero or less shows only the name; otherwise it is multiplied by ten,
            // so 5 prints as Name - 50 mm.
            return Diameter <= 0 ? Name : string.Format("{0} - {1} mm", Name, Diameter * 10);
        }
    }
}
