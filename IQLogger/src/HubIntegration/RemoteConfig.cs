/*
 * Holds a reading's configuration in hub form: structure, core alignment text, depth, dip,
 * azimuth, optional core diameter and logger name.
 */
namespace IQLogger.HubIntegration
{
    public class RemoteConfig
    {
        public RemoteStructure Structure { get; set; }
        public string CoreAlignment { get; set; }
        public float Depth { get; set; }
        public float Dip { get; set; }
        public float Azimuth { get; set; }
        public float? CoreDiameter { get; set; }
        public string LoggerName { get; set; }
    }
}
