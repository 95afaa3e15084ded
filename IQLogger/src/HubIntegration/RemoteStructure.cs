/*
 * One hub structure, given by its type, name, description and code.
 */
namespace IQLogger.HubIntegration
{
    public class RemoteStructure
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
    }
}
