/*
 * Maps Config to CSV columns with CsvHelper, writing Structure under the header Feature and
 * CoreAlignment under its own name.
 */
using CsvHelper.Configuration;
using IQLogger.Logger;

namespace IQLogger.Export
{
    public sealed class ConfigurationMap : ClassMap<Config>
    {
        public ConfigurationMap()
        {
            this.Map(m => m.Structure, true).Name("Feature");
            this.Map(m => m.CoreAlignment, true).Name("CoreAlignment");
        }
    }
}
