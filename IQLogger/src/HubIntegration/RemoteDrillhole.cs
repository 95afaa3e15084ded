namespace IQLogger.HubIntegration
{
    /// <summary>
    /// Planned values arrive as strings and are parsed invariant of culture.
    /// </summary>
    public class RemoteDrillhole
    {
        public string Uuid { get; set; }
        public string DrillholeID { get; set; }
        public string HoleType { get; set; }    // BQ or NQ or None (read only)
        public string PlannedDip { get; set; }    // -90 <=  to <=0 read only
        public string PlannedDepth { get; set; } // read only 
        public string PlannedTnAzimuth { get; set; } // read only 
        public string PlannedMineAzimuth { get; set; } // read only
        public string PlannedMagneticAzimuth { get; set; } // read only
    }
}
